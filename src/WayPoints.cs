/*
 * Draws an editor gizmo path through this object's children in hierarchy order, with a line
 * between each pair of neighbors and a wire sphere at each point after the first. It rebuilds
 * paht_objs on every draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class WayPoints : MonoBehaviour
{
    Transform[] transforms;
    public Color rayColor = Color.red;
    public List<Transform> paht_objs = new List<Transform>();
    void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        // Returns this transform and its active descendants, depth first; the loop below drops
        // this transform itself.
        transforms = GetComponentsInChildren<Transform>();
        paht_objs.Clear();
        foreach (Transform point in transforms)
        {
            if (point != transform)
            {
                paht_objs.Add(point);
            }
        }
        // Starting work at x = 1 means the first point gets neither a line nor a sphere. With 3
        // children, this draws 2 lines and 2 spheres.
        for (int x = 0; x < paht_objs.Count; x++)
        {
            Vector3 pos = paht_objs[x].position;
            if (x > 0)
            {
                Vector3 prevPos = paht_objs[x - 1].position;
                Gizmos.DrawLine(prevPos, pos);
                Gizmos.DrawWireSphere(pos, 0.3f);
            }
        }
    }
}
