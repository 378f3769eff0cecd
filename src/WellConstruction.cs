/*
 * Builds a well piece by piece when this object enters a trigger tagged "Well" while isAllow is
 * true. OnTriggerEnter untags the well, hides the Blinking object, retargets the camera for levels
 * 5 and 6, and starts ConstructionMagic at child 0. Each step shrinks this object and spawns a
 * copy of placingPrefab carrying the child's mesh, material and rotation. The copy tweens to the
 * child's position and scale, then the next step begins. When the children run out, or at fixed
 * steps on levels 6 and 7, WaitForComplete completes the level 3 seconds later.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Cameras;

public class WellConstruction : MonoBehaviour
{
    public GameObject placingPrefab;
    public GameObject level5NewCamTarget;
    public GameObject level6NewCamTarget;
    public bool isAllow;
    int total;
    int current;

    GameObject well;

    Vector3 currentPos;
    Vector3 currentScale;
    Vector3 orgScale;

    Quaternion currentRot;
    [Range(0.1f, 3)]
    public float timeSpeed = 0.5f;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Well" && isAllow)
        {
            // Removing the tag keeps a second entry from restarting the build on the same well.
            other.tag = "Untagged";
            well = other.gameObject;
            GameObject.FindGameObjectWithTag("Blinking").gameObject.SetActive(false);
            // total is fixed here. Spawned pieces are appended after the original children, so
            // GetChild(current) with current < total only ever reaches the originals.
            total = well.transform.childCount;
            current = 0;
            orgScale = transform.localScale;
            ConstructionMagic(current);
            if (Preferences.Instance.Level == 5)
            {
                FindObjectOfType<FreeLookCam>().SetTarget(level5NewCamTarget.transform);
            }
            else if (Preferences.Instance.Level == 6)
            {
                FindObjectOfType<FreeLookCam>().SetTarget(level6NewCamTarget.transform);
            }

            // Moves the camera's closest allowed distance out to 40 for the wider view of the
            // well.
            FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 40;
        }
    }

    void ConstructionMagic(int n)
    {
        // After the last child: hide this mesh, disable the prefab, and complete the level 3 s
        // later, unless levels 6 or 7 did so already.
        if (n >= total)
        {
            transform.GetComponent<MeshRenderer>().enabled = false;
            if (placingPrefab.activeSelf)
            {
                StartCoroutine(WaitForComplete());
            }
            placingPrefab.SetActive(false);
            return;
        }
        else
        {
            if (Preferences.Instance.Level == 6)
            {
                if (n == 176)
                {
                    StartCoroutine(WaitForComplete());
                    placingPrefab.SetActive(false);
                }
            }
            else if (Preferences.Instance.Level == 7)
            {
                if (n == 159)
                {
                    StartCoroutine(WaitForComplete());
                    placingPrefab.SetActive(false);
                }
            }
        }

        // Subtracts a share of the current scale, not the original, so it shrinks geometrically.
        // With total 4 and scale 1, it goes 0.75, 0.5625, and so on, never reaching zero, which is
        // why the renderer is disabled at the end.
        orgScale -= new Vector3(orgScale.x / total, orgScale.y / total, orgScale.z / total);

        transform.DOScale(orgScale, timeSpeed);

        // Uses the field current, which always equals n because every call passes current.
        currentPos = well.transform.GetChild(current).transform.position;
        currentRot = well.transform.GetChild(current).transform.rotation;
        currentScale = well.transform.GetChild(current).transform.localScale;

        // Instantiate copies the prefab's active state. SetActive(true) keeps pieces appearing
        // even after placingPrefab is disabled at step 176 or 159.
        GameObject go = Instantiate(placingPrefab, transform.position, currentRot);
        go.SetActive(true);
        go.GetComponent<MeshRenderer>().material = well.transform.GetChild(current).GetComponent<MeshRenderer>().material;
        go.transform.SetParent(well.transform);
        go.GetComponent<MeshFilter>().mesh = well.transform.GetChild(current).GetComponent<MeshFilter>().mesh;
        go.transform.rotation = currentRot;

        go.transform.DOScaleX(currentScale.x, timeSpeed);
        go.transform.DOScaleY(currentScale.y, timeSpeed);
        go.transform.DOScaleZ(currentScale.z, timeSpeed);
        // The next step begins only after this move finishes, so pieces arrive one at a time. For
        // example, 200 children at 0.5 seconds each take 100 seconds.
        go.transform.DOMove(currentPos, timeSpeed).OnComplete(() =>
        {
            current++;
            ConstructionMagic(current);
        });
    }

    IEnumerator WaitForComplete()
    {
        yield return new WaitForSeconds(3);
        FindObjectOfType<GameManager>().LevelComplete();
    }
}
