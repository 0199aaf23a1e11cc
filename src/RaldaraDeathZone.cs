using UnityEngine;

public class RaldaraDeathZone : MonoBehaviour {
	RaldaraRaceEngine raceEngineScript;

	// Use this for initialization
	void Start () {
		// Must be a child of the object holding RaldaraRaceEngine.
		this.raceEngineScript= this.transform.parent.GetComponent<RaldaraRaceEngine>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider collidingCollider) {
		// The player tag is checked on the collider's parent, so a collider with no parent throws
		// here.
		if (collidingCollider.transform.parent.tag == "Player") {
			this.raceEngineScript.respawnCarInLastCheckpoint();
		}
	}
}
