using UnityEngine;

/// <summary>
/// Shows the blink panel over a switch of the scene, and the level-complete panel.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject blinkPanel;
    public GameObject levelCompletePanel;

    public void BlinkingScreen()
    {
        blinkPanel.SetActive(true);
        // Callers switch 1.5 s into the blink, so it stays up a little longer to cover that.
        Invoke("HideBlink", 2);
    }

    void HideBlink()
    {
        blinkPanel.SetActive(false);
    }

    public void LevelComplete()
    {
        levelCompletePanel.SetActive(true);
    }
}
