using System;
using UnityEngine;


public class TaxiDeliveredItem : Collectable {
	public GameObject[] possibleDeliveringPlaces;
	public bool woman =true;
	
	private void Start() {
		active = true;
	}
	
	private void Update() {
	}
	
	public bool isPersonWoman(){
		return (woman); 
	}

	public GameObject getRandomDestination() {
		
		// Random.value can be 1.0, giving an index past the end; the array must be non-empty.
		int obgjN = (int)(UnityEngine.Random.value*possibleDeliveringPlaces.Length);
		return possibleDeliveringPlaces[obgjN];
	}
	
	public void hidePerson() {
		GameObject toInvisible = transform.Find("ItemToDeliver").gameObject;
		// Hides the ItemToDeliver child by deactivating it.
		toInvisible.active = false;
	}
}
