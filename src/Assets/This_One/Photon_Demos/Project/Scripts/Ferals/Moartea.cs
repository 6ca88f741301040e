/*
 * When the player hits a destroyer-tagged object, it respawns after five seconds at a random x,
 * height 25, and its Character death count rises.
 */
using UnityEngine;

public class Moartea : MonoBehaviour {

    bool condition;
    float time = 7f;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "destroyer")
        {
            Invoke("MovePlayer", 5);
        }
    }

    void MovePlayer() {
        Vector2 pos = new Vector2(Random.Range(-28f, 28f), 25);
        transform.position = pos;
        GetComponent<Character>().deaths++;
    }
}
