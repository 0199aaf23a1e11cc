/*
 * Drives a timed race through checkpoints and is the base for the opponent and mission engines.
 * Start finds the GameManager, prepares checkpoints for mission 0, hides the joysticks unless
 * joystick steering is chosen, and loads the best time. A race moves through prepareRace (or
 * prepareMision1/2), startRace and endRace, with state going beforeStart, started, finished. Race
 * time accumulates only while started and before a prize appears. endRace compares the time to
 * thresholds, pays, and raises a prize cup in front of the camera, setting finished two seconds
 * later; without a prize it sets finished at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class RaldaraRaceEngine : MonoBehaviour {

	public Joystick moveJoystick;
	public Joystick shootJoystick;
	public GameObject joysticksGameObject;
	public SteeringWheel steeringWheel;
	/// <summary>
	/// 1-based index of the active checkpoint, 0 before preparation; values above
	/// checkpointsArray.Length mean the finish is active.
	/// </summary>
	public int currentCheckpoint;
	public int trackId;
	public int leaderboardId;
	/// <summary>
	/// Start prepares checkpoints only for 0; 1 does nothing there.
	/// </summary>
	public int misionID;
	public GameObject[] checkpointsArray;
	public GameObject finish;
	public GameObject playersCarSpawnPoint;

	/// <summary>
	/// Times are seconds compared with currentRaceTime; each prize is the money paid for meeting
	/// its time.
	/// </summary>
	public int goldTime = 80, goldPrize = 200;
	public int silverTime = 90, silverPrize = 100;
	public int bronzeTime = 100, bronzePrize = 50;
	protected string prizeInfo = string.Empty;

	private int selectedCarId = 0;

	private GameObject prizeObject = null;
	/// <summary>
	/// Point in front of the camera that the prize eases toward.
	/// </summary>
	private Vector3 prizeDestPos = Vector3.zero;
	/// <summary>
	/// True from initPrize until destroyPrize or setBeforeStart; while set, the race timer stops
	/// and opponent finishes are not counted.
	/// </summary>
	protected bool showPrize = false;
	/// <summary>
	/// Fraction of the remaining height the prize covers each frame.
	/// </summary>
	private float prizeFactor = 0.25f;
	/// <summary>
	/// Used both as the distance ahead of the camera and as the starting height above that point.
	/// </summary>
	private float prizeDistance = 	1.0f;


	protected enum RaceStateEnum
	{
		beforeStart = 1,
		started = 2,
		paused = 3,
		finished = 4
	};
	
	protected GameManagerScript gameManager;
	protected GameObject playerCar;
	protected float currentRaceTime;
	/// <summary>
	/// 0 means no record for this track.
	/// </summary>
	protected float bestPlayerTime; 	
	/// <summary>
	/// Respawn pose, reset to the spawn point when the player is placed and updated through
	/// setCarPosAndRotInCheckPoint.
	/// </summary>
	protected Vector3 lastCheckpointPosition;
	protected Quaternion lastCheckpointRotation; 
	protected RaceStateEnum currentRaceState = RaceStateEnum.beforeStart;

	// Use this for initialization
	void Start () {
	 	// Needs a scene object named GameManager.
	 	gameManager = GameObject.Find("GameManager").GetComponent<GameManagerScript> ();
		
		switch(misionID)
		{
		case 0:
			prepareRaceCheckpoints();
			break;
		
		case 1:
			break;
		}
		
		// Joysticks are hidden only when both are assigned and the chosen steering is not
		// JOYSTICK.
		if(moveJoystick != null && shootJoystick != null && (gameManager.getSteeringMethod() != SteeringMethod.JOYSTICK))
		{	
			moveJoystick.Disable();		
			shootJoystick.Disable();
			joysticksGameObject.active = false;
		}
		
		loadBestTime();
	}
	
	public virtual void onOpponentFinished(GameObject opponent, GameObject checkpoint){
		
	}
	
	public void loadBestTime(){
		// Can be called before Start, so the GameManager is looked up lazily.
		if (gameManager == null) {
				gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript> ();
		}
		bestPlayerTime = gameManager.loadBestTimeForTrack (trackId);
 		Debug.Log("Loaded best time: " + bestPlayerTime);
	}

	public float getPlayerSpeed(){
		if(playerCar != null)
		{
			return playerCar.rigidbody.velocity.magnitude;
		}
		else
		{
			return 0;
		}
	}
	
	protected void handleShowingPrize(){
		if (showPrize && prizeObject != null) {
			// Only y moves, closing 25% of the gap each frame: 1.0 above becomes 0.75, then
			// 0.5625, and so on.
			float desiredY = Mathf.Lerp (prizeObject.transform.position.y, prizeDestPos.y, prizeFactor);	
			prizeObject.transform.position = new Vector3 (prizeObject.transform.position.x, desiredY, prizeObject.transform.position.z);
		}
	}
	
	void Update(){
		handleShowingPrize();
	}
	
	void FixedUpdate () {
		if(isRaceStarted() && ! showPrize)
		{
			// FixedUpdate runs per physics step, so time stops both when paused (time scale 0) and
			// once a prize appears.
			currentRaceTime += Time.deltaTime;
		}
	}
	
	
	
	protected virtual void putPlayerOnSpawnPoint(){
		// Removes any earlier player car so a re-prepared race has a single player.
		GameObject oldPlayerPrefab = GameObject.FindWithTag("Player");
		if(oldPlayerPrefab != null)
		{
			Destroy(oldPlayerPrefab);
		}
		
		GameObject carPrefab = gameManager.getCurrentPlayerCar();
		playerCar = Instantiate (carPrefab, playersCarSpawnPoint.transform.position, playersCarSpawnPoint.transform.rotation) as GameObject;
		RaldaraCar raldaraCar = playerCar.GetComponent<RaldaraCar>();
		// Parts are copied from the prefab onto the new instance.
		raldaraCar.copyPartsFromCar(carPrefab.GetComponent<RaldaraCar>());
		playersCarSpawnPoint.active = false;
		
		GameObject cameraObject = GameObject.Find("Camera");
		if(cameraObject != null)
		{
			// A camera named Camera is pointed at the new car through SmoothFollow.
			cameraObject.GetComponent<SmoothFollow>().target = playerCar.transform;
		}
		
		lastCheckpointPosition = playersCarSpawnPoint.transform.position;
		lastCheckpointRotation = playersCarSpawnPoint.transform.rotation; 
	}
	
	protected virtual void prepareRaceCheckpoints(){		
		// Deactivates every checkpoint except index 0 and the finish; activateNextCheckpoint then
		// moves to 1 and activates index 0.
		currentCheckpoint = 0;

		for(int i = (checkpointsArray.Length - 1); i > 0; i--)
		{
			RaldaraCheckpoint checkpoint = checkpointsArray[i].GetComponentInChildren<RaldaraCheckpoint>();
			checkpoint.deactivateCheckpoint();
		}
		
		RaldaraFinish raldaraFinish = finish.GetComponentInChildren<RaldaraFinish>();
		raldaraFinish.deactivateFinish();

		activateNextCheckpoint();		
	}

	private void playAudioClip(AudioClip clipToPlay){
		if(clipToPlay != null)
		{
			// A single AudioSource is shared, so a new clip cuts off the previous one; a null clip
			// leaves the current sound playing.
			audio.clip = clipToPlay;
			audio.Play();
		}
	}

	private void playCheckpointAudio(){
		playAudioClip(gameManager.checkpointSFX);
		
	}

	public void play3Audio(){
		playAudioClip(gameManager.start3SFX);
		
	}

	public void play2Audio(){
		playAudioClip(gameManager.start2SFX);	
	}
	
	public void play1Audio(){
		playAudioClip(gameManager.start1SFX);	
	}

	public void playGoAudio(){
		playAudioClip(gameManager.startGoSFX);
		
	}
	
	public void playEndRaceApplause(){
		playAudioClip(gameManager.raceEndApplauseSFX);
		
	}
	
	public void playCollectableSound(){
		
		playAudioClip(gameManager.collectableCollectSFX);
		
	}
	
	public void pauseGame(){
		// Time scale 0 also stops FixedUpdate, which halts the race timer.
		Time.timeScale = 0.0f;
	}
	
	public void unpauseGame(){
		Time.timeScale = 1.0f;
	}
	
	public virtual void activateNextCheckpoint(){		
		
		// With 3 checkpoints, successive calls activate checkpoints 1, 2 and 3, and the fourth
		// activates the finish; the sound plays from the second call on, so the activation during
		// preparation is silent.
		currentCheckpoint ++;
		if( currentCheckpoint <= checkpointsArray.Length )
		{			
			RaldaraCheckpoint checkpoint = checkpointsArray[currentCheckpoint-1].GetComponentInChildren<RaldaraCheckpoint>();
			checkpoint.activateCheckpoint();
			
		}
		else
		{
			RaldaraFinish raldaraFinish = finish.GetComponentInChildren<RaldaraFinish>();
			raldaraFinish.activateFinish();
		}
		
		if(currentCheckpoint > 1)
		{
			playCheckpointAudio();
		}
	}
		
	public float getRaceTime(){
		return currentRaceTime;
	}
	
	public float getBestPlayerTime(){
		return bestPlayerTime;
	}
	
	public bool isRaceStarted(){
		if(currentRaceState == RaceStateEnum.started)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public bool isRaceFinished(){
		return currentRaceState == RaceStateEnum.finished;
	}
	
	public void setBeforeStart(){
		currentRaceState = RaceStateEnum.beforeStart;
		// Clears the flag without destroying the prize object.
		showPrize = false;
	}
	
	protected void destroyPrize(){
		showPrize = false;
		if (prizeObject != null) {			
			Destroy(prizeObject);
			prizeObject = null;
		}
	}
	
	public virtual void prepareRace(){
		destroyPrize();

		prepareRaceCheckpoints();
		putPlayerOnSpawnPoint();
		
		currentRaceTime = 0;
		// Unpausing undoes any pause left from a previous race.
		unpauseGame();
		
		// The car stays unable to drive until startRace.
		playerCar.GetComponent<RaldaraCar>().isCarReady = false;
	}
	
	public virtual  void startRace(){
		currentRaceTime = 0;
		
		// Finds the player by tag, then marks it and every opponent ready and clears their passed
		// checkpoints before the state becomes started.
		playerCar = GameObject.FindWithTag("Player");
		if(playerCar != null)
		{
			playerCar.GetComponent<RaldaraCar>().isCarReady = true;
			playerCar.GetComponent<RaldaraCar>().clearPassedCheckpoints();
		}
		GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
		if(opponents != null)
		{
			foreach(GameObject opponent in opponents)
			{
				opponent.GetComponent<AICar>().isCarReady = true;
				opponent.GetComponent<AICar>().clearPassedCheckpoints();
			}
		}
		
		currentRaceState = RaceStateEnum.started;
	}
	
	public int getTrackId(){
		return trackId;
	}
	
	public virtual void endRace(){
		
		playEndRaceApplause();		
		
		// A new record is stored when it is faster or when none exists (0); the leaderboard gets
		// the best time after every race.
		if((bestPlayerTime > currentRaceTime) || (bestPlayerTime == 0))
		{
			bestPlayerTime = currentRaceTime;
			gameManager.storeLocalRecord(trackId, bestPlayerTime);
		}
		
		gameManager.postTrackResult(leaderboardId, bestPlayerTime);
		
		checkRacePrizes();
	}
	
	protected virtual void checkRacePrizes(){
		
		int prizeValue = 0;
	 	prizeInfo = string.Empty;

		Debug.Log("Check race prizes called");
		
		// Thresholds are tested in order, e.g. 85 s with defaults fails 80 and passes 90, earning
		// silver 100; anything over bronzeTime earns nothing and ends the race immediately.
		if(currentRaceTime <= goldTime)
		{
			prizeValue = goldPrize;
			prizeInfo = "Gold Prize! You get " + goldPrize + " S";
			gameManager.storeRacePrize(trackId, 1);
			initPrize(0);
		}
		else if(currentRaceTime <= silverTime)
		{
			prizeValue = silverPrize;
			prizeInfo = "Silver Prize! You get " + silverPrize + " S";
			gameManager.storeRacePrize(trackId, 2);
			initPrize(1);
		}
		else if(currentRaceTime <= bronzeTime)
		{
			prizeValue = bronzePrize;
			prizeInfo = "Bronze Prize! You get " + bronzePrize + " S";
			gameManager.storeRacePrize(trackId, 3);
			initPrize(2);
		}
		
		gameManager.increaseMoney(prizeValue);
		gameManager.persistState();
		
		if(prizeValue == 0)
		{
			setRaceEnded();
		}
		
	}
	
	protected void setRaceEnded(){
		currentRaceState = RaceStateEnum.finished;
	}
	
	protected void initPrize(int prizeIndex){
		GameObject prizePrefab = gameManager.prizePrefab;
		// Needs a Camera object and a prize_cup child in the prize prefab.
		GameObject cameraObject = GameObject.Find("Camera");
		
		Vector3 cameraForward = cameraObject.transform.TransformDirection(Vector3.forward);
		Vector3 directionVector = cameraForward * prizeDistance;
		// The target is prizeDistance ahead of the camera, and the cup starts the same distance
		// above it so Update drops it into view.
		prizeDestPos = cameraObject.transform.position + directionVector;
		
		//first instantiate above camera view
		Vector3 startPos = prizeDestPos + Vector3.up * prizeDistance;
		
		GameObject newPrizeInstance = (GameObject)Instantiate(prizePrefab, startPos, Quaternion.identity);
				
		GameObject prizeCupObject = newPrizeInstance.transform.Find("prize_cup").gameObject;		
		
		RaldaraMapPrizeCup cup = prizeCupObject.GetComponent<RaldaraMapPrizeCup>();
		switch(prizeIndex)
		{
			case 0: cup.showGoldPrize(); break;
			case 1: cup.showSilverPrize(); break;
			case 2: cup.showBronzePrize(); break;
		}
				
		newPrizeInstance.name = "Prize";
		// Parented to the camera so it stays in view; after LookAt the x rotation is zeroed to
		// keep the cup upright.
		newPrizeInstance.transform.parent = cameraObject.transform;
		newPrizeInstance.transform.LookAt(cameraObject.transform.position);
		newPrizeInstance.transform.rotation = Quaternion.Euler(0f, newPrizeInstance.transform.rotation.eulerAngles.y, newPrizeInstance.transform.rotation.eulerAngles.z); 
	
		prizeObject = newPrizeInstance;
		
		showPrize = true;
		
		// The end is delayed two seconds in scaled time, so a pause delays it too.
		StartCoroutine(scheduleRaceEnded());
	}
	
	protected IEnumerator scheduleRaceEnded(){
		yield return new WaitForSeconds(2.0f);
		
		setRaceEnded();
	}
	
	public void setSelectedCarId(int newId){
		selectedCarId = newId;
	}
	
	public void setCarPosAndRotInCheckPoint(Vector3 carPosition, Quaternion carRotation){
		lastCheckpointPosition = carPosition;
		lastCheckpointRotation = carRotation; 
	}
	
	public void respawnCarInLastCheckpoint(){
		playerCar= GameObject.FindWithTag("Player");
		if(playerCar != null)
		{
			playerCar.transform.position = lastCheckpointPosition;
			playerCar.transform.rotation = lastCheckpointRotation;
			// The car is placed at the last recorded pose and FlipCar is called.
			playerCar.GetComponent<RaldaraCar>().FlipCar();
		}
	}
	
	public string getPrizeInfo(){
		return prizeInfo;
	}
	
	public void prepareMision1(){
		// Like prepareRace but without preparing checkpoints; prepareMision2 has the same steps.
		destroyPrize();

		putPlayerOnSpawnPoint();
		
		currentRaceTime = 0;
		unpauseGame();
		
		playerCar.GetComponent<RaldaraCar>().isCarReady = false;
	}
	
	public void prepareMision2(){
		destroyPrize();
		putPlayerOnSpawnPoint();
		
		currentRaceTime = 0;
		unpauseGame();
		
		playerCar.GetComponent<RaldaraCar>().isCarReady = false;
	}
}
