/*
 * Pickup whose mesh is the parent and whose movable root is the grandparent. While active and
 * visible it turns to face the mission camera. Once the player touches it, it rises toward a point
 * 10 units above its start, and after 8 units it hides the mesh and counts the item with
 * RaldaraMision1Engine. activateCollectable restores the mesh and the start position.
 */
using UnityEngine;

public class RaldaraMision1Collectable : Collectable {
	
	private RaldaraMision1Engine mision1Engine;
	private Vector3 removeDir;
	private Vector3 startPos;
	
	private void Start() {
	
		// The engine sits four levels above this collider.
		mision1Engine = transform.parent.parent.parent.parent.GetComponent<RaldaraMision1Engine>();
		active = true;
		
		startPos = transform.parent.parent.position;
		removeDir = new Vector3( 0,10,0 ) + startPos;
	}
	
	private void Update() {
		if (transform.parent.gameObject.renderer.isVisible && active) {
			if( mision1Engine.currentCamera != null ) {
				transform.parent.parent.LookAt(mision1Engine.currentCamera.transform);
			}
		}
		
		if (!active && transform.parent.gameObject.renderer.enabled){
			transform.parent.parent.position = Vector3.MoveTowards( transform.parent.parent.position, removeDir, Time.deltaTime * 8.0F );
			
			// Disabling the renderer also ends this branch, so collectItem is called once per
			// pickup.
			if (transform.parent.parent.position.y > startPos.y+8){
				transform.parent.gameObject.renderer.enabled = false;
				mision1Engine.collectItem();
			}
		}
	}

	private void OnTriggerEnter(Collider collidingCollider){
		if (active && collidingCollider.transform.parent!=null &&collidingCollider.transform.parent.tag=="Player"){
			removeCollectable();
		}
	}
	
	private void removeCollectable(){
		mision1Engine.playCollectableSound();
		active = false;
	}
	
	public override void activateCollectable() {
		base.activateCollectable();
		transform.parent.gameObject.renderer.enabled = true;
		transform.parent.parent.position = startPos;
		
	}
}
