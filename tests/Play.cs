using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example joins it: the example's levels through the engine stand-in's host,
/// PlayerPrefs in a file of this test's own, input given as a player would.
/// </summary>
public class Play
{
	public readonly string PrefsFile;
	readonly Session session = new Session(TextWriter.Null);

	/// <param name="save">Writes a saved game first (see Save.Write).</param>
	public Play(int seed = 1, string prefsFile = null, Action save = null)
	{
		PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "racing-tests-" + Guid.NewGuid().ToString("N"), "prefs.txt");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
		Host.Reset();
		save?.Invoke();
		Levels.Boot(seed);
		Host.RunSeconds(1);
	}

	/// <summary>A new start of the game on the same save.</summary>
	public Play Restart() => new Play(2, PrefsFile);

	public static GameManagerScript Manager => GameObject.Find("GameManager").GetComponent<GameManagerScript>();
	public static GameObject Car => GameObject.FindWithTag("Player");
	public static RaldaraRaceEngine Race => GameObject.Find("__RaceEngine").GetComponent<RaldaraRaceEngine>();

	/// <summary>Taps a control, giving a sliding panel up to a second to come on screen.</summary>
	public void Click(string text)
	{
		for (int i = 0; i < 3 && Session.Find(text) == null; i++) Host.RunSeconds(0.5f);
		Assert.True(session.Click(text), "nothing called " + text + " on the screen");
	}
	public void Wait(float seconds) => Host.RunSeconds(seconds);
	public void Hold(string text, float seconds) => session.Hold(Session.Find(text).Value, seconds);

	public static bool Shows(string text) => Host.DrawList.Any(e => e.Text.Contains(text));
	public static DrawEntry Control(string text) => Host.DrawList.First(e => e.Text == text);

	/// <summary>A saved game with these cars and parts, at the start of a race on the location.</summary>
	public static Play Racing(string location = "TIME RACE", string cars = "1/-1/-1/-1", string parts = "", int control = 0, int seed = 1)
	{
		return new Play(seed, save: () => Save.Write(0, cars, parts, int.Parse(cars.Split('/')[0]), control)).Start().OpenRace(location).StartRace();
	}

	public static float Mph => Car.rigidbody.velocity.magnitude * 2.23693633f;
	/// <summary>The car's heading in degrees, -180..180, positive to the right.</summary>
	public static float Heading => Mathf.Atan2(Car.transform.forward.x, Car.transform.forward.z) * Mathf.Rad2Deg;

	/// <summary>Past the news box, onto the main menu.</summary>
	public Play Start()
	{
		Click("OK let's start the game!");
		return this;
	}

	/// <summary>From the main menu: buys the first affordable car in the shop and returns.</summary>
	public Play BuyCar()
	{
		Click("SHOP");
		Click("BUY");
		Click("RETURN TO GAME");
		return this;
	}

	/// <summary>From the main menu, through the map, to the start box of a location.</summary>
	public Play OpenRace(string location)
	{
		Click("GO");
		Click(location);
		Click("START THIS RACE!");
		return this;
	}

	/// <summary>START RACE! and the countdown, until GO.</summary>
	public Play StartRace()
	{
		Click("START RACE!");
		for (int i = 0; i < 200 && !Race.isRaceStarted(); i++) Host.RunFrames(1);
		return this;
	}

	/// <summary>Full throttle until the car will stop at z with the handbrake, then the handbrake until it stands.</summary>
	public void DriveTo(float z)
	{
		Host.SetAxis("Vertical", 1);
		for (int i = 0; i < 900; i++)
		{
			float v = Car.rigidbody.velocity.magnitude;
			if (Car.transform.position.z + v * v / 60f >= z) break;
			Host.RunFrames(1);
		}
		Host.SetAxis("Vertical", 0);
		Host.SetAxis("space", 1);
		for (int i = 0; i < 120 && Car.rigidbody.velocity.magnitude > 0.01f; i++) Host.RunFrames(1);
		Host.SetAxis("space", 0);
		Host.RunFrames(2);
	}

	/// <summary>Full throttle until the race is over or the time runs out.</summary>
	public void DriveToEnd(float seconds = 30)
	{
		Host.SetAxis("Vertical", 1);
		for (int i = 0; i < seconds * 30 && !Race.isRaceFinished(); i++) Host.RunFrames(1);
		Host.SetAxis("Vertical", 0);
	}
}

public static class Save
{
	/// <summary>A saved game in the game's own keys, written before the game starts.</summary>
	public static void Write(float money, string cars, string parts, int currentCar, int control = 0)
	{
		PlayerPrefs.SetFloat("MONEY", money);
		PlayerPrefs.SetString("OWNED_CARS", cars);
		PlayerPrefs.SetString("OWNED_PARTS", parts);
		PlayerPrefs.SetInt("CURRENT_CAR_ID", currentCar);
		PlayerPrefs.SetInt("CURRENT_CONTROL_ID", control);
		PlayerPrefs.SetInt("SAVED_STATE", 5);
	}
}
