/*
 * Stops this vehicle when it enters a trigger tagged "Destination" by destroying the marker and
 * raising its drag. On level 8 it also blinks the screen and, 1.5 seconds later, hands control to
 * the mobile crane. That handoff disables this vehicle's RCC control, makes it kinematic and moves
 * it to level8NewPosition. It then enables the crane's control and physics, anchors the camera on
 * the crane, updates the mission text and detaches the pillars.
 */
using System.Collections;
using UnityEngine;
using com.ootii.Cameras;

public class Trailer : MonoBehaviour
{
    [Header("Switch to pump")]
    public GameObject mobileCrane;
    public GameObject level8NewPosition;
    public GameObject mobileCranControls;
    public GameObject pillars;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination")
        {
            // Destroying the marker means each Destination trigger fires only once.
            Destroy(other.gameObject);
            // Drag this high damps the body's velocity almost immediately, so it halts near the
            // marker.
            gameObject.GetComponent<Rigidbody>().drag = 200;

            if (Preferences.Instance.Level == 8)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                StartCoroutine(SwitchToMobileCrane());
            }
        }
    }

    public IEnumerator SwitchToMobileCrane()
    {
        yield return new WaitForSeconds(1.5f);

        mobileCranControls.SetActive(true);
        gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        // Once kinematic, the body is no longer moved by physics, so it stays where it is placed
        // below.
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
        mobileCrane.GetComponent<RCC_CarControllerV3>().canControl = true;
        mobileCrane.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.transform.position = level8NewPosition.transform.position;
        gameObject.transform.rotation = level8NewPosition.transform.rotation;       
        FindObjectOfType<CameraController>().Anchor = mobileCrane.transform;
        FindObjectOfType<MissionAI>().txtStory.text = "Pick pillar structure and place on highlighted area";
        FindObjectOfType<MissionAI>().ShowBriefening();
        // Unparenting leaves the pillars in world space, independent of their former parent, for
        // the crane to pick up.
        pillars.transform.parent = null;
    }
}
