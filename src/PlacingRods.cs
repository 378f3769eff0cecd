/*
 * When this object enters a trigger named "Position", starts MakingStructure's work, hides that
 * marker and destroys itself.
 */
using UnityEngine;

public class PlacingRods : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Position")
        {
            FindObjectOfType<MakingStructure>().StartWorking();
            other.gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
