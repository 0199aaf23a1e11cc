/*
 * Race GUI for a collection mission. It shows collected against required item counts from
 * RaldaraMision1Engine. On race start, it prepares the player car, initialises the mission and
 * runs the start countdown.
 */
using UnityEngine;

public class RaldaraRaceGUIMision1 : RALDARARaceGUI {
		
	protected RaldaraMision1Engine mision1Engine;

	public string toCollectItemGUICaption = "Trash bags";
	
	// Use this for initialization
	void Start () {
		mision1Engine = GetComponent<RaldaraMision1Engine>();
		initComponents();
	}

	protected override string getCheckPointInfoString(){
		// Example: 3 of 10 collected with the default caption reads "Trash bags 3 of 10".
		return toCollectItemGUICaption + " " + mision1Engine.numOfCollectedItems + " of " + mision1Engine.numOfItemsToCollect;
	}
	
	void Update(){
		updateLogic();
	}
	
	void OnGUI(){
		
		renderCommonControls();
	}
	
	protected override void handleRaceStarted()
	{		
		raceEngineScript.setSelectedCarId(gameManager.getCurrentCarId());
		raceEngineScript.prepareMision1();
		mision1Engine.initMission();	
		
		StartCoroutine(showStartCounter());
	}
}
