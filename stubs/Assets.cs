// Plain stand-ins for the camera-rig and vehicle assets that the scripts use: they hold the values
// the scripts set, and nothing moves a camera or drives a vehicle here.
using UnityEngine;

namespace com.ootii.Cameras
{
    /// <summary>Stands in for the ootii camera controller: the transform the camera follows.</summary>
    public class CameraController : MonoBehaviour
    {
        public Transform Anchor;
    }
}

namespace UnityStandardAssets.Cameras
{
    /// <summary>Stands in for the standard assets' free-look camera rig.</summary>
    public class FreeLookCam : MonoBehaviour
    {
        public float m_LookAngle;

        public Transform Target { get; private set; }

        public void SetTarget(Transform newTransform) => Target = newTransform;
    }

    /// <summary>Stands in for the standard assets' wall-clip guard of the free-look rig.</summary>
    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance = 0.5f;
    }
}

/// <summary>Stands in for the vehicle asset's car controller: whether the player drives it.</summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
}
