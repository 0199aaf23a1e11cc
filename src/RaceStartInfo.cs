/*
 * Race-start dialog with a fixed layout: a message box, a START RACE and END RACE button side by
 * side, and a full-width leaderboard button below them. Buttons come only from the constructor
 * callbacks; addRendererAction ignores anything passed to it.
 */
using UnityEngine;

public class RaceStartInfo : IntroInfo {

	private ActionClickHandler onRaceStart;
	private ActionClickHandler onEnd;
	private ActionClickHandler onLeader;
	private string startLabel;
	private string endLabel;
	private string leaderboards;
	private GameManagerScript gameManager;
	
	public RaceStartInfo (ActionClickHandler onRaceS,
	                      ActionClickHandler onRaceEnd,
	                      ActionClickHandler onLead,
	                      MultiResSkin mSki,
	                      string mess,
	                      GameManagerScript gameM) : base (mSki,mess) {
		startLabel = "START RACE!";
		endLabel = "END RACE";
		leaderboards = "CHECK ONLINE LEADERBOARD";
		onRaceStart = onRaceS;
		onEnd = onRaceEnd;
		onLeader = onLead;
		gameManager = gameM;
		// The gap around buttons is 2% of screen height, e.g. 16 px on an 800 px screen.
		defMargin = 0.02f*Screen.height;
		
		
	}
	
	
	protected override float getButtonsRowsNumber () {
		return 2.0f;
	}
	
	public override void renderInternal () {
		float horShift = currentX + (Screen.width-widthPerc*Screen.width)/2;
		// render background box in the text row
		GUI.Box(new Rect(horShift,topMargin*Screen.height,widthPerc*Screen.width,boxHeight),string.Empty);
		// render text here
		GUI.Label(new Rect(horShift,topMargin*Screen.height,widthPerc*Screen.width,labelHeight),message);
		
		// buttons
		float buttonWidth = (widthPerc*Screen.width-3*defMargin)/2;
		// START is disabled while no car is selected (id -1). GUI.enabled is turned back on right
		// after, so END and the leaderboard button stay clickable.
		GUI.enabled = gameManager.getCurrentCarId()!=-1;
		if (GUI.Button(new Rect(horShift+defMargin,buttonLocY-defMargin-buttonHeight,buttonWidth,buttonHeight),startLabel)) {
			onRaceStart();
		}
		GUI.enabled = true;
		if (GUI.Button(new Rect(horShift+buttonWidth+2*defMargin,buttonLocY-defMargin-buttonHeight,buttonWidth,buttonHeight),endLabel)) {
			onEnd();
		}
		// This row sits at buttonLocY; the start/end row is one margin plus one button height
		// above it.
		if (GUI.Button(new Rect(horShift+defMargin,buttonLocY,widthPerc*Screen.width-2*defMargin,buttonHeight),leaderboards)) {
			onLeader();
		}
	}
	
	public override void addRendererAction(string name, ActionClickHandler handler, bool enabled) {
	}

}
