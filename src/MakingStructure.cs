using UnityEngine;

public class MakingStructure : MonoBehaviour
{
    /// <summary>
    /// A part is in place: it counts on the level's progress.
    /// </summary>
    public void StartWorking()
    {
        FindObjectOfType<ProgressBar>().Progress(100);
    }
}
