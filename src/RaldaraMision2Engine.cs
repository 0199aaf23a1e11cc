/*
 * Taxi mission engine built on the collect mission. collectablesArray holds the people still
 * waiting, refilled from taxiDeliveringItems so the map shows them. A passenger trigger calls
 * setPersonAndDestinationForInfoShow, which stores the pairing and asks the GUI to show the offer.
 * handleRaceConfirmed then starts the trip: it deactivates the people, hides the passenger and
 * points the map at the destination alone. DestinationColliderScript reports either delivery or
 * failure, and both clear the stored pairing through handleRaceRefused.
 */
using UnityEngine;


public class RaldaraMision2Engine : RaldaraMision1Engine {
	
	private TaxiDeliveredItem currentDeliveredItem;
	private DestinationColliderScript expectedDestination;
	
	private RaldaraRaceGUIMision2 mission2GUI;
	
	public GameObject[] taxiDeliveringItems;
	
	/// <summary>
	/// The latest countdown value pushed by the active destination, read through getRemainingTime.
	/// </summary>
	private float remainingTime = 0;
	
	private void Start() {
		mission2GUI = this.GetComponent<RaldaraRaceGUIMision2>();
		copyPeopleToCollectableArray();
		// Destroys the people who were not chosen; Unity treats destroyed objects as null, so the
		// counts below skip them.
		if (initialItemsNumber!=-1){
			takeOnlyFewRandom(initialItemsNumber);
		}
	}
	
 	/// <summary>
 	/// Unlike the base version, this never reduces the set; the random reduction happens once in
 	/// Start.
 	/// </summary>
 	public override void activateCollectableItems() {
		
		for(int i=0; i < collectablesArray.Length; i++){
			collectablesArray[i].GetComponentInChildren<Collectable>().activateCollectable();
		}
	}

	
	
	//--------------delivering
	
	private void copyPeopleToCollectableArray(){
		// The array is sized by non-null entries, so the copy packs them with no gaps. For
		// example, entries A, null, B give [A, B].
		int num = getPeopleNumber();
		collectablesArray = new GameObject[num];
		int newIndex=0;
		for(int i=0; i < taxiDeliveringItems.Length; i++){
			if (taxiDeliveringItems[i]!=null){
				collectablesArray[newIndex] = taxiDeliveringItems[i];
				newIndex++;
			}
		}
	}
	
	
	public void objectDelivered(GameObject currentDeliveringItem, float deliveringPrize) {
		playCollectableSound();
		mission2GUI.handleObjectDelivered(currentDeliveringItem, deliveringPrize);
		handleRaceRefused();
	}

	public void onDeliveringFailed(float deliveringPenalty) {
		mission2GUI.handleDeliveringFailed(deliveringPenalty);
		handleRaceRefused();
	}
	
	/// <summary>
	/// Counts non-null entries, which also skips passengers whose objects were destroyed.
	/// </summary>
	public int getPeopleNumber() {
		int num = 0;
		for(int i=0; i < taxiDeliveringItems.Length; i++){
			if (taxiDeliveringItems[i]!=null){
				num++;
			} 
		}
		return num;
	}
	
	public bool anyPeopleRemained() {
		return getPeopleNumber()>0;
	}
	
	public void activatePeople() {
		for(int i=0; i < taxiDeliveringItems.Length; i++){
			if (taxiDeliveringItems[i]!=null){
				TaxiDeliveredItem collectableScript = taxiDeliveringItems[i].GetComponent<TaxiDeliveredItem>();
				collectableScript.activateCollectable();
			} 
		}
		copyPeopleToCollectableArray();
		if (guiMap!=null){
			guiMap.initMapPoints();
		}
	}
	
	public void deactivatePeople() {
		for(int i=0; i < taxiDeliveringItems.Length; i++){
			if (taxiDeliveringItems[i]!=null){
				TaxiDeliveredItem collectableScript = taxiDeliveringItems[i].GetComponent<TaxiDeliveredItem>();
				collectableScript.disableCollectable();
			} 
		}
	}
	
	//--------------delivering
	
	
	public void setPersonAndDestinationForInfoShow(TaxiDeliveredItem tdo, DestinationColliderScript cst) {
		currentDeliveredItem = tdo;
		expectedDestination = cst;
		mission2GUI.displayRaceQuestion(tdo.isPersonWoman(), cst.deliveringPrize, cst.deliveringTime, cst.deliveringPenlaty);
	}

	public float getRemainingTime() {
		return remainingTime;
	}
	
	public void setRemainingTime(float tt) {
		remainingTime = tt;
	}
	
	/// <summary>
	/// Must follow setPersonAndDestinationForInfoShow, which sets both fields used here; the
	/// remaining time starts at the destination's full time.
	/// </summary>
	public void handleRaceConfirmed() {
		setRemainingTime(expectedDestination.deliveringTime);
		deactivatePeople();
		currentDeliveredItem.hidePerson();
		expectedDestination.activateDestinationForObject(currentDeliveredItem.gameObject);
		addDestinationToMap(expectedDestination.gameObject);
	}
	
	private bool isDeliveringCurrently() {
		return (expectedDestination != null);
	}
	
	/// <summary>
	/// Replaces the map's point list with this single destination; activatePeople restores the list
	/// of people.
	/// </summary>
	private void addDestinationToMap(GameObject obj){
		collectablesArray = new GameObject[1];
		collectablesArray[0] = obj;
		if (guiMap!=null){
			guiMap.initMapPoints();
		}
	}
	
	/// <summary>
	/// Called after a refused offer and at the end of each trip, so isDeliveringCurrently reads
	/// false again.
	/// </summary>
	public void handleRaceRefused() {
		currentDeliveredItem = null;
		expectedDestination = null;
	}
	
}
