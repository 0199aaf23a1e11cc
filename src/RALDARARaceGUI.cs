/*
 * Runs the race HUD and its overlay menus on top of RaldaraRaceEngine. Start calls initComponents,
 * which scales layout fractions to pixels, loads skins, builds the options and controls menus and
 * shows the pre-race info box. That box's start callback prepares the race and runs a 3-2-1-GO
 * countdown that starts the engine. Each frame the HUD strings are refreshed while the race or
 * countdown runs, a finished race is handled once the info box is hidden, and Escape or Menu
 * drives the menus. Overlays share two slots, activeRenderer and prevRenderer, so a replaced
 * overlay is still updated and drawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RALDARARaceGUI : MonoBehaviour {

	private GUISkin raceBoxSkin;
	private GUISkin raceReturnToRoadSkin;
	private GUISkin preRaceCounterSkin;


	protected RaldaraRaceEngine raceEngineScript;
	protected string checkpointInfo= string.Empty;
	protected string raceTimeString= string.Empty;
	protected string lastSpeedString;
	protected string lastPlayerTimeString= string.Empty;
	protected string speedText= "Speed: ";
	protected string preRaceTimeCounterLabel= string.Empty;
	public string raceTitle= "TIME RACE";

	protected float carSpeed;
	protected GameManagerScript gameManager;
	protected bool loading;
	protected SteeringWheel steeringWheel;
	
	protected bool showPreRaceTimeCounter;
	protected float infoWidthPercent= 0.33f;
	protected float infoHeightPercentage= 0.15f;
	protected float returnToGameXLocPerc= 0.77f;
	protected float returnToMapButWPerc= 0.23f;
	protected float returnToGameHPerc= 0.1f;
	protected RaceStartInfo raceStartInfo;
	protected ControlsRenderer controlsRenderer;
	protected OptionsRenderer optionsRenderer;
	/// <summary>
	/// Two overlay slots: replaceActiveRenderer moves the current overlay into prevRenderer so both
	/// keep being updated and drawn, and the same object can sit in both.
	/// </summary>
	protected GUIRendererObject activeRenderer;
	protected GUIRendererObject prevRenderer;

	private Rect infoBoxRect;
	private Rect endGameRect;
	private Rect returnToMapRect;

	public bool singleRaceLocation= false;


	
	
	// Use this for initialization
	void Start () {
		this.initComponents();
	}

	/// <summary>
	/// Must run once per instance, since the layout fields are multiplied by the screen size in
	/// place and a second call would scale them again. The engine and GameManager lookups come
	/// first because updateSpeedString and the rects use them.
	/// </summary>
	protected void initComponents() {
		Debug.Log("Initing GUI RACE");

		// Expects an RaldaraRaceEngine on the same GameObject and a scene object called GameManager.
		this.raceEngineScript= this.GetComponent<RaldaraRaceEngine>();
		this.steeringWheel= this.raceEngineScript.steeringWheel;
		this.gameManager= GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		this.updateSpeedString();
		this.raceEngineScript.loadBestTime();

		this.infoWidthPercent*= Screen.width;
		this.infoHeightPercentage*= Screen.height;

		this.returnToGameXLocPerc*= Screen.width;
		this.returnToMapButWPerc*= Screen.width;
		this.returnToGameHPerc*= Screen.height;

		this.infoBoxRect= new Rect(-2.0f,1.0f,this.infoWidthPercent,this.infoHeightPercentage * 1.2f);
		this.returnToMapRect= new Rect(this.returnToGameXLocPerc,1.0f,this.returnToMapButWPerc,this.infoHeightPercentage);
		// Centered horizontally: on a 1000 pixel wide screen with width 230, x is (1000 - 230) / 2
		// = 385.
		this.endGameRect= new Rect((Screen.width - this.returnToMapButWPerc) / 2.0f, 1.0f, this.returnToMapButWPerc,this.infoHeightPercentage);
		
		this.initSkins();
		this.initOptionsRenderers();
		
		// Set the pre race info
		this.showRaceInitialInfo();
	}

	private void initOptionsRenderers() {
		this.optionsRenderer= new OptionsRenderer(this.gameManager.raceGUIMultiResSkin, "OPTIONS", 1, 3, 0.24f, 0.2f, 0.03f);
		this.controlsRenderer= new ControlsRenderer(this.gameManager, this.gameManager.raceGUIMultiResSkin, 
		                                            "CONTROLS", 1, 4, 0.24f, 0.2f, 0.1f);

		// Only the options menu gets shown/hidden callbacks: showing it pauses the engine, and
		// hiding it reapplies steering sensitivity.
		this.optionsRenderer.setOnShownCallback(this.onInnerGUIShown);
		this.optionsRenderer.setOnHiddenCallback(this.onInnerGUIHidden);

		this.addOptionsActions();
		this.addControlsActions();

	}

	protected virtual string prepareRaceStartInfoMessage() {
		// A best time above zero means a record exists, and the current race time is prepended
		// only when it is also above zero; best 42.5 and race 45.1 give "Your time: 45.10 seconds"
		// followed by "Your best time: 42.50 seconds".
		if (this.raceEngineScript.getBestPlayerTime() > 0) {
			this.lastPlayerTimeString= "\nYour best time: " + this.raceEngineScript.getBestPlayerTime().ToString("0.00") + " seconds";
			if (this.raceEngineScript.getRaceTime() > 0.0f) {
				string cPlayerTime= "\nYour time: " + this.raceEngineScript.getRaceTime().ToString("0.00") + " seconds";
				this.lastPlayerTimeString= cPlayerTime + this.lastPlayerTimeString;
			}
		} else {
			this.lastPlayerTimeString= string.Empty;
		}
		string cPrizeInfo= "Race Gold Prize for " + this.raceEngineScript.goldTime + " seconds" +
			"\n Silver Prize for " + this.raceEngineScript.silverTime + " seconds, Bronze for " +
			this.raceEngineScript.bronzeTime + " seconds\n";

		// Default text for a track without a record; it is replaced below when a best time exists.
		string cInfoString= this.raceTitle + "\n\n " + 
			cPrizeInfo
                + "\nThere is no record time yet, let's set one!\n\n";
		if (this.raceEngineScript.getBestPlayerTime() > 0) {
			cInfoString= "\n" + this.raceTitle + "\n\n"
				+ cPrizeInfo
					+ this.lastPlayerTimeString
					+ "\n" + this.raceEngineScript.getPrizeInfo();
		}

		return cInfoString;

	}

	protected virtual void showRaceInitialInfo() { 
		string cInfoString= this.prepareRaceStartInfoMessage();
		// A new info box is built on each call and assigned directly, so prevRenderer keeps
		// whatever it held; its callbacks lead to the race start, the map menu and the
		// leaderboard.
		raceStartInfo= new RaceStartInfo(onRaceStart, onRaceEnd, onLeaders,this.gameManager.infoBoxMultiResSkin,
		                                 cInfoString, this.gameManager);

		raceStartInfo.setOnShownCallback(onInnerGUIShown);
		activeRenderer= this.raceStartInfo;
		activeRenderer.show();
	}

	private void drawPreRaceGUI() {
		if (this.raceStartInfo != null && !this.raceStartInfo.isHidden()) {
			this.raceStartInfo.render();
		}
	}

	private void renderSteeringWheelAndPedals() {
		this.steeringWheel.render();
	}
	
	
	protected void initSkins() {
		this.raceBoxSkin= this.gameManager.raceGUIMultiResSkin.getGUISkinForScreenWidth(Screen.width);
		this.raceReturnToRoadSkin= this.gameManager.raceGUIMultiResSkin.getGUISkinForScreenWidth(Screen.width);
		this.preRaceCounterSkin= this.gameManager.raceCounterMultiResSkin.getGUISkinForScreenWidth(Screen.width);
	}

	private void updateSpeedString() {
		this.carSpeed= this.raceEngineScript.getPlayerSpeed();
		this.carSpeed= this.gameManager.Convert_Meters_Per_Second_To_Miles_Per_Hour(this.carSpeed);

		this.lastSpeedString= this.speedText + this.carSpeed.ToString("0") + " mph";
	}

	/// <summary>
	/// Each step waits one second of scaled time. The engine starts at GO, and the label stays one
	/// more second, so the countdown overlay lasts four seconds in all.
	/// </summary>
	protected IEnumerator showStartCounter() {
		this.gameManager.playLevelMusic(this.raceEngineScript.getTrackId());

		this.showPreRaceTimeCounter= true;
		this.preRaceTimeCounterLabel= "3";
		this.raceEngineScript.play3Audio();
		yield return new WaitForSeconds(1.0f);
		this.preRaceTimeCounterLabel= "2";
		this.raceEngineScript.play2Audio();
		yield return new WaitForSeconds(1.0f);
		this.preRaceTimeCounterLabel= "1";
		this.raceEngineScript.play1Audio();
		yield return new WaitForSeconds(1.0f);
		this.preRaceTimeCounterLabel= "GO!";
		this.raceEngineScript.playGoAudio();
		this.raceEngineScript.startRace();
		yield return new WaitForSeconds(1.0f);
		this.showPreRaceTimeCounter= false;
	}

	protected virtual string getCheckPointInfoString() {
		int cCurrCpt= this.raceEngineScript.currentCheckpoint;
		int cTotalCPTs= this.raceEngineScript.checkpointsArray.Length;
		// A currentCheckpoint past the checkpoint count means all are passed: with 5 checkpoints,
		// 5 shows "Checkpoint 5/5" and 6 shows "Go to Finish!".
		if (cCurrCpt <= cTotalCPTs) {
			return "Checkpoint " + this.raceEngineScript.currentCheckpoint + "/" + this.raceEngineScript.checkpointsArray.Length;
		}
		return "Go to Finish!";
	}

	// Update is called once per frame
	void Update () {
		this.updateLogic();
	}

	protected void updateLogic() {
		// The previous overlay is updated too, because drawOptionsRenders still draws it while it
		// is visible.
		if (this.prevRenderer != null) {
			this.prevRenderer.updateLocation();
		}
		if (this.activeRenderer != null) {
			this.activeRenderer.updateLocation();
		}
		// Checked every frame, so handleRaceCompleted runs again on each frame the engine reports
		// a finished race while the info box stays hidden.
		if (this.raceStartInfo != null && this.raceEngineScript.isRaceFinished() && this.raceStartInfo.isHidden()) {
			this.handleRaceCompleted();
		}

		// Strings are also refreshed during the countdown, because the in-race box is already
		// drawn then.
		if (this.raceEngineScript.isRaceStarted() || this.showPreRaceTimeCounter) {
			this.checkpointInfo= this.getCheckPointInfoString();
			
			this.raceTimeString= this.getTimeString();

			this.updateSpeedString();
		}

		

		this.checkBack();
	}


	protected virtual void handleRaceCompleted() {
		// Unless singleRaceLocation is set, the start info is shown again so the race can be run
		// again; otherwise an end message leads back to the map and the engine is paused.
		if (!this.singleRaceLocation) {
			this.showRaceInitialInfo();
			this.raceEngineScript.setBeforeStart();
		} else {
			this.showRaceEndInfo();
			this.raceEngineScript.setBeforeStart();
			this.raceEngineScript.pauseGame();

		}
	}

	protected void showRaceEndInfo() {
		this.showMessage(this.raceEngineScript.getPrizeInfo(), "GO BACK", this.onRaceEnd);
	}
	
	protected virtual string getTimeString() {
		return "Time: " + this.raceEngineScript.getRaceTime().ToString("0.00");
	}


	protected void renderCommonControls() {
		// While a level loads, only the loading label is drawn, so no button can trigger a second
		// action.
		if (this.loading) {
			this.gameManager.renderLoadingLabel();
			return;
		}
		
		// The in-race box and buttons appear during the countdown as well as after the start.
		if (this.showPreRaceTimeCounter || this.raceEngineScript.isRaceStarted()) {
			this.drawInRaceGUI();
		}

		if (this.showPreRaceTimeCounter) {
			this.renderPreRaceTimeCounter();
		}

		this.drawOptionsRenders();
		

	}

	void OnGUI() {
		this.renderCommonControls();
	}

	private void renderPreRaceTimeCounter() {
		GUI.skin= this.preRaceCounterSkin;
		GUI.Label(new Rect(0.0f,0.0f,Screen.width,Screen.height), this.preRaceTimeCounterLabel);
	}


	protected virtual void handleRaceStarted() {
		// The car id is set before prepareRace, and the countdown coroutine starts the engine when
		// it reaches GO.
		this.raceEngineScript.setSelectedCarId(this.gameManager.getCurrentCarId());
		this.raceEngineScript.prepareRace();
		this.StartCoroutine(this.showStartCounter());
	}

	/// <summary>
	/// Escape opens options when the current overlay is hidden, closes options when they are
	/// visible and returns from controls to options. In any other case, such as no overlay yet or
	/// the info box visible, it leaves for the main menu. Menu only toggles the options.
	/// </summary>
	protected void checkBack() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (this.activeRenderer != null && this.activeRenderer.isHidden()) {
				this.onShowOptions();
			} else if (this.activeRenderer != null && this.activeRenderer == this.optionsRenderer && !this.activeRenderer.isHidden()) {
				this.onHideOptions();
			} else if (this.activeRenderer != null && this.activeRenderer == this.controlsRenderer && !this.activeRenderer.isHidden()) {
				this.onShowOptions();
			} else {
				this.onEndRace();
			}
		} else if(Input.GetKeyDown(KeyCode.Menu)){
			if (this.activeRenderer != null && this.activeRenderer.isHidden()) {
				this.onShowOptions();
			} else if (this.activeRenderer != null && this.activeRenderer == this.optionsRenderer && !this.activeRenderer.isHidden()) {
				this.onHideOptions();
			}
		}
	}

	protected void loadLevelWithLoading(int ll) {
		if (!this.loading) {
			// The loading flag blocks repeated loads from double presses, and the time scale is
			// reset so the next scene does not inherit a changed one.
			Time.timeScale= 1;
			this.loading= true;
			Application.LoadLevel(ll);
		}
	}

	public void handleReturnToMap() {
		// Respawning is ignored before the race starts.
		if (this.raceEngineScript.isRaceStarted()) {
			this.raceEngineScript.respawnCarInLastCheckpoint();
		}
	}

	protected void drawInRaceGUI() {
		GUI.skin= this.raceBoxSkin;
		GUI.Box(this.infoBoxRect, this.raceTimeString + "\n" + this.checkpointInfo + "\n" + this.lastSpeedString);
		

		GUI.skin= this.raceReturnToRoadSkin;
		if (GUI.Button(this.returnToMapRect, "Return to road")) {
			this.handleReturnToMap();
		}
		if (GUI.Button(this.endGameRect, "Options")) {
			this.onShowOptions();
		}

		// The on-screen wheel and pedals are drawn for every steering method except the joystick.
		if (this.gameManager.getSteeringMethod() != SteeringMethod.JOYSTICK) {
			this.renderSteeringWheelAndPedals();
		}
	}

	protected void drawOptionsRenders() {
		// The previous overlay is drawn first so the active one appears on top of it.
		if (this.prevRenderer != null && !this.prevRenderer.isHidden()) {
			this.prevRenderer.render();
		}
		if (this.activeRenderer != null && !this.activeRenderer.isHidden()) {
			this.activeRenderer.render();
		}
	}

	protected void onEndRace() {
		this.loadLevelWithLoading(this.gameManager.getMainMenuLevelId());
	}

	private void onInnerGUIShown() {
		this.raceEngineScript.pauseGame();
	}

	private void onInnerGUIHidden() {
		this.steeringWheel.updateSensitivity();
	}

	protected void onRaceStart() {
		this.raceStartInfo.hide();
		this.handleRaceStarted();
	}

	public void onRaceEnd() {
		this.loadLevelWithLoading(this.gameManager.getMapMenuLevelId());
	}

	public void returnToParking() {
		this.loadLevelWithLoading(this.gameManager.getMainMenuLevelId());
	}

	private void onLeaders() {
		this.gameManager.openLeaderboardWithId(this.raceEngineScript.leaderboardId);
	}	

	public void showMessage(string message, string buttonLabel, ActionClickHandler onConfirm) {
		IntroInfo cIntroInfo= new IntroInfo(this.gameManager.infoBoxMultiResSkin,
		                                   message,	buttonLabel, onConfirm);
		this.replaceActiveRenderer(cIntroInfo);
	}
	
	private void replaceActiveRenderer(GUIRendererObject renderer) {
		// Only one previous overlay is kept, and whatever prevRenderer held before is dropped.
		// Reopening a hidden options menu puts the options renderer in both slots.
		if (this.activeRenderer != null && !this.activeRenderer.isHidden()) {
			this.activeRenderer.hide();
		}

		this.prevRenderer= this.activeRenderer;

		this.activeRenderer= renderer;
		this.activeRenderer.show();
	}

	private void onShowControls() {
		this.replaceActiveRenderer(this.controlsRenderer);
	}

	private void onShowOptions() {
		this.replaceActiveRenderer(this.optionsRenderer);
	}

	/// <summary>
	/// Reached from the options BACK action and from Escape or Menu; the engine is unpaused here to
	/// match the pause done when options are shown.
	/// </summary>
	private void onHideOptions() {
		if (this.activeRenderer != null) {
			this.activeRenderer.hide();
		}
		this.raceEngineScript.unpauseGame();
	}

	private void addControlsActions() {
		this.controlsRenderer.addRendererAction("BACK", new ActionClickHandler(this.onReturnFromControls),true);
		this.controlsRenderer.addRendererAction("ARROWS", new ActionClickHandler(this.onArrowsControl),true);
		this.controlsRenderer.addRendererAction("STEERING WHEEL", new ActionClickHandler(this.onSteeringWheelControl),true);
		this.controlsRenderer.addRendererAction("G-SENSOR", new ActionClickHandler(this.onGSensorControl),true);
		// Called once after the actions are added and again after each steering change.
		this.controlsRenderer.updateEnableState();
	}

	private void addOptionsActions() {
		this.optionsRenderer.addRendererAction("BACK", new ActionClickHandler(this.onHideOptions),true);
		this.optionsRenderer.addRendererAction("CONTROLS", new ActionClickHandler(this.onShowControls),true);
		this.optionsRenderer.addRendererAction("END RACE", new ActionClickHandler(this.onEndRace),true);
	}
	// Control methods for race
	private void onGSensorControl() {
		// Each steering choice saves the current sensitivity before switching methods, then saves
		// the new method and refreshes the controls menu.
		this.gameManager.persistCurrentControlSensitivity();
		this.gameManager.setSteeringMethod(SteeringMethod.GSENSOR);
		this.gameManager.persistCurrentControl();

		this.controlsRenderer.updateEnableState();
	}
	
	private void onSteeringWheelControl() {
		this.gameManager.persistCurrentControlSensitivity();
		this.gameManager.setSteeringMethod(SteeringMethod.STEERING_WHEEL);
		this.gameManager.persistCurrentControl();

		this.controlsRenderer.updateEnableState();
	} 
	
	private void onArrowsControl() {
		this.gameManager.persistCurrentControlSensitivity();
		this.gameManager.setSteeringMethod(SteeringMethod.ARROWS);
		this.gameManager.persistCurrentControl();

		this.controlsRenderer.updateEnableState();
	}
	
	private void onReturnFromControls() {
		// Sensitivity is also saved on leaving the controls menu, and the options menu then
		// replaces it.
		this.gameManager.persistCurrentControlSensitivity();
		this.onReturnToOptions();
	}
	
	private void onReturnToOptions() {
		this.onShowOptions();
	} 
}
