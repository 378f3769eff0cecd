// Plain stand-ins for the assets the scripts use: the ootii camera controller, the standard assets'
// free-look camera rig and its wall-clip guard, and the vehicle asset's car controller. They hold the
// values the scripts set; nothing moves a camera or drives a vehicle here.
using UnityEngine;

namespace com.ootii.Cameras
{
    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;
    }
}

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public float m_LookAngle;

        public Transform Target { get; private set; }

        public void SetTarget(Transform newTransform) => Target = newTransform;
    }

    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance = 0.5f;
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
}
