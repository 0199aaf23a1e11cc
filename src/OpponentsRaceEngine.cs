/*
 * Runs races against AI opponents on top of the base race engine. prepareRace spawns the player
 * and then picks distinct random opponent cars, one per spawn point. Each frame, Update animates
 * any prize and recomputes the player's live position. onOpponentFinished counts opponents who
 * finish before the player's race ends in playerPosition, which endRace turns into a place prize.
 * In head-to-head mode, the first opponent to finish costs the player their car, and a player win
 * hands over the opponent's car instead. currentPosition, shown in the GUI, and playerPosition,
 * used for prizes, are separate counters.
 */
using UnityEngine;
using System.Collections;

public enum RaceMode
{
	HEAD_TO_HEAD = 0,
	NORMAL = 1	
};

public class OpponentsRaceEngine : RaldaraRaceEngine {

	public GameObject[] opponentsCarSpawnPoints;
	public GameObject[] allowedOpponentsCars;
	
	/// <summary>
	/// Starts at 1 and rises by one per opponent counted in onOpponentFinished; endRace reads it to
	/// pick the prize.
	/// </summary>
	private int playerPosition = 1;
	/// <summary>
	/// Live estimate rebuilt from 1 on every frame while the race is started.
	/// </summary>
	protected int currentPosition = 1;
	
	protected AICar[] opponentsCars;
		
	/// <summary>
	/// Holds candidate prefabs during createOpponents and the spawned instances afterwards.
	/// </summary>
	protected ArrayList opponentsFilterd;
	
	public RaceMode raceMode;
		
	public int getCurrentPosition(){
		return currentPosition;
	}
	
	public int getRacersNumber(){
		// Opponents plus the player; opponentsCars is only set by createOpponents, so call this
		// after prepareRace.
		return opponentsCars.Length + 1;
	}
	
	void Update(){
		handleShowingPrize();
		updateCurrentPosition();
	}
	
	protected void updateCurrentPosition()
	{
		if(currentRaceState == RaceStateEnum.started)
		{
			currentPosition = 1;
			
			GameObject wichCheckpoint = null;
			// currentCheckpoint is 1-based; once it passes the array length the finish is the
			// target, e.g. with 3 checkpoints a value of 4 targets the finish.
			if(currentCheckpoint <= checkpointsArray.Length)
			{
				wichCheckpoint = checkpointsArray[currentCheckpoint-1];
			}
			else
			{
				wichCheckpoint = finish;
			}
			
			float playerDistToCP = Vector3.Distance(playerCar.transform.position, wichCheckpoint.transform.position);
			float opponentDistToCP = 0;
			
			// An opponent who already passed the target is ahead; otherwise it is ahead only if it
			// is closer to the target while on the same leg, and ties leave the player in front.
			foreach(AICar opponent in opponentsCars)
			{
				if(opponent.passedCheckpoint(wichCheckpoint))
				{
					currentPosition++;
				}
				else
				{
					//we only calculate distance for opponents that came before us to the last checkpoint
					if(currentCheckpoint <= 1 || 
					   currentCheckpoint >= checkpointsArray.Length + 2 || 
					   opponent.passedCheckpoint(checkpointsArray[currentCheckpoint-2]))
					{
						// The first two tests avoid reading checkpointsArray at
						// currentCheckpoint-2 where that index would be negative or past the end;
						// in those cases every opponent not yet at the target is compared by
						// distance.
						opponentDistToCP = Vector3.Distance(opponent.gameObject.transform.position, wichCheckpoint.transform.position);
						if(playerDistToCP > opponentDistToCP)
						{
							currentPosition++;
						}
					}
				}
			}
		}
	}
	
