/*
 * Lets the player drag objects tagged "PickAble" with a touch or the mouse, then tweens each one
 * back to the parent it was taken from on release. Update runs one stage per frame. On press, it
 * raycasts from the camera and records the hit object, its parent and a camera-facing plane
 * through the object. While held, it slides the object along that plane. On release, it starts a
 * one-second move back to the parent and clears the held object. The fields gObj, objPlane and
 * offset carry this state from frame to frame.
 */
using DG.Tweening;
using UnityEngine;

public class PlacingBricks : MonoBehaviour
{
    public Transform placingPositions;
    private GameObject initialPos;
    [Header("Touch Phase")]
    private bool activeTouch;

    GameObject gObj;
    Plane objPlane;
    Vector3 offset;

    /// <summary>
    /// Unprojects the cursor at the near and far clip distances. The ray runs from the near point
    /// toward the far point, and its direction is not normalized.
    /// </summary>
    Ray GenerateMouseRay()
    {
        Vector3 mousePosFar = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane);
        Vector3 mousePosNear = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane);

        Vector3 mousePosF = Camera.main.ScreenToWorldPoint(mousePosFar);
        Vector3 mousePosN = Camera.main.ScreenToWorldPoint(mousePosNear);

        return new Ray(mousePosN, mousePosF - mousePosN);
    }

    void Update()
    {
        // Because && binds tighter than ||, this reads as (first touch just began) or (mouse
        // button pressed this frame).
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
        {
            Ray ray = GenerateMouseRay();

            if (Physics.Raycast(ray.origin, ray.direction, out RaycastHit hit))
            {
                if(hit.transform.gameObject.tag == "PickAble")
                {
                    initialPos = hit.transform.parent.gameObject;
                    gObj = hit.transform.gameObject;

                    // The plane faces the camera and passes through the object, so dragging keeps
                    // the object at the same depth along the camera's forward axis.
                    objPlane = new Plane(Camera.main.transform.forward * -1, gObj.transform.position);

                    Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

                    float rayDistance;

                    objPlane.Raycast(mRay, out rayDistance);

                    // Keeps the grab point under the cursor. For example, with the object at
                    // (0,0,5) and the ray meeting the plane at (0.2,0,5), offset is (-0.2,0,0), so
                    // the object does not jump to the cursor.
                    offset = gObj.transform.position - mRay.GetPoint(rayDistance);
                }           
            }
        }
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved && gObj || Input.GetMouseButton(0) && gObj)
        {
            Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            float rayDistance;

            // Raycast returns false when the ray is parallel to the plane or the plane is behind
            // it; the object then stays where it is for that frame.
            if (objPlane.Raycast(mRay, out rayDistance))
            {
                gObj.transform.position = mRay.GetPoint(rayDistance) + offset;
            }
        }
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && gObj || Input.GetMouseButtonUp(0) && gObj)
        {
            if (gObj.tag == "PickAble")
            {
                gObj.transform.DOMove(initialPos.transform.position, 1).SetEase(Ease.InOutSine);

                // The object is reparented at once, while the one-second tween to initialPos is
                // still running.
                gObj.transform.parent = initialPos.transform;

                gObj = null;
            }
        }
    }
}
