/*
 * Shows level progress as a percentage on a label and a fill image, then ends the level. Start
 * chooses totalObjects for levels 1–4 and 6–10 and shows the bar at zero. Each Progress call
 * counts one more object and tweens the fill over 2 seconds. Once the percentage reaches
 * completeValue, it schedules a single follow-up: the final animation on level 10, or
 * GameManager.LevelComplete otherwise. callOnce limits this to one time per instance. HappyEnding
 * is called from outside and swaps the controls for the credits.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public GameObject progressBar;
    public GameObject zalrefenCredits;
    public GameObject allControls;
    public GameObject craneConstrols;
    public Text progressCount;
    /// <summary>
    /// Divisor for Progress. It stays 0 on levels without a branch below (5 and 11 or higher),
    /// where the float division in Progress gives Infinity.
    /// </summary>
    int totalObjects;
    float percentage;
    int currCount;
    public Image fillImage;
    bool callOnce;
    public GameObject finalAnimObjects;
    public GameObject hideObject;
    void Start()
    {
        if (Preferences.Instance.Level == 1)
        {
            totalObjects = 100;
            currCount = 0;
            // Integer division: 0 / 100 is 0, so the label shows "0%" and the fill starts empty.
            // Level 1 does not activate progressBar.
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 2)
        {
            progressBar.SetActive(true);
            totalObjects = 5;
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 3)
        {
            totalObjects = 13;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 4)
        {
            totalObjects = 2;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 6)
        {
            totalObjects = 10;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 7)
        {
            totalObjects = 3;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 8)
        {
            totalObjects = 2;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
        else if (Preferences.Instance.Level == 9 || Preferences.Instance.Level == 10)
        {
            totalObjects = 2;
            progressBar.SetActive(true);
            currCount = 0;
            percentage = (currCount / totalObjects);
            progressCount.text = percentage + "%";
            fillImage.fillAmount = percentage / 100;
        }
    }

    public void Progress(int completeValue)
    {
        currCount++;
        // The cast makes the division fractional. For example, 3 of 13 gives 23.0769…, where
        // integer division would give 0.
        percentage = ((float)currCount / totalObjects) * 100;
        // Shows the raw number without "%", such as "23.07692". The first OnUpdate of the tween
        // overwrites it.
        progressCount.text = percentage.ToString();

        // The return value of WaitForCompletion is discarded, so Progress returns immediately
        // while the tween runs.
        fillImage.DOFillAmount(percentage / 100, 2).OnUpdate(() =>
        {
            // The label follows the animated fill and truncates it. A fill of 0.4999 shows "49%".
            progressCount.text = (int)(fillImage.fillAmount * 100) + "%";

            // percentage already holds the final target, so this fires on the first tween update
            // of the call that reaches completeValue, not when the fill finishes. For example,
            // with totalObjects 2 and completeValue 100, the second call fires it.
            if (percentage >= completeValue && !callOnce)
            {
                callOnce = true;
                if (Preferences.Instance.Level == 10)
                {
                    FindObjectOfType<GameManager>().BlinkingScreen();
                    // Invoke looks the method up by its string name, so renaming ShowFinalAnim or
                    // WaitInComplete requires updating these strings.
                    Invoke("ShowFinalAnim", 1.5f);
                }
                else
                {
                    Invoke("WaitInComplete", 2);
                }
            }            
        }).WaitForCompletion();
    }

    void ShowFinalAnim()
    {
        finalAnimObjects.SetActive(true);
        hideObject.SetActive(false);
    }

    public void HappyEnding()
    {
        zalrefenCredits.SetActive(true);
        allControls.SetActive(false);
        craneConstrols.SetActive(false);
    }

    void WaitInComplete()
    {
        FindObjectOfType<GameManager>().LevelComplete();
    }
}
