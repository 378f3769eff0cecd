/*
 * Places a sequence of objects one at a time onto matching target transforms, and on some levels
 * moves on to the next group of parts. PlacingNow detaches placingObjects[count], then tweens its
 * rotation and position to placingObjectsPositions[count]. On completion it increments count and
 * calls itself until every object is placed. On levels 10, 12 and 13, if groups remain, it
 * advances placing, reactivates placer, clears Hook.isPick and blinks the screen. WaitForAnother
 * then turns the camera and, after 2.5 seconds, enables only the next group.
 */
using DG.Tweening;
using UnityEngine;

public class PlacingObjects : MonoBehaviour
{
    public GameObject[] placingParents;
    public GameObject[] placingObjects;
    public Transform[] placingObjectsPositions;
    public GameObject placer;

    /// <summary>
    /// Shared index into placingObjects and placingObjectsPositions, so both arrays must line up
    /// entry for entry.
    /// </summary>
    public int count;
    /// <summary>
    /// Index of the group in placingParents that WaitForAnother activates.
    /// </summary>
    public int placing;
    public float animationSpeed = 1;
    public GameObject crane;
    public GameObject cranePosition;
    public GameObject cranParent;

    public void PlacingNow()
    {
        placingObjects[count].transform.parent = null;
        // The rotation and the move both use animationSpeed as their duration, so they finish
        // together.
        placingObjects[count].transform.DORotate(new Vector3(placingObjectsPositions[count].transform.eulerAngles.x, placingObjectsPositions[count].transform.eulerAngles.y, placingObjectsPositions[count].transform.eulerAngles.z), animationSpeed);
        placingObjects[count].transform.DOMove(placingObjectsPositions[count].transform.position, animationSpeed).OnComplete(() =>
        {
            count++;
            // count is not reset here. Once it reaches the array length, the chain stops and only
            // the group switch below can follow.
            if (count < placingObjects.Length)
            {
                PlacingNow();
            }
            else if (count == placingObjects.Length)
            {
                if (Preferences.Instance.Level == 10 || Preferences.Instance.Level == 12 || Preferences.Instance.Level == 13)
                {
                    // With four parents, placing can advance from 0 up to 3 and no further.
                    if (placing < placingParents.Length - 1)
                    {
                        placing++;
                        placer.SetActive(true);
                        FindObjectOfType<Hook>().isPick = false;
                        FindObjectOfType<GameManager>().BlinkingScreen();
                        StartCoroutine(WaitForAnother());
                    }
                }
            }
        });
    }

    System.Collections.IEnumerator WaitForAnother()
    {
        yield return new WaitForSeconds(2.5f);
        if (Preferences.Instance.Level == 10)
        {
            FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().m_LookAngle = 90;
        }
        else if (Preferences.Instance.Level == 12)
        {
            FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().m_LookAngle = -90;
        }
        else if (Preferences.Instance.Level == 13)
        {
            FindObjectOfType<UnityStandardAssets.Cameras.FreeLookCam>().m_LookAngle = 0;
        }

        FindObjectOfType<MissionAI>().txtStory.text = "Place next parts";

        // The crane is moved and reparented only when level 12 reaches group 3.
        if (Preferences.Instance.Level == 12 && placing == 3)
        {
            crane.transform.position = cranePosition.transform.position;
            crane.transform.rotation = cranePosition.transform.rotation;
            crane.transform.parent = cranParent.transform;
        }

        // Exactly one group ends up active: the one at index placing.
        for (int i = 0; i < placingParents.Length; i++)
        {
            if (i == placing)
            {
                placingParents[i].SetActive(true);
            }
            else
            {
                placingParents[i].SetActive(false);
            }
        }
    }
}
