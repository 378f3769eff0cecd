/*
 * Drives this object forward every frame and swings its cannon back and forth endlessly. If fire
 * is set, it fires on a repeating timer. Each shot plays a sound, spawns sparks for 2 seconds,
 * launches a bullet along bulletPos's forward axis, removes the bullet after 5 seconds and shakes
 * myCame's scale.
 */
using DG.Tweening;
using UnityEngine;

public class TankControler : MonoBehaviour
{
    public float speed = 1;
    public bool fire;
    public GameObject bullet;
    public GameObject sparkParticles;
    public Transform bulletPos;
    public GameObject cannon;
    public float startDelayInFire;
    public float repeatDelayInFire;
    public AudioSource audioSource;
    public AudioClip fireSound;
    public GameObject myCame;
    void Start()
    {
        if (fire)
        {
            InvokeRepeating("Firing", startDelayInFire, repeatDelayInFire);
        }

        RotateCannon();
    }

    void Update()
    {
        // Translate uses local space by default, so the object moves along its own facing at speed
        // units per second.
        gameObject.transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    void RotateCannon()
    {
        // Swings the cannon's local z between 30 and -30, 10 seconds per leg, 20 seconds per full
        // cycle. The next leg starts from OnComplete.
        cannon.transform.DOLocalRotate(new Vector3(-90, 0, 30), 10 ).OnComplete(() =>
         {
             cannon.transform.DOLocalRotate(new Vector3(-90, 0, -30), 10).OnComplete(() =>
             {
                 RotateCannon();
             });
         });
    }
    
    public void Firing()
    {
        audioSource.PlayOneShot(fireSound);
        GameObject go = Instantiate(sparkParticles, bulletPos.transform.position, Quaternion.identity);

        Destroy(go, 2f);

        GameObject newBullet = Instantiate(bullet, bulletPos.transform.position, bulletPos.rotation);
        Rigidbody rb = newBullet.gameObject.GetComponent<Rigidbody>();

        // Uses the default force mode for one call, so the resulting bullet speed depends on the
        // bullet's Rigidbody mass.
        rb.AddForce(bulletPos.transform.forward * 10000);

        Destroy(newBullet, 5);

        ShakeCamera();
    }

    void ShakeCamera()
    {
        // Arguments are duration 1, strength 2, vibrato 5 and randomness 10. This shakes the
        // camera object's scale, not its position.
        myCame.transform.DOShakeScale(1, 2, 5, 10);
    }
}
