using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player the next task: txtStory sits on the briefing panel.
/// </summary>
public class MissionAI : MonoBehaviour
{
    public Text txtStory;
    public GameObject briefingPanel;

    public void ShowBriefening()
    {
        briefingPanel.SetActive(true);
    }
}
