/*
 * Race GUI for opponent races. It shows the player's live position from OpponentsRaceEngine. It
 * builds the start message from the race mode, warning of the car stake in head-to-head or listing
 * the three place prizes otherwise.
 */
using UnityEngine;

public class RaldaraRaceGUIOpponentsRace : RALDARARaceGUI {

	protected OpponentsRaceEngine opsRaceEngine;

	public string toCollectItemGUICaption = "Position";
	
	// Use this for initialization
	void Start () {
		opsRaceEngine = GetComponent<OpponentsRaceEngine>();
		initComponents();
	}

	protected override string getCheckPointInfoString(){
		// Example: second place with three opponents reads "Position 2/4", because getRacersNumber
		// counts the player.
		return toCollectItemGUICaption + " " + opsRaceEngine.getCurrentPosition() + "/" + opsRaceEngine.getRacersNumber();
	}
	
	void Update(){
		updateLogic();
	}
	
	void OnGUI(){
		
		renderCommonControls();
	}
	
	protected override string prepareRaceStartInfoMessage(){
		string info = string.Empty;
		if(opsRaceEngine.raceMode == RaceMode.HEAD_TO_HEAD)
		{		
			info = raceTitle  + "\n\n" + 
				   "You are going to take part in head to head race.\n" +
				   "Rules are simple - winner takes the loser's car.\n" +
				   "Are you sure you want to proceed?";				   
		}
		else
		{
			info = raceTitle  + "\n\n" + 
				   "Let's show those guys who is\nthe best driver in this area. Prizes are:\n\n" + 
				   "1st place: " + opsRaceEngine.goldPrize + " dollars\n" + 
				   "2nd place: " + opsRaceEngine.silverPrize+ " dollars\n" + 
				   "3rd place: " + opsRaceEngine.bronzePrize + " dollars";	
		}
		return info;
	}
}
