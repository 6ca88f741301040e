/*
 * Logs each collision's tag and, if this object is tagged Player, pushes the other body right.
 */
using UnityEngine;

public class Hit : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D col) {
		Debug.Log (col.gameObject.tag);
		if (this.gameObject.tag == "Player" ) {
			Debug.Log ("Whaam!!");		
			col.rigidbody.AddForce(Vector2.right *10f);

		}

	}
}
