/*
 * Plays the game from the news screen onward by clicking labelled controls, then checks what is
 * drawn, played, saved to PlayerPrefs and counted by the manager, and most tests end with no
 * logged errors. A fresh game holds 700 dollars, and buying car 1 for 500 leaves the 200 that the
 * race payouts build on: a silver pays 100, third place pays 50 and a taxi delivery pays 150. Save
 * callbacks write a save before the game reads it, and Restart starts again from what was
 * persisted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job the game offers, played through the example's levels.</summary>
public class JobTests
{
	[Fact]
	public void StartShowsTheNewsThenTheMainMenuAndEscapeQuitsOrReturns()
	{
		Play play = new Play();
		Assert.True(Play.Shows("New cars and new tracks are waiting!"));
		Assert.Contains("menu_music", Host.Sounds);
		play.Start();
		// Each main menu image must start inside the screen, with x from 0 to Levels.Width - 1.
		foreach (string image in new[] { "TITLE", "CARS", "TUNING", "SHOP", "GO", "OPTIONS", "ILIKE" })
			Assert.InRange(Play.Control(image).Rect.x, 0, Levels.Width - 1);
		play.Click("SHOP");
		// The first Escape leaves the shop for the main menu, and the second one, from there, asks
		// to quit.
		Host.KeyDown(KeyCode.Escape);
		play.Wait(1);
		Assert.False(Play.Shows("CARS TO BUY"));
		Assert.False(Host.QuitRequested);
		Host.KeyDown(KeyCode.Escape);
		play.Wait(0.1f);
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShopSellsWhatIsAffordableAndSavesIt()
	{
		Play play = new Play().Start();
		play.Click("SHOP");
		// With 700 dollars the second BUY is disabled, while the first buys car 1, leaves 200 and
		// makes it the current car.
		Assert.False(Host.DrawList.Where(e => e.Text == "BUY").ElementAt(1).Enabled);
		play.Click("?");
		Assert.True(Play.Shows("TOP SPEED: 50 mph"));
		Assert.Equal("Car1(Clone)", GameObject.Find("Menu").GetComponent<MenuScript>().tablicaObject.name);
		play.Click("BACK TO SHOP");
		play.Click("BUY");
		Assert.Equal(200, Play.Manager.getCurrentMoney());
		Assert.Equal(1, Play.Manager.getCurrentCarId());
		Assert.False(Play.Shows("CITY HATCH"));
		Assert.Equal("1/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Equal(200, PlayerPrefs.GetFloat("MONEY"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GarageSelectsAndSellsCars()
	{
		Play play = new Play(save: () => Save.Write(100, "1/-1/-1/-1;2/-1/-1/-1", "", 2)).Start();
		play.Click("CARS");
		Assert.True(Play.Shows("SELECTED CAR: SPORT COUPE"));
		play.Click("SELECT CAR");
		Assert.Equal(1, PlayerPrefs.GetInt("CURRENT_CAR_ID"));
		play.Click("SELL CAR");
		play.Click("NO");
		Assert.Equal(2, Play.Manager.getPlayerCarsNumber());
		play.Click("SELL CAR");
		// The offer is the first word of the dialog's second line; for car 1, priced 500, it must
		// lie within 75% ± 10%, which is 325 to 425.
		float offer = float.Parse(Host.DrawList.First(e => e.Text.StartsWith("THERE IS CUSTOMER")).Text.Split('\n')[1].Split(' ')[0]);
		Assert.InRange(offer, 325, 425);
		play.Click("YES");
		Assert.Equal(100 + offer, Play.Manager.getCurrentMoney());
		Assert.Equal("2/-1/-1/-1", PlayerPrefs.GetString("OWNED_CARS"));
		// Selling the current car makes the remaining car 2 current.
		Assert.Equal(2, Play.Manager.getCurrentCarId());

		play = new Play().Start();
		play.Click("CARS");
		Assert.True(Play.Shows("BUY A CAR FIRST!"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TuningMountsAndTakesOffPartsOfTheSelectedCar()
	{
		Play play = new Play(save: () => Save.Write(0, "1/-1/-1/-1", "10;11;12", 1)).Start();
		play.Click("TUNING");
		Assert.True(Play.Shows("TOP SPEED: 50 mph"));
		play.Click("CHANGE");
		play.Click("TURBO ENGINE(+15 mph)");
		Assert.True(Play.Shows("TOP SPEED: 65 mph"));
		// Three CHANGE buttons, for engine, wheels and weapon, share one text, so the second and
		// third are tapped by position.
		Host.Tap(Host.DrawList.Where(e => e.Text == "CHANGE").ElementAt(1).Rect.center);
		play.Click("GRIP WHEELS(+5 degrees)");
		Assert.True(Play.Shows("MAX WHEEL TURN: 20"));
		Host.Tap(Host.DrawList.Where(e => e.Text == "CHANGE").ElementAt(2).Rect.center);
		play.Click("ROOF GUN");
		Assert.True(Play.Shows("WEAPON: ROOF GUN"));
		Assert.Equal("1/10/11/12", PlayerPrefs.GetString("OWNED_CARS"));
		play.Click("CHANGE");
		// REGULAR takes the engine off: the top speed falls back to 50 and the engine slot in the
		// save returns to -1.
		play.Click("REGULAR");
		Assert.True(Play.Shows("TOP SPEED: 50 mph"));
		Assert.Equal("1/-1/11/12", PlayerPrefs.GetString("OWNED_CARS"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsStartANewGamePickControlsAndOpenPages()
	{
		Play play = new Play(save: () => { Save.Write(50, "1/10/-1/-1", "10", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.Click("OPTIONS");
		play.Click("CONTROLS");
		Assert.False(Play.Control("ARROWS").Enabled);
		play.Click("STEERING WHEEL");
		Assert.False(Play.Control("STEERING WHEEL").Enabled);
		Assert.True(Play.Control("ARROWS").Enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("CURRENT_CONTROL_ID"));
		DrawEntry slider = Host.DrawList.First(e => e.Kind == "Slider");
		// Tapping 90% along the slider stores 0.1 + 0.9 × 0.9 = 0.91 as the steering wheel's
		// sensitivity.
		Host.Tap(new Vector2(slider.Rect.x + 0.9f * slider.Rect.width, slider.Rect.center.y));
		play.Click("BACK");
		Assert.Equal(0.91f, PlayerPrefs.GetFloat("SENSITIVITY1"), 2);
		play.Click("NEW GAME");
		play.Click("YES");
		// NEW GAME resets to 700 dollars, no cars, no parts and cleared track prizes.
		Assert.Equal(700, Play.Manager.getCurrentMoney());
		Assert.Equal(0, Play.Manager.getPlayerCarsNumber());
		Assert.Equal("", PlayerPrefs.GetString("OWNED_PARTS"));
		Assert.Equal(0, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		play.Click("ILIKE");
		Assert.Contains("http://game-page.example/like", Host.OpenedUrls);
		play.Click("OPTIONS");
		play.Click("QUIT GAME");
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GoNeedsACarThenOpensTheMap()
	{
		Play play = new Play().Start();
		play.Click("GO");
		Assert.True(Play.Shows("BUY A CAR FIRST!"));
		play.Click("BACK");
		play.BuyCar();
		play.Click("GO");
		Assert.NotNull(GameObject.Find("MapCamera"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MapPansWithinItsBoundsAndOpensOrRefusesLocations()
	{
		Play play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 2); }).Start();
		play.Click("GO");
		Transform camera = GameObject.Find("MapCamera").transform;
		play.Hold("LEFT", 1);
		// Holding LEFT moves the camera to x = 36 after one second, and held much longer it stops
		// within 32 to 34.
		Assert.Equal(36, camera.position.x, 0);
		play.Hold("LEFT", 10);
		Assert.InRange(camera.position.x, 32, 34);
		play.Hold("RIGHT", 2);
		// TRACK_PRIZE0 = 2 shows a silver cup on TIME RACE, OPPONENTS RACE hides its cup because
		// it was never won, and HEAD TO HEAD refuses entry while naming the one gold cup it needs.
		Assert.Equal("silver", GameObject.Find("TIME RACE").transform.Find("prize_cup").renderer.material.name);
		Assert.False(GameObject.Find("OPPONENTS RACE").transform.Find("prize_cup").renderer.enabled);
		play.Click("HEAD TO HEAD");
		Assert.True(Play.Shows("1 GOLD CUPS"));
		play.Click("GO BACK");
		play.Click("TIME RACE");
		Assert.True(Play.Shows("START THIS RACE!"));
		play.Click("RETURN TO MAP");
		play.Click("RETURN TO PARKING LOT");
		Assert.NotNull(GameObject.Find("Menu"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TimeRaceCountsDownLightsCheckpointsAndPaysAMedalByTime()
	{
		Play play = new Play().Start().BuyCar().OpenRace("TIME RACE");
		Assert.True(Play.Shows("There is no record time yet"));
		Host.Sounds.Clear();
		play.StartRace();
		// Keeping only names shorter than six letters leaves just the countdown.
		Assert.Equal(new[] { "three", "two", "one", "go" }, Host.Sounds.Where(s => s.Length < 6).ToArray());
		RaldaraRaceEngine race = Play.Race;
		GameObject sign1 = race.checkpointsArray[0].transform.Find("TopSign").gameObject, sign2 = race.checkpointsArray[1].transform.Find("TopSign").gameObject;
		Assert.Equal("checkpoint_on", sign1.renderer.material.name);
		Assert.Equal("checkpoint_off", sign2.renderer.material.name);
		play.DriveTo(150);
		Assert.Equal("checkpoint_off", sign1.renderer.material.name);
		Assert.Equal("checkpoint_on", sign2.renderer.material.name);
		play.DriveToEnd();
		float best = PlayerPrefs.GetFloat("TRACK_BESTTIME0");
		// A best time of 16 to 20 s earns silver, stored as 2, and 100 dollars on top of the 200
		// left after buying the car.
		Assert.InRange(best, 16, 20);
		Assert.Equal(2, PlayerPrefs.GetInt("TRACK_PRIZE0"));
		Assert.Equal(300, Play.Manager.getCurrentMoney());
		Assert.Equal("silver", GameObject.Find("Prize").transform.Find("prize_cup").renderer.material.name);
		play.Wait(1);
		Assert.True(Play.Shows("Silver Prize! You get 100 S"));
		Assert.True(Play.Shows("Your best time: " + best.ToString("0.00")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DrivingFollowsTheKeysUpToTheTopSpeed()
	{
		Play play = new Play().Start().BuyCar().OpenRace("TIME RACE").StartRace();
		Host.SetAxis("Vertical", 1);
		play.Wait(5);
		Assert.True(Play.Shows("Speed: 50 mph"));
		// 2.23693633 converts metres per second to miles per hour, so 50 mph is about 22.35 m/s.
		Assert.Equal(50, Play.Car.rigidbody.velocity.magnitude * 2.23693633f, 1);
		Host.SetAxis("Horizontal", 1);
		play.Wait(0.5f);
		Assert.InRange(Play.Car.transform.eulerAngles.y, 10, 90);
		Host.SetAxis("Horizontal", 0);
		Host.SetAxis("Vertical", 0);
		play.Wait(10);
		// With no keys held the car coasts from 50 mph to rest within ten seconds.
		Assert.Equal(0, Play.Car.rigidbody.velocity.magnitude, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OpponentsRaceAgainstTheComputerAndPaysByPlace()
	{
		Play play = new Play().Start().BuyCar().OpenRace("OPPONENTS RACE").StartRace();
		GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
		Assert.Equal(2, opponents.Length);
		Assert.All(opponents, o => Assert.NotEqual(1, o.GetComponent<CarItem>().id));
		Assert.True(Play.Shows("Position 1/3"));
		play.Wait(6);
		// The player has not moved, so after six seconds both opponents are past z = 40 and the
		// player is third of three.
		Assert.All(opponents, o => Assert.True(o.transform.position.z > 40));
		Assert.True(Play.Shows("Position 3/3"));
		play.DriveToEnd();
		play.Wait(1);
		Assert.StartsWith("You are third!", Play.Race.getPrizeInfo());
		// Third place pays 50 and stores bronze, 3, for track 1.
		Assert.Equal(250, Play.Manager.getCurrentMoney());
		Assert.Equal(3, PlayerPrefs.GetInt("TRACK_PRIZE1"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HeadToHeadWinGivesTheOpponentsCar()
	{
		Play play = new Play(save: () => { Save.Write(0, "1/-1/-1/-1", "", 1); PlayerPrefs.SetInt("TRACK_PRIZE0", 1); }).Start();
		play.OpenRace("HEAD TO HEAD").StartRace();
		// The car won is the opponent's destPrefabId, which becomes both the current car and the
		// second owned one.
		int won = GameObject.FindWithTag("Opponent").GetComponent<CarItem>().destPrefabId;
		play.DriveToEnd();
		play.Wait(1);
		Assert.True(Play.Shows("You'll get a new car!"));
		Assert.Equal(2, Play.Manager.getPlayerCarsNumber());
		Assert.Equal(won, Play.Manager.getCurrentCarId());
		play.Click("GO BACK");
		Assert.NotNull(GameObject.Find("MapCamera"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CollectingLiftsItemsAwayAndEndsAtTheCount()
	{
		Play play = new Play().Start().BuyCar().OpenRace("COLLECTING").StartRace();
		RaldaraMision1Engine mission = Play.Race.GetComponent<RaldaraMision1Engine>();
		Assert.Equal(6, GameObject.Find("Items").transform.Cast<Transform>().Count());
		play.DriveToEnd();
		// Four to six of the six items are collected by the end, and track 3 gets gold.
		Assert.InRange(mission.numOfCollectedItems, 4, 6);
		Assert.Equal(1, PlayerPrefs.GetInt("TRACK_PRIZE3"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TaxiOffersAJobAndPaysForTheDelivery()
	{
		Play play = new Play().Start().BuyCar().OpenRace("TAXI").StartRace();
		play.DriveTo(60);
		Assert.True(Play.Shows("She will pay you 150 dollars"));
		// The job offer pauses the game with timeScale 0 until GO! is clicked.
		Assert.Equal(0, Time.timeScale);
		play.Click("GO!");
		Assert.True(Play.Shows("Left: 19"));
		play.DriveTo(140);
		Assert.True(Play.Shows("GREAT JOB, YOU HAVE EARNED 150 DOLLARS!"));
		// The delivery pays 150 on top of 200, giving 350, and the next job is offered further on,
		// at 200.
		Assert.Equal(350, Play.Manager.getCurrentMoney());
		play.Click("DO NEXT JOB");
		play.DriveTo(200);
		Assert.True(Play.Shows("He will pay you 150 dollars"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OnlineScoresConnectPostInHundredthsAndShowBoards()
	{
		OpenFeintFacadeAndroid.Scores.Clear();
		StringWriter shown = new StringWriter();
		TextWriter before = Console.Out;
		// Console.Out is captured to read the leaderboard and dashboard lines, and it is restored
		// in finally so a failing step cannot leave it redirected for other tests.
		Console.SetOut(shown);
		try
		{
			Play play = new Play().Start().BuyCar().OpenRace("TIME RACE").StartRace();
			play.DriveToEnd();
			play.Wait(1);
			// The score is the best time in hundredths, cut toward zero: 17.346 s posts 1734, the
			// only score on board 100.
			Assert.Equal((int)(PlayerPrefs.GetFloat("TRACK_BESTTIME0") * 100f), OpenFeintFacadeAndroid.Scores["100"].Single());
			play.Click("CHECK ONLINE LEADERBOARD");
			play.Click("END RACE");
			play.Click("RETURN TO PARKING LOT");
			play.Click("OPTIONS");
			play.Click("PROFILE");
		}
		finally { Console.SetOut(before); }
		Assert.Contains("leaderboard 100: " + OpenFeintFacadeAndroid.Scores["100"][0], shown.ToString());
		Assert.Contains("dashboard: 100", shown.ToString());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SavedStateSurvivesARestart()
	{
		Play play = new Play(save: () => Save.Write(900, "", "", -1)).Start();
		play.Click("SHOP");
		play.Click("PARTS");
		Host.Tap(Host.DrawList.Where(e => e.Text == "BUY").ElementAt(1).Rect.center);
		play.Click("CARS");
		play.Click("BUY");
		play.Click("RETURN TO GAME");
		play.Click("TUNING");
		play.Click("CHANGE");
		play.Click("GRIP WHEELS(+5 degrees)");
		play.Click("RETURN");
		play.Click("OPTIONS");
		play.Click("CONTROLS");
		play.Click("G-SENSOR");
		play.Click("BACK");
		// Best time and gold prize are written straight to PlayerPrefs just before the restart,
		// which must read them back.
		PlayerPrefs.SetFloat("TRACK_BESTTIME0", 14.5f);
		PlayerPrefs.SetInt("TRACK_PRIZE0", 1);

		play = play.Restart();
		GameManagerScript manager = Play.Manager;
		// 900 less 500 for car 1 and 200 for the grip wheels leaves 200; the wheels raise the turn
		// to 20, and the G-sensor sensitivity, never set, stays at 0.5.
		Assert.Equal(200, manager.getCurrentMoney());
		Assert.Equal(1, manager.getCurrentCarId());
		Assert.Equal("GRIP WHEELS", manager.getCurrentPlayerCar().GetComponent<RaldaraCar>().getWheelItem().itemName);
		Assert.Equal(20, manager.getCurrentPlayerCar().GetComponent<RaldaraCar>().maximumTurn);
		Assert.Equal(SteeringMethod.GSENSOR, manager.getSteeringMethod());
		Assert.Equal(0.5f, manager.getSensitivity(SteeringMethod.GSENSOR));
		Assert.Equal(14.5f, manager.loadBestTimeForTrack(0));
		Assert.Equal(new[] { 1, 0, 0 }, manager.calculateCurrentPrizes());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WaypointGizmosDrawEachAlternativeAsASphereOfItsRadius()
	{
		new Play();
		// Loads level 3 directly and draws one frame of gizmos: 14 spheres, seven of them with
		// radius 1.5.
		Host.LoadLevel(3);
		Host.RunFrames(1);
		Assert.Equal(14, Host.Spheres.Count);
		Assert.Equal(7, Host.Spheres.Count(s => s.radius == 1.5f));
		Assert.Contains(Host.Spheres, s => s.center == new Vector3(2, 0, 350));
	}
}
