/*
 * Race GUI for the taxi mission. displayRaceQuestion offers a passenger in a dialog and pauses the
 * game until onYes or onNo passes the choice to RaldaraMision2Engine and unpauses.
 * handleObjectDelivered and handleDeliveringFailed settle the money, then offer the next job or
 * the end of the race. isDelivering switches the info line between the remaining time and a
 * prompt. qs holds the current dialog, updated each frame and drawn in OnGUI.
 */
using UnityEngine;

public class RaldaraRaceGUIMision2 : RALDARARaceGUI
{
	protected RaldaraMision2Engine mision2Engine;
	
	string missionInfo = "With such nice car you can try acting as a taxi driver.\n\n Take people to desitnations they want, but be careful - if you are too slow you will pay for that";
	
	/// <summary>
	/// Set true when a job is accepted and false after delivery or failure.
	/// </summary>
	protected bool isDelivering = false;
	
	/// <summary>
	/// One dialog at a time; each new dialog replaces the previous one.
	/// </summary>
	protected IntroInfo qs;
	
	// Use this for initialization
	void Start () {
		mision2Engine = GetComponent<RaldaraMision2Engine>();
		
		initComponents();
	}
	
	protected override string getTimeString(){
		return string.Empty + mision2Engine.getPeopleNumber() + " people around";
	}
	
	protected override string getCheckPointInfoString(){
		return isDelivering ?
				"Left: " + mision2Engine.getRemainingTime().ToString("0.00") :
				"Take a passanger";
	}
	
	// Update is called once per frame
	void Update () {
		updateLogic();
		if(qs != null)
		{
			qs.updateLocation();
		}
	}
	
	void OnGUI(){
		
		renderCommonControls();
		
		// Dialogs are not drawn while loading.
		if(!loading){
			if(qs != null && !qs.isHidden())
			{
				qs.render();
			}
		}
	}
	
	public void displayRaceQuestion(bool isPersonWoman, float deliveringPrize, float deliveringTime, float deliveringPenalty){
		
		string pronounTitle = isPersonWoman ? "She " : "He ";
		string pronoun = isPersonWoman ? "her" : "him";
		
		string length = string.Empty;
		// The first test uses the prize and the second the time, e.g. prize 250 with time 150
		// gives "near".
		if(deliveringPrize > 300)
		{
			length = "far";
		}
		else if(deliveringTime > 200)
		{
			length = "not so far"; 
		}
		else
		{
			length = "near";
		}
		
		
		string infoString = pronounTitle + "is asking you to take " + 
							pronoun + " to some " + 
							length + " place within " + 
							deliveringTime + " seconds.\n\n";
		
		infoString += pronounTitle + "will pay you " +
					deliveringPrize + " dollars\n" +
					" but if you fail you will pay " + pronoun + " " + deliveringPenalty
					+ ".\n\nAre you in?";
				
		// QuestionDialog is stored in an IntroInfo field, so it derives from IntroInfo.
		qs = new QuestionDialog("GO!", "NOT THIS TIME", new ActionClickHandler(onYes), new ActionClickHandler(onNo), gameManager.infoBoxMultiResSkin, infoString);
		
		qs.show();
		
		// Pauses until onYes or onNo unpauses.
		raceEngineScript.pauseGame();
	}

	private void onYes(){
		qs.hide();

		mision2Engine.handleRaceConfirmed();
		
		raceEngineScript.unpauseGame();
		
		isDelivering = true;
	}
	
	private void onNo(){
		qs.hide();
		mision2Engine.handleRaceRefused();
		raceEngineScript.unpauseGame();
	}
	
		
	protected override void handleRaceStarted()
	{		
		raceEngineScript.setSelectedCarId(gameManager.getCurrentCarId());
	
		raceEngineScript.prepareMision2();
		mision2Engine.initMission();
		StartCoroutine(showStartCounter());
	}
	
	protected override string prepareRaceStartInfoMessage(){
		return raceTitle + "\n\n" + missionInfo;
	}
	
	public void handleObjectDelivered(GameObject currentDeliveringItem, float deliveringPrize){
		
		// Another job is offered only when getPeopleNumber() is at least 2; with 1, only END RACE
		// is shown.
		bool hasMore = (mision2Engine.getPeopleNumber() -1) > 0;
		
		string raceInfo = "GREAT JOB, YOU HAVE EARNED " + deliveringPrize + " DOLLARS!";
		
		if(hasMore)
		{			
			qs = new QuestionDialog("DO NEXT JOB", "END RACE", new ActionClickHandler(onNextRace), new ActionClickHandler(onRaceEnd), gameManager.infoBoxMultiResSkin, raceInfo);			
		}
		else
		{			
			qs = new IntroInfo(gameManager.infoBoxMultiResSkin, raceInfo+"\n\nThere are no more people in this area, so let's return to the parking lot.");
			qs.addRendererAction("END RACE", new ActionClickHandler(onRaceEnd), true);
		}
		
		qs.show();
		
		raceEngineScript.playEndRaceApplause();
		
		// The reward is added and saved right after the dialog opens.
		gameManager.increaseMoney(deliveringPrize);
		gameManager.persistState();
		
		isDelivering = false;
	}
	
	public void handleDeliveringFailed(float deliveringPenalty)
	{
		bool hasMore = (mision2Engine.getPeopleNumber() -1) > 0;
		
		string raceInfo = "SAD TO SAY BUT YOU FAILED!\n\nYOU WILL PAY " + deliveringPenalty + " DOLLARS FOR THAT!";
		
		if(hasMore)
		{			
			qs = new QuestionDialog("TRY NEXT JOB", "END RACE", new ActionClickHandler(onNextRace), new ActionClickHandler(onRaceEnd), gameManager.infoBoxMultiResSkin, raceInfo);			
		}
		else
		{			
			qs = new IntroInfo(gameManager.infoBoxMultiResSkin, raceInfo+"\n\nThere are no more people in this area, so let's return to the parking lot.");
			qs.addRendererAction("END RACE", new ActionClickHandler(onRaceEnd), true);
		}
		
		qs.show();
		
		// The penalty is deducted and saved the same way.
		gameManager.decreaseMoney(deliveringPenalty);
		gameManager.persistState();
		
		isDelivering = false;
	}
	
	private void onNextRace(){
		// No unpause is needed, because the delivery and failure dialogs do not pause.
		qs.hide();
		mision2Engine.activatePeople();
	}
}
