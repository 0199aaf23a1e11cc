/*
 * Trigger at a taxi passenger. When the player car moves slower than maxStayVelocity (3) inside
 * it, it picks a random destination from the passenger's TaxiDeliveredItem and passes both to
 * RaldaraMision2Engine so the offer is shown. needGoOut stops the offer from repeating on every
 * physics step until the car leaves the trigger.
 */
using UnityEngine;

public class DeliverableItemColliderScript : Collectable {
	
	private RaldaraMision2Engine mision2Engine;
	private bool needGoOut;
	private float maxStayVelocity = 3.0f;
	
	private void Start() {
		// Needs an object named __RaceEngine that has RaldaraMision2Engine.
		mision2Engine = GameObject.Find("__RaceEngine").GetComponent<RaldaraMision2Engine>();
		
	}
	
	private void Update() {
	}
	
	private void OnTriggerStay(Collider collidingCollider){
		if (!needGoOut && active && collidingCollider.transform.parent!=null && collidingCollider.transform.parent.tag=="Player"){
			if (collidingCollider.transform.parent.rigidbody.velocity.magnitude < maxStayVelocity){
				
				// The passenger script sits on this collider's parent's parent.
				TaxiDeliveredItem tdo = transform.parent.parent.GetComponent<TaxiDeliveredItem>();

				GameObject deliverTo = tdo.getRandomDestination();
				// Each destination object must have a child named Collider with
				// DestinationColliderScript.
				Transform beginTransform = deliverTo.transform.Find("Collider");
				DestinationColliderScript cst = beginTransform.GetComponent<DestinationColliderScript>();
				
				mision2Engine.setPersonAndDestinationForInfoShow(tdo, cst);
				needGoOut = true;
			}
		}
	}
	
	private void OnTriggerExit(Collider collidingCollider){
		if (needGoOut && active && collidingCollider.transform.parent!=null && collidingCollider.transform.parent.tag=="Player"){
			needGoOut = false;
		}
	}
}
