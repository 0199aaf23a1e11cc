// Stand-in for the online-score service's SDK (a sign-in and leaderboard service that can't be had
// here): a local player is logged in once initialised, scores are kept in memory per leaderboard,
// and the dashboards are shown on standard output.
using System;
using System.Collections.Generic;

public abstract class OpenFeintFacade
{
	public abstract void Init(string name, string key, string secret, string id, int flags);
	public abstract bool isInitialized();
	public abstract bool isUserLoggedIn();
	public abstract void SubmitScore(string leaderboardId, int score);
	public abstract void OpenDashboard();
	public abstract void LaunchDashboardWithLeaderboardID(string leaderboardId);
}

public class OpenFeintFacadeAndroid : OpenFeintFacade
{
	/// <summary>Scores submitted in this run, per leaderboard id, in the order they came.</summary>
	public static readonly Dictionary<string, List<int>> Scores = new Dictionary<string, List<int>>();

	private bool initialized;

	public override void Init(string name, string key, string secret, string id, int flags)
	{
		initialized = true;
	}

	public override bool isInitialized()
	{
		return initialized;
	}

	public override bool isUserLoggedIn()
	{
		return initialized;
	}

	public override void SubmitScore(string leaderboardId, int score)
	{
		if (!Scores.ContainsKey(leaderboardId))
		{
			Scores[leaderboardId] = new List<int>();
		}
		Scores[leaderboardId].Add(score);
	}

	public override void OpenDashboard()
	{
		Console.WriteLine("[scores] dashboard: " + (Scores.Count == 0 ? "no scores yet" : string.Join(", ", Scores.Keys)));
	}

	public override void LaunchDashboardWithLeaderboardID(string leaderboardId)
	{
		List<int> scores;
		Console.WriteLine("[scores] leaderboard " + leaderboardId + ": "
			+ (Scores.TryGetValue(leaderboardId, out scores) ? string.Join(", ", scores) : "no scores yet"));
	}
}
