/*
 * Race checkpoint trigger whose RaldaraRaceEngine sits two levels up. When it is active and the
 * player passes, it stores the car's position and rotation with the engine, deactivates itself,
 * asks the engine to activate the next checkpoint, and records the pass on the player's
 * RaldaraCar. Opponent passes are recorded on their AICar whether or not the checkpoint is active.
 */
using UnityEngine;

public class RaldaraCheckpoint : Collectable {

	public Material activeStateMaterial;
	public Material notActiveStateMaterial;
	public GameObject topSign;

	private RaldaraRaceEngine raceEngineScript;

	private void Start() {
		raceEngineScript = transform.parent.parent.GetComponent<RaldaraRaceEngine>();
	}
	
	private void OnTriggerEnter(Collider collidingCollider){
		if (isObjectActive() && collidingCollider.transform.parent.tag=="Player"){
			raceEngineScript.setCarPosAndRotInCheckPoint(collidingCollider.transform.parent.position, collidingCollider.transform.parent.rotation);
			deactivateCheckpoint();
			raceEngineScript.activateNextCheckpoint();
			RaldaraCar playerCar = collidingCollider.transform.parent.GetComponent<RaldaraCar>();
			playerCar.addPassedCheckpoint(transform.parent.gameObject);
		} else if (collidingCollider.transform.parent.tag=="Opponent"){
			AICar opponentCar = collidingCollider.transform.parent.GetComponent<AICar>();
			opponentCar.addPassedCheckpoint(transform.parent.gameObject);
		}
	}
		
	public void activateCheckpoint(){
		activateCollectable();
		// The topSign material shows whether this is the current checkpoint.
		topSign.renderer.material = activeStateMaterial;
	}
	
	public void deactivateCheckpoint(){
		disableCollectable();
		topSign.renderer.material = notActiveStateMaterial;
	}
}
