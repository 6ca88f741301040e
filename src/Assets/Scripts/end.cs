/*
 * UI button handlers: one quits the application, the other reloads scene zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class end : MonoBehaviour {
	public void ends(){
		Application.Quit();
		Debug.Log("end");
	}
	public void replay(){
		Application.LoadLevel(0);
		Debug.Log("Repaly");
	}
}
