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
		return woman; 
	}

	public GameObject getRandomDestination() {
		
		// Random.value can be 1.0, so the index is held to the last place; the array must be non-empty.
		int placeIndex = (int)Mathf.Min(UnityEngine.Random.value*possibleDeliveringPlaces.Length, possibleDeliveringPlaces.Length-1);
		return possibleDeliveringPlaces[placeIndex];
	}
	
	public void hidePerson() {
		GameObject toInvisible = transform.Find("ItemToDeliver").gameObject;
		// Hides the ItemToDeliver child by deactivating it.
		toInvisible.active = false;
	}
}
