/*
 * Drop-off trigger for a taxi trip. activateDestinationForObject makes it visible and starts the
 * trip. Update then lowers deliveringTime each frame and reports it to RaldaraMision2Engine, and
 * at zero it reports a failure with the penalty and destroys the passenger. If the player car
 * first stops below maxStayVelocity inside the trigger, objectDelivered is called with the prize
 * instead. Either outcome hides the markers and restores deliveringTime to its starting value.
 */
using UnityEngine;


public class DestinationColliderScript : Collectable {
	
	private GameObject currentDeliveringItem;
	private RaldaraMision2Engine mision2Engine;
	
	
	
	private bool needGoOut;
	protected float deliveringStartTime;
	public float deliveringPrize = 100f;
	public float deliveringPenlaty=20f;
	/// <summary>
	/// Seconds left; counted down in place during a trip and restored when the trip ends.
	/// </summary>
	public float deliveringTime=20f;
	/// <summary>
	/// Starting countdown value, captured in Start and used to reset deliveringTime after each
	/// trip.
	/// </summary>
	private float fullDeliveringTime;
	
	private float maxStayVelocity = 3.0f;
	
	private void Start() {
		// Destinations start hidden and inactive until a trip selects them.
		active = false;
		fullDeliveringTime = deliveringTime;
		mision2Engine = GameObject.Find("__RaceEngine").GetComponent<RaldaraMision2Engine>();	
		updateRendererState();
	}
	
	/// <summary>
	/// Shows or hides the sibling sign and the optional arrow to match active; the tablica1 child
	/// must exist under the parent.
	/// </summary>
	protected void updateRendererState(){
		Transform objPart = transform.parent.Find("tablica1");
		Transform arrowPointer = transform.parent.Find("redArrowPointer");
		
		if (active){
			objPart.renderer.enabled = true;
			if (arrowPointer!=null){
				arrowPointer.renderer.enabled=true;
			}
		} else {
			objPart.renderer.enabled = false;
			if (arrowPointer!=null){
				arrowPointer.renderer.enabled=false;
			}
		}
		
	}
	
	private void Update() {
		if (active && currentDeliveringItem!=null){
			deliveringTime -= Time.deltaTime;
			if (deliveringTime <=0){
				deliveringTime = 0;
				mision2Engine.onDeliveringFailed(deliveringPenlaty);
				active = false;
				updateRendererState();
				deliveringTime = fullDeliveringTime;
				Destroy(currentDeliveringItem);
			}
			// This also runs after a failure, so the engine then receives the restored full time.
			mision2Engine.setRemainingTime(deliveringTime);
		}
	}
	
	public void activateDestinationForObject(GameObject gobj){
		active = true;
		currentDeliveringItem = gobj;
		// Only the passenger's ItemToDeliver child is destroyed here; the passenger object stays
		// until the trip ends.
		GameObject itemToDelete = currentDeliveringItem.transform.Find("ItemToDeliver").gameObject;
		Destroy(itemToDelete);
		updateRendererState();
	}
	
	
	private void OnTriggerStay(Collider collidingCollider){
		if (!needGoOut && active && collidingCollider.transform.parent!=null && currentDeliveringItem!=null && collidingCollider.transform.parent.tag=="Player"){
			if (collidingCollider.transform.parent.rigidbody.velocity.magnitude<maxStayVelocity){
				mision2Engine.objectDelivered(currentDeliveringItem, deliveringPrize);
				active = false;
				updateRendererState();
				deliveringTime = fullDeliveringTime;
				// Blocks a second delivery until the car leaves the trigger.
				needGoOut = true;
				Destroy(currentDeliveringItem);
			}
		}
	}
	
	private void OnTriggerExit(Collider collidingCollider){
		// Leaving after a delivery, when the destination is no longer active, clears needGoOut.
		if (needGoOut && collidingCollider.transform.parent!=null && collidingCollider.transform.parent.tag=="Player"){
			needGoOut = false;
		}
	}

}
