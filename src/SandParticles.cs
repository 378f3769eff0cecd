/*
 * When this object's particles hit an object named "UpComing", raises it with a local Y tween and
 * reports full progress when the tween ends. On level 7 it rises to 7.84 over 10 seconds; on level
 * 9 it rises to 10 over 15 seconds. On other levels nothing happens.
 */
using DG.Tweening;
using UnityEngine;

public class SandParticles : MonoBehaviour
{
    public float upComingValue = 2;
    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.name == "UpComing")
        {
            if (Preferences.Instance.Level == 7)
            {
                other.transform.DOLocalMoveY(7.84f, 10).OnComplete(() =>
                {
                    FindObjectOfType<ProgressBar>().Progress(100);
                });
                // The BoxCollider is destroyed as soon as the tween starts, so later particle hits
                // on it cannot start a second tween.
                Destroy(other.GetComponent<BoxCollider>());
            }
            else if (Preferences.Instance.Level == 9)
            {
                other.transform.DOLocalMoveY(10f, 15).OnComplete(() =>
                {
                    FindObjectOfType<ProgressBar>().Progress(100);
                });
                Destroy(other.GetComponent<BoxCollider>());
            }
        }
    }
}
