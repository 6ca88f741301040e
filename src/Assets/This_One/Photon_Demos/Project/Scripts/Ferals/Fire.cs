/*
 * Spawns a bullet 0.6 units along this object's rotated up axis, then refuses further shots until
 * a call scheduled fireDelay seconds later clears the cooldown.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

    public GameObject bulletPrefab;
    public float fireDelay = 0.75f;

    private float cooldownTimer = -1.0f;


    public void fire() {
        if (cooldownTimer <= 0) {
            cooldownTimer = fireDelay;
            Invoke("nullifyCooldown", fireDelay);
            Vector3 offset = transform.rotation * new Vector3(0, 0.6f, 0);                    
            Instantiate(bulletPrefab, transform.position + offset, transform.rotation);     
        }                
    }
	
	void nullifyCooldown () {
        cooldownTimer = -1.0f;
	}
}
