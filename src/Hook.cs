using UnityEngine;

/// <summary>
/// The crane's hook: isPick tells whether it holds a part.
/// </summary>
public class Hook : MonoBehaviour
{
    public bool isPick;
}
