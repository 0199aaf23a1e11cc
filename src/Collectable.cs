using UnityEngine;

/// <summary>
/// Base for trigger items: tracks whether the item can still be collected.
/// </summary>
public class Collectable : MonoBehaviour {

	/// <summary>
	/// Starts true, so an item counts as collectable until disabled.
	/// </summary>
	protected bool active = true;
	
	/// <summary>
	/// Disable object when player collect them, or it was removed in advance. 
	/// </summary>
	public virtual void disableCollectable() {
		active = false;
	}
	
	/// <summary>
	/// Activate object after removing them. 
	/// </summary>
	public virtual void activateCollectable() {
		active = true;
	}
	
	public bool isObjectActive() {
		return active;
	}
}
