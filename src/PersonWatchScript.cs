/*
 * Turns this object to face the player-tagged object while it is within 100 units, retrying the
 * lookup each frame until the object is found.
 */
using UnityEngine;

public class PersonWatchScript : MonoBehaviour {
	public bool smoothLook = true;
	
	private GameObject playerCar;
	private float watchDistance = 100;
	
	private void Start() {
		playerCar = GameObject.FindWithTag("Player");
	}
	
	private void Update() {
		if (playerCar == null) {
			playerCar = GameObject.FindWithTag("Player");
		} else if (Vector3.Distance(transform.position, playerCar.transform.position) < watchDistance) {
			transform.LookAt(playerCar.transform);
			if (smoothLook){
				// Keeps only the yaw, so the object turns without tilting up or down.
				transform.rotation = Quaternion.Euler(new Vector3(0f,transform.rotation.eulerAngles.y,0f));
			}
		}
	}
}
