/*
 * Moves a bullet along its local up axis at Speed until Seconds have passed since Awake, then
 * destroys it. Any collision also destroys it, and a Player-tagged body is pushed first.
 */
using UnityEngine;

public class BulletLimits : MonoBehaviour {


    public float Speed = 8.0f;

    public float Seconds;
    float initTime;
    // Use this for initialization
    void Awake()
    {
        initTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // With Speed 8 and Seconds 2, the bullet travels about 16 units before it is removed.
        if (Time.time <= initTime + Seconds)
        {
            // Move up
            transform.Translate(Vector3.up * Speed * Time.deltaTime);
        }
        else
        {
            DestroyBullet();
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            Debug.Log("Whaam!!");                        
            Vector2 direction = transform.up;
            col.rigidbody.AddRelativeForce(direction * 10f, ForceMode2D.Impulse);
        }
        DestroyBullet();
    }
    void DestroyBullet()
    {
        Debug.Log("Destroy Bullet");
        Destroy(gameObject);
    }
}