	protected void createOpponents(){
		
		// Drops prefabs without a CarItem and any with the same id as the player's car, so the
		// player never faces their own model; playerCar must already be spawned.
		opponentsFilterd = new ArrayList();
		for( int i = 0; i < allowedOpponentsCars.Length; i ++)
		{
			CarItem currCar = allowedOpponentsCars[i].GetComponent<CarItem>();
			if(currCar != null && playerCar.GetComponent<CarItem>().id != currCar.id )
			{
				opponentsFilterd.Add(allowedOpponentsCars[i]);				
			}
		}
		
		ArrayList newOpponents = new ArrayList();
		
		// Each spawn point gets one opponent, so there must be at least as many filtered prefabs
		// as spawn points, because each pick is removed.
		opponentsCars = new AICar[opponentsCarSpawnPoints.Length];
		for(int i=0; i<opponentsCarSpawnPoints.Length; i++)
		{
			// Random.value can be exactly 1, making the product equal Count; Min clamps it to the
			// last index, e.g. 4 candidates and 1.0 gives 4, clamped to 3.
			int which = (int)Mathf.Min(Random.value * opponentsFilterd.Count, opponentsFilterd.Count - 1);
			GameObject opponentPrefab = (GameObject)opponentsFilterd[which];
			opponentsFilterd.RemoveAt(which);
			
			GameObject newOpponentInstance = (GameObject) Instantiate(opponentPrefab, opponentsCarSpawnPoints[i].transform.position, opponentsCarSpawnPoints[i].transform.rotation);
			opponentsCarSpawnPoints[i].active = false;
			
			newOpponents.Add(newOpponentInstance);
			
			opponentsCars[i] = newOpponentInstance.GetComponent<AICar>();
			
		}
		
		// From here opponentsFilterd lists spawned instances, not prefabs.
		opponentsFilterd = newOpponents;
	}
	
	/// <summary>
	/// Same order as the base prepareRace, with createOpponents placed after putPlayerOnSpawnPoint
	/// because it reads the player's CarItem; playerPosition is reset for the new race.
	/// </summary>
	public override void prepareRace(){
		destroyPrize();

		prepareRaceCheckpoints();
		putPlayerOnSpawnPoint();
		createOpponents();
		
		currentRaceTime = 0;
		playerPosition = 1;
		unpauseGame();
		
		playerCar.GetComponent<RaldaraCar>().isCarReady = false;
	}
	
	
	
	public override void onOpponentFinished(GameObject opponent, GameObject checkpoint){
		
		AICar opponentCar = opponent.GetComponent<AICar>();
		// Recording the checkpoint on the opponent lets updateCurrentPosition count it as ahead.
		opponentCar.addPassedCheckpoint(checkpoint);
			
		if(this.currentRaceState != RaceStateEnum.finished && ! showPrize)
		{
			playerPosition ++;
			// In head-to-head, an opponent arriving first ends the race at once with the player's
			// car removed.
			if(raceMode == RaceMode.HEAD_TO_HEAD)
			{
				removeCurrentCar();
			}
		}
	}
	
	private void removeCurrentCar()
	{
		RALDARARaceGUI raceGUI = gameObject.GetComponent<RALDARARaceGUI>();
		// The returned flag only chooses the GO BACK handler: onRaceEnd when true, returnToParking
		// when false; the message is the same either way.
		bool lostHisCar = gameManager.removePlayerCarById(gameManager.getCurrentCarId());
		gameManager.persistState();			
		ActionClickHandler actionHandler = new ActionClickHandler(raceGUI.onRaceEnd);
		if(! lostHisCar)
		{
			actionHandler = new ActionClickHandler(raceGUI.returnToParking);
			raceGUI.showMessage("SORRY, YOU WEREN'T FAST ENOUGH...\nYOU LOST YOUR CAR!", "GO BACK", actionHandler);
				
		}
		else
		{
			raceGUI.showMessage("SORRY, YOU WEREN'T FAST ENOUGH...\nYOU LOST YOUR CAR!", "GO BACK", actionHandler);
		}
		// Time scale 0 freezes the race behind the message.
		pauseGame();
	}	
	
