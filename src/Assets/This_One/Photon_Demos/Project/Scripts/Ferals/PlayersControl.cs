/*
 * Moves a player from local keyboard input each frame. D or Right and A or Left translate the
 * player sideways and set its facing, and W or Up jumps by setting vertical velocity. A jump sets
 * grounded to true, and touching a platform-tagged object sets it back to false, so a new jump is
 * allowed only after landing.
 */
using UnityEngine;

public class PlayersControl : MonoBehaviour {

    public float Speed = 4.0f;
    public float jumpHeight = 7.0f;

    public bool grounded = false;

    public Vector2 velocity { get; private set; }
    public Vector2 rigidbodyvelocity { get; private set; }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Movement();
    }

   

    void Movement()
    {
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            transform.Translate(Vector2.right * Speed * Time.deltaTime);
            transform.eulerAngles = new Vector2(0, 0);
            

        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {            
            // Translate works in local space, so once the yaw is 180 degrees the local right axis
            // points world-left.
            transform.Translate(Vector2.right * Speed * Time.deltaTime);
            transform.eulerAngles = new Vector2(0, 180);
                    
        }
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            if (grounded == false)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector2(0, jumpHeight);
                grounded=true;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "platform")
        {
            Debug.Log("sare");
            grounded=false;
        }
    }
}
