/*
 * Drives a networked player from a five-byte input state that receiveState replaces on each server
 * input RPC. Bytes 0 and 1 move the player left and right, byte 2 jumps, byte 3 makes the collider
 * a trigger for one second so the body drops through, and byte 4 fires the child Fire component.
 * Start allocates all zeros, so nothing happens until input arrives. A jump sets grounded, and
 * hitting a platform clears it.
 */
using UnityEngine;

public class Character : MonoBehaviour {

    bool grounded=false;
    public int deaths;    
    public string playerName;

    byte[] state;
    
    public float Speed = 4.0f;
    public float jumpHeight = 7.0f;

    // Use this for initialization
    void Start () {
        state = new byte[5];    
    }

    // Update is called once per frame
    void Update () {
        if (state[0] > 0)
        {            
            transform.eulerAngles = new Vector2(0, 180);
            // Lerping toward a point Speed units away by deltaTime gives a step of Speed times
            // deltaTime: with Speed 4 and deltaTime 0.02, the player moves 0.08 units.
            transform.position = Vector3.Lerp(transform.position, transform.position - Vector3.right * Speed, Time.deltaTime);
        }


        if (state[1] > 0)
        {
            transform.eulerAngles = new Vector2(0, 0);
            transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right * Speed, Time.deltaTime);
           
        }

        if (state[2] > 0)
        {
            if (!grounded)
            {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpHeight), ForceMode2D.Impulse);
            grounded=true;
            
            }
        }
        if (state[3] > 0)
        {
            if (!grounded)
            {
                GetComponent<BoxCollider2D>().isTrigger = true;
                Invoke("restoreCollider", 1);                
            }
        }

        if (state[4] > 0) 
        {
            GetComponentInChildren<Fire>().fire();
        }


    }

    public void receiveState(byte[] state) {
        this.state = state;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "platform")
        {
            grounded=false;
        }
    }

    void restoreCollider() {
        GetComponent<BoxCollider2D>().isTrigger = false;
    }
}