	protected void disableOpponents(){
		GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
		if(opponents != null)
		{
			foreach(GameObject opponent in opponents)
			{
				opponent.GetComponent<AICar>().isCarReady = false;
			}
		}
	}
		
	/// <summary>
	/// Takes the first object tagged Opponent. If the player has no car with that id, it adds the
	/// car by destPrefabId and saves the state; otherwise it pays the car's price and saves the
	/// money. With no opponent found, it returns plain "Congratulations!".
	/// </summary>
	private string getWonCarString(){
		string info = "Congratulations!";
		
		GameObject catchedOpponent = GameObject.FindGameObjectWithTag("Opponent");
		if(catchedOpponent != null)
		{
			CarItem wonCar = catchedOpponent.GetComponent<CarItem>();
			GameObject bestPlayerCar = gameManager.getPlayerCarById(wonCar.id);
			if(bestPlayerCar == null) //new car!
			{
				gameManager.addCarById(wonCar.destPrefabId);
				info = "Congratulations, You won!\n You'll get a new car!";
				
				gameManager.persistState();
			}
			else
			{
				info = "Congratulations, You won!\n" +
						"It turned out you already\nhave the same car in your garage.\nYou will get compensation of " + wonCar.price + " dollars";
				
				gameManager.increaseMoney(wonCar.price);
				gameManager.persistMoney();
			}
		}
		
		return info;
	}
	
	public override void endRace(){
		
		// Only a head-to-head win needs handling here, because a loss was already handled in
		// removeCurrentCar when the opponent finished.
		if(raceMode == RaceMode.HEAD_TO_HEAD)
		{						
			if(playerPosition == 1) //player won!
			{
				// A bestPlayerTime of 0 means no record yet, so the first win is always stored and
				// posted.
				if((bestPlayerTime > currentRaceTime) || (bestPlayerTime == 0))
				{
					bestPlayerTime = currentRaceTime;
					gameManager.storeLocalRecord(trackId, bestPlayerTime);
					gameManager.postTrackResult(leaderboardId, bestPlayerTime);
				
				}
				
				prizeInfo = getWonCarString();
				
				gameManager.storeRacePrize(trackId, 1);
				initPrize(0);
				
				playEndRaceApplause();
			}
		}
		else
		{
			// Normal mode pays by finishing place instead of by time.
			checkRacePrizes();
			playEndRaceApplause();
		}
		
		disableOpponents();
	}
	
	/// <summary>
	/// Places 1 to 3 map to gold, silver and bronze. Example: three opponents finishing first gives
	/// playerPosition 4, so no prize, "Great race!", and the race ends immediately instead of after
	/// the two-second prize delay.
	/// </summary>
	protected override void checkRacePrizes(){
		int prizeValue = 0;
	 	prizeInfo = "Great race!";
	
		Debug.Log("Check race prizes called");
		
		if(playerPosition == 1)
		{
			prizeValue = goldPrize;
			prizeInfo = "You are first!\n\n" + "Gold Prize! You get " + goldPrize + " S";
			gameManager.storeRacePrize(trackId, 1);
			initPrize(0);
		}
		else if(playerPosition == 2)
		{
			prizeValue = silverPrize;
			prizeInfo = "You are second!\n\n" + "Silver Prize! You get " + silverPrize + " S";
			gameManager.storeRacePrize(trackId, 2);
			initPrize(1);
		}
		else if(playerPosition == 3)
		{
			prizeValue = bronzePrize;
			prizeInfo = "You are third!\n\n" + "Bronze Prize! You get " + bronzePrize + " S";
			gameManager.storeRacePrize(trackId, 3);
			initPrize(2);
		}
		
		// Runs for every place, adding 0 when no prize was won.
		gameManager.increaseMoney(prizeValue);
		gameManager.persistState();
		
		if(prizeValue == 0)
		{
			setRaceEnded();
		}
	}
}
