/*
 * Finish-line trigger. If the player crosses while it is active, it disables itself and ends the
 * race through RaldaraRaceEngine; any opponent crossing is reported together with this finish
 * object, active or not.
 */
using UnityEngine;

public class RaldaraFinish : Collectable {
	
	private RaldaraRaceEngine raceEngineScript;
	
	private void Start() {
		raceEngineScript = transform.parent.parent.GetComponent<RaldaraRaceEngine>();
	}
	
	private void OnTriggerEnter(Collider collidingCollider){
		if (isObjectActive() && collidingCollider.transform.parent.tag=="Player"){
			deactivateFinish();
			raceEngineScript.endRace();
		} else if (collidingCollider.transform.parent.tag=="Opponent"){
			raceEngineScript.onOpponentFinished(collidingCollider.transform.parent.gameObject, transform.parent.gameObject);
		}
	}
	
	public void activateFinish(){
		activateCollectable();
	}
	
	public void deactivateFinish(){
		disableCollectable();
	}
}
