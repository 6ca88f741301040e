using UnityEngine;

public class Clouds_speed : MonoBehaviour {


    Vector3 vect;
    public float clouds_speed = 1.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        vect = transform.position;
        // This adds clouds_speed every frame rather than per second, so drift speed follows the
        // frame rate.
        vect.x += clouds_speed;
        transform.position = vect;
	}

    void OnBecameInvisible()
    {
        vect = transform.position;
        vect.x = -45;
        transform.position = vect;
    }
}
