/*
 * Mission engine for collecting items. initMission finds the camera, resets the count and
 * activates the collectables, first keeping only initialItemsNumber random ones if that is set and
 * destroying the rest. collectItem counts each pickup, ends the race through RaldaraRaceEngine on
 * this object when the count reaches numOfItemsToCollect, and refreshes the map.
 */
using System;
using UnityEngine;
using System.Collections;

public class RaldaraMision1Engine : CollectableContainer {
	
	public int numOfCollectedItems=0;
	
	public GameObject currentCamera;
	
	public CollectableMap guiMap;
	
	public int numOfItemsToCollect = 10;
	/// <summary>
	/// -1 keeps every collectable; any other value must not exceed the array length.
	/// </summary>
	public int initialItemsNumber = -1;
	public override void activateCollectableItems() {
		if (initialItemsNumber!=-1){
			takeOnlyFewRandom(initialItemsNumber);
		}
		for(int i=0; i < collectablesArray.Length; i++){
			collectablesArray[i].GetComponentInChildren<Collectable>().activateCollectable();
		}
	}
	
	/// <summary>
	/// Samples without replacement: each pick is removed from the pool, so no object is chosen
	/// twice. For example, with 5 items and few 2, two are kept and three are destroyed.
	/// </summary>
	protected void takeOnlyFewRandom(int few){
		ArrayList allCollectables = new ArrayList();
		for(int i=0; i < collectablesArray.Length; i++){
			allCollectables.Add(collectablesArray[i]);
		}
		collectablesArray = new GameObject[few];
		for(int i=0; i < collectablesArray.Length; i++){
			// Random.value can reach 1.0, so the index is held below Count.
			int index = (int)Mathf.Min(UnityEngine.Random.value*allCollectables.Count, allCollectables.Count-1);
			collectablesArray[i] = (GameObject)allCollectables[index];
			allCollectables.Remove(allCollectables[index]);
		}
		for(int i=0; i < allCollectables.Count; i++){
			Destroy((GameObject)allCollectables[i]);
		}
	}
	
	public void initMission() {
		currentCamera = GameObject.Find("Camera");
		numOfCollectedItems = 0;
		activateCollectableItems();
		if (guiMap!=null){
			guiMap.initMapPoints();
		}
	}
	
	public void collectItem(){
		numOfCollectedItems++;
		// This is an equality test, so the race ends once, when the count first reaches the
		// target.
		if (numOfCollectedItems == numOfItemsToCollect){
			this.GetComponent<RaldaraRaceEngine>().endRace();
		}
		if (guiMap!=null){
			guiMap.refreshPoints();
		}
	}
	
	
	
	public void playCollectableSound() {
		this.GetComponent<RaldaraRaceEngine>().playCollectableSound();
	}
}
