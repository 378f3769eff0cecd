/*
 * Runs a filling machine. On level 9, it blinks the screen after 10 seconds and, 1.5 seconds
 * later, shows the controls, points the camera at part2 and shows the briefing. StartFilling hides
 * the pressed button and unfolds part6 down to part2 one after another, 5 seconds each (25 seconds
 * in all). It then shows the controls and enables collectionDetector's collider 2 seconds later.
 * Held buttons rotate basePart through moveLeft and moveRight, StartNow and StopNow toggle the
 * particles and buttons, and MissionDone completes the level on its third call.
 */
using DG.Tweening;
using UnityEngine;
using com.ootii.Cameras;

public class PumpFiller : MonoBehaviour
{
    public GameObject controls;
    public GameObject controlsParent;
    public GameObject basePart;
    public GameObject part6;
    public GameObject part5;
    public GameObject part4;
    public GameObject part3;
    public GameObject part2;
    public GameObject fillingParticles;
    public float rotateSpeed = 10;
    bool moveLeft, moveRight;
    public GameObject btnOn, btnOff;
    public GameObject collectionDetector;
    int count;
    private void Start()
    {
        if(Preferences.Instance.Level == 9)
        {
            Invoke("Blinking", 10);
        }
    }

    void Blinking()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        Invoke("ForLevel9", 1.5f);
    }

    void ForLevel9()
    {
        controlsParent.SetActive(true);
        FindObjectOfType<CameraController>().Anchor = part2.transform;
        FindObjectOfType<MissionAI>().txtStory.text = "Press button to operate filling machinary";
        FindObjectOfType<MissionAI>().ShowBriefening();
    }
    private void Update()
    {
        // If both buttons are held, moveRight wins because it is checked first.
        if (moveRight)
        {
            // rotateSpeed is in degrees per second, so 10 turns basePart 10° each second while
            // held.
            basePart.transform.Rotate(Vector3.down * rotateSpeed * Time.deltaTime);
        }
        else if (moveLeft)
        {
            basePart.transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
        }
    }

    public void StartFilling(GameObject button)
    {
        button.SetActive(false);
        // Each tween starts in the previous one's OnComplete, which fixes the unfolding order. The
        // targets are absolute local Euler angles, not offsets.
        part6.transform.DOLocalRotate(new Vector3(0, 0, -54), 5).OnComplete(() =>
        {
            part5.transform.DOLocalRotate(new Vector3(0, 0, -160), 5).OnComplete(() =>
            {
                part4.transform.DOLocalRotate(new Vector3(0, 0, -160), 5).OnComplete(() =>
                {
                    part3.transform.DOLocalRotate(new Vector3(0, 0, +126), 5).OnComplete(() =>
                    {
                        part2.transform.DOLocalRotate(new Vector3(0, 0, -70), 5).OnComplete(() =>
                        {
                            controls.SetActive(true);
                            Invoke("CommingUp", 2f);
                        });
                    });
                });
            });
        });
    }

    public void StartNow()
    {
        btnOff.SetActive(true);
        btnOn.SetActive(false);
        fillingParticles.SetActive(true);
    }

    public void StopNow()
    {
        btnOff.SetActive(false);
        btnOn.SetActive(true);
        fillingParticles.SetActive(false);
    }
    
    void CommingUp()
    {
        collectionDetector.GetComponent<BoxCollider>().enabled = true;
    }

    public void MissionDone()
    {
        // count is never reset, so every call from the third onward calls LevelComplete.
        count++;
        if(count >= 3)
        {
           FindObjectOfType<GameManager>().LevelComplete();
        }
    }
    /// <summary>
    /// Each Down/Up pair sets and clears the flag Update reads, so rotation lasts only while the
    /// pointer is down.
    /// </summary>
    public void DownPointerLeft()
    {
        moveLeft = true;
    }
    public void UpPointerLeft()
    {
        moveLeft = false;
    }
    public void DownPointerRight()
    {
        moveRight = true;
    }
    public void UpPointerRight()
    {
        moveRight = false;
    }
}
