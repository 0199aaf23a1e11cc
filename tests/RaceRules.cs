/*
 * Each test boots the game through Play with a save written first, opens a race, plays it by
 * holding Host axes and stepping frames, then checks PlayerPrefs keys, the manager's money and
 * cars, the race engine and the draw list. Every new Play resets Host and, unless a prefs file is
 * passed, gets a new PlayerPrefs file, so a test can start a second game after its first without
 * carrying state over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race rules: prizes, getting back on the road, the in-race options, head-to-head losses, taxi and collecting.</summary>
public class RaceRules
{
	[Fact]
	public void PrizesByTimeFallThroughToBronzeOrNothing()
	{
		Play play = Play.Racing();
		// Lowering the times after the start leaves only bronze reachable, which the test expects
		// to store as prize 3 and pay 50.
		Play.Race.goldTime = 5; Play.Race.silverTime = 10;
		play.DriveToEnd();
		Assert.Equal(3, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		Assert.Equal(50, Play.Manager.getCurrentMoney());

		play = Play.Racing();
		// With all three limits at 7 seconds or less, the run must earn nothing: no prize text,
		// money, Prize object or stored prize.
		Play.Race.goldTime = 5; Play.Race.silverTime = 6; Play.Race.bronzeTime = 7;
		Host.SetAxis("Vertical", 1);
		// 900 frames is 30 seconds at the 30 frames per second that DriveToEnd also assumes.
		for (int i = 0; i < 900 && !Play.Race.isRaceFinished(); i++) Host.RunFrames(1);
		Assert.True(Play.Car.transform.position.z < Levels.FinishZ + 10);
		Assert.Equal("", Play.Race.getPrizeInfo());
		Assert.Equal(0, Play.Manager.getCurrentMoney());
		Assert.Null(GameObject.Find("Prize"));
		Assert.Equal(0, PlayerPrefs.GetInt("TRACK_PRIZE0"));
	}

	[Fact]
	public void ReturnToRoadAndTheDeathZonePutTheCarBackAtTheLastCheckpoint()
	{
		Play play = Play.Racing();
		play.DriveTo(150);
		play.Click("Return to road");
		// The car at z 150 must be put back at the checkpoint between z 95 and 101, standing
		// still.
		Assert.InRange(Play.Car.transform.position.z, 95, 101);
		Assert.Equal(0, Play.Mph, 2);
		Host.SetAxis("Vertical", 1);
		Host.SetAxis("Horizontal", 1);
		Vector3 last = Play.Car.transform.position;
		// Steering right at full throttle until one frame moves the car 5 units or more: that jump
		// is the death zone putting it back, and last is where it stood just before, past x 8.
		for (int i = 0; i < 180 && (Play.Car.transform.position - last).magnitude < 5; i++)
		{
			last = Play.Car.transform.position;
			Host.RunFrames(1);
		}
		Assert.True(last.x > 8);
		Assert.InRange(Play.Car.transform.position.z, 95, 101);
		Assert.Equal(0, Play.Car.transform.position.x, 1);
	}

	[Fact]
	public void InRaceOptionsPauseChangeControlsAndEndTheRace()
	{
		Play play = Play.Racing();
		Host.SetAxis("Vertical", 1);
		play.Click("Options");
		// Options opens with the throttle still held, so the zero time scale is what stops the
		// car.
		Assert.Equal(0, Time.timeScale);
		float time = Play.Race.getRaceTime();
		play.Click("CONTROLS");
		play.Click("G-SENSOR");
		// G-SENSOR is stored as control id 2 and its button is disabled once chosen.
		Assert.Equal(2, PlayerPrefs.GetInt("CURRENT_CONTROL_ID"));
		Assert.False(Play.Control("G-SENSOR").Enabled);
		play.Click("BACK");
		play.Wait(2);
		// Race time must not advance during the 2 seconds waited while paused.
		Assert.Equal(time, Play.Race.getRaceTime());
		play.Click("BACK");
		Assert.Equal(1, Time.timeScale);
		play.Wait(1);
		Assert.True(Play.Race.getRaceTime() > time);
		Host.KeyDown(KeyCode.Escape);
		play.Wait(1);
		play.Click("END RACE");
		Assert.NotNull(GameObject.Find("Menu"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void HeadToHeadLossTakesTheCarAndReturnsToTheMapOrWithNoCarLeftToTheParkingLot()
	{
		// Waiting 20 seconds without throttle loses the head-to-head, which takes car 1 and leaves
		// car 2 as current.
		Play play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1;2/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.OpenRace("HEAD TO HEAD").StartRace();
		play.Wait(20);
		Assert.True(Play.Shows("YOU LOST YOUR CAR!"));
		Assert.Equal("2/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Equal(2, Play.Manager.getCurrentCarId());
		play.Click("GO BACK");
		Assert.NotNull(GameObject.Find("MapCamera"));

		play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.OpenRace("HEAD TO HEAD").StartRace();
		play.Wait(20);
		// With the only car lost, no cars remain and the current id is -1, so GO from the menu
		// asks to buy one.
		Assert.Equal("", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Equal(-1, Play.Manager.getCurrentCarId());
		play.Click("GO BACK");
		Assert.NotNull(GameObject.Find("Menu"));
		play.Click("GO");
		Assert.True(Play.Shows("BUY A CAR FIRST!"));
	}

	[Fact]
	public void HeadToHeadWinStandsWhenTheOpponentFinishesWhileTheCupDrops()
	{
		Play play = new Play(2, save: () => { Save.Write(0, "1/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.OpenRace("HEAD TO HEAD").StartRace();
		GameObject opponent = GameObject.FindWithTag("Opponent");
		Assert.Equal(3, opponent.GetComponent<CarItem>().id);
		play.DriveToEnd();
		play.Wait(1);
		// The extra second lets the opponent cross the finish after the player; the win and the
		// new car 3 must still stand.
		Assert.True(opponent.GetComponent<AICar>().passedCheckpoint(Play.Race.finish));
		Assert.True(Play.Shows("You'll get a new car!"));
		Assert.False(Play.Shows("YOU LOST YOUR CAR!"));
		Assert.Equal("1/-1/-1/-1;3/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
	}

	[Fact]
	public void HeadToHeadWinOfAnOwnedModelPaysItsPrice()
	{
		Play play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1;2/-1/-1/-1;3/-1/-1/-1", "", 3); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.OpenRace("HEAD TO HEAD").StartRace();
		float price = GameObject.FindWithTag("Opponent").GetComponent<CarItem>().price;
		play.DriveToEnd();
		// Owning every model including the opponent's, the win pays its price as money and the car
		// count stays 3.
		Assert.Equal(price, Play.Manager.getCurrentMoney());
		Assert.Equal(3, Play.Manager.getPlayerCarsNumber());
		Assert.Contains("compensation of " + price, Play.Race.getPrizeInfo());
	}

	[Fact]
	public void AnOpponentsRaceRunsWhenNoCheckpointMapIsSet()
	{
		Play play = new Play(save: () => Save.Write(0, "1/-1/-1/-1", "", 1)).Start().OpenRace("OPPONENTS RACE");
		// The map is removed after the race opens but before the start, and the race must still
		// finish with no logged errors.
		Play.Race.GetComponent<OpponentsWithMapEngine>().checkpointMap = null;
		play.StartRace();
		play.DriveToEnd();
		Assert.True(Play.Race.isRaceFinished());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TaxiTimeOutCostsThePenaltyAndTheLastPersonEndsTheRace()
	{
		Play play = Play.Racing("TAXI");
		Transform place2 = GameObject.Find("Place2").transform;
		// Limiting Person1's delivery places to Place2 makes the 20 second job impossible in 21
		// seconds of waiting.
		GameObject.Find("Person1").GetComponent<TaxiDeliveredItem>().possibleDeliveringPlaces = new[] { place2.gameObject };
		play.DriveTo(60);
		play.Click("GO!");
		play.Wait(21);
		Assert.True(Play.Shows("YOU WILL PAY 40 DOLLARS FOR THAT!"));
		Assert.False(place2.Find("tablica1").renderer.enabled);
		// The 40 dollar penalty takes money from 0 to -40.
		Assert.Equal(-40, Play.Manager.getCurrentMoney());
		Assert.Null(GameObject.Find("Person1"));
		play.Click("TRY NEXT JOB");
		play.DriveTo(200);
		Assert.True(Play.Shows("within 20 seconds"));
		play.Click("NOT THIS TIME");
		Assert.Equal(1, Time.timeScale);
		play.Click("Return to road");
		play.DriveTo(200);
		play.Click("GO!");
		play.DriveTo(280);
		Assert.True(Play.Shows("There are no more people in this area"));
		Assert.False(place2.Find("redArrowPointer").renderer.enabled);
		// Delivering the last person brings money to 110 and ends the jobs.
		Assert.Equal(110, Play.Manager.getCurrentMoney());
		play.Click("END RACE");
		Assert.NotNull(GameObject.Find("MapCamera"));
	}

	[Fact]
	public void CollectingCountsEachItemOnceAndEndsTheRaceOnce()
	{
		Play play = Play.Racing("COLLECTING");
		RaldaraMision1Engine mission = Play.Race.GetComponent<RaldaraMision1Engine>();
		GameObject first = mission.collectablesArray.OrderBy(i => i.transform.position.z).First();
		// The lowest-z collectable is the first on the road; its sound plays on arrival but the
		// count rises only within the next 1.5 seconds.
		play.DriveTo(first.transform.position.z);
		Assert.Contains("collect", Host.Sounds);
		Assert.Equal(0, mission.numOfCollectedItems);
		play.Wait(1.5f);
		Assert.Equal(1, mission.numOfCollectedItems);
		Assert.False(first.transform.Find("Model").renderer.enabled);
		play.DriveToEnd();
		play.Wait(3);
		Assert.Equal(200, Play.Manager.getCurrentMoney());
	}
}
