// The example's commands: they give the engine stand-in the input a player would and print what
// the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each command drives Host as a player's input would, then prints the screen with Print. Print
/// also empties Host's sound and URL lists.
/// </summary>
public class Session
{
	/// <summary>
	/// A tap or key press is followed by half a second of run time, so the screen has moved on
	/// before it is printed.
	/// </summary>
	const float ClickSeconds = 0.5f;
	readonly TextWriter output;

	public Session(TextWriter output) { this.output = output; }

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Runs one command line; false when the session ends.</summary>
	public bool Run(string line)
	{
		// Everything after '#' is dropped, so "wait 2 # pause" becomes the words "wait" and "2".
		int hash = line.IndexOf('#');
		string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// A blank or comment-only line keeps the session going without printing.
		if (words.Length == 0) return true;
		// Joining with single spaces means "click  New   game" looks for "New game".
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0].ToLowerInvariant())
		{
			case "quit": return false;
			case "click":
				if (!Click(rest)) output.WriteLine("nothing called \"" + rest + "\" on the screen");
				break;
			case "tap": Tap(new Vector2(Number(words[1]), Number(words[2]))); break;
			case "hold":
				// The last word is always the seconds. With exactly four words and a number
				// second, "hold 100 400 2" holds at (100, 400); otherwise "hold GAS 2" holds at
				// whatever Find("GAS") returns.
				float seconds = Number(words[words.Length - 1]);
				Vector2? at = words.Length == 4 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					? new Vector2(x, Number(words[2])) : Find(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
				if (at.HasValue) Hold(at.Value, seconds);
				else output.WriteLine("nothing to hold there");
				break;
			case "drag":
				Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), Number(words[5]));
				break;
			case "key": Host.KeyDown(Enum.Parse<KeyCode>(words[1], true)); Host.RunSeconds(ClickSeconds); break;
			case "input": Host.SetAxis(words[1], Number(words[2])); Host.RunFrames(1); break;
			case "tilt": Host.Tilt(new Vector3(Number(words[1]), Number(words[2]), Number(words[3]))); Host.RunFrames(1); break;
			case "wait": Host.RunSeconds(Number(words[1])); break;
			// An unknown command skips Print and keeps the session going.
			default: output.WriteLine("unknown command: " + words[0]); return true;
		}
		Print();
		// Once Host.QuitRequested is set, this returns false, which ends the read loop in Main.
		return !Host.QuitRequested;
	}

	/// <summary>
	/// Any overlap with the screen counts; only a rect wholly past one edge is left out.
	/// </summary>
	static bool OnScreen(Rect r) => r.x + r.width > 0 && r.x < Screen.width && r.y + r.height > 0 && r.y < Screen.height;

	/// <summary>The centre of the first on-screen control called text (any case), or of a scene object of that name seen by the main camera.</summary>
	public static Vector2? Find(string text)
	{
		var named = Host.DrawList.Where(e => OnScreen(e.Rect) && string.Equals(e.Text, text, StringComparison.OrdinalIgnoreCase));
		// An enabled interactive or texture entry is preferred. Otherwise the first match is used,
		// even if it is disabled.
		DrawEntry entry = named.FirstOrDefault(e => (e.Interactive || e.Kind == "Texture") && e.Enabled) ?? named.FirstOrDefault();
		if (entry != null) return entry.Rect.center;
		GameObject target = GameObject.Find(text);
		// Returns null when no object has that name or there is no main camera, and the callers
		// then report that nothing was found.
		if (target == null || Camera.main == null) return null;
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		// Screen points from WorldToScreenPoint count y up from the bottom. They are flipped so
		// that y is measured from the top, like the draw rects.
		return new Vector2(p.x, Screen.height - p.y);
	}

	public bool Click(string text)
	{
		Vector2? at = Find(text);
		if (at.HasValue) Tap(at.Value);
		return at.HasValue;
	}

	public void Tap(Vector2 at)
	{
		Host.Tap(at);
		Host.RunSeconds(ClickSeconds);
	}

	public void Hold(Vector2 at, float seconds)
	{
		Host.Press(at);
		Host.RunSeconds(seconds);
		Host.Release();
		// One more frame runs after the release, so the release takes effect before Print.
		Host.RunFrames(1);
	}

	/// <summary>Presses at from, moves to to over the seconds, keeps it there a frame, then releases.</summary>
	public void Drag(Vector2 from, Vector2 to, float seconds)
	{
		// With a 0.02 step, 0.5 seconds gives 25 frames and 26 presses, the last one exactly at
		// to. Math.Max keeps at least one frame, so zero seconds never divides by zero.
		int frames = Math.Max(1, (int)Math.Ceiling(seconds / Host.Step));
		for (int i = 0; i <= frames; i++)
		{
			Host.Press(from + (to - from) * ((float)i / frames));
			Host.RunFrames(1);
		}
		Host.Release();
		Host.RunFrames(1);
	}

	public void Print()
	{
		output.WriteLine("--- screen ---");
		// Rotate entries, empty-text Box entries and anything off screen are skipped.
		foreach (DrawEntry e in Host.DrawList)
			if (e.Kind != "Rotate" && !(e.Kind == "Box" && e.Text.Length == 0) && OnScreen(e.Rect))
				output.WriteLine("  " + e);
		if (Host.Sounds.Count > 0) output.WriteLine("sounds: " + string.Join(", ", Host.Sounds));
		Host.Sounds.Clear();
		foreach (string url in Host.OpenedUrls) output.WriteLine("opened: " + url);
		Host.OpenedUrls.Clear();
		foreach (string tag in new[] { "Player", "Opponent" })
			foreach (GameObject car in GameObject.FindGameObjectsWithTag(tag))
			{
				// 2.23693633 converts metres per second to mph, so 10 m/s prints as 22 mph. A car
				// without a rigidbody prints 0.
				float mph = car.rigidbody == null ? 0 : car.rigidbody.velocity.magnitude * 2.23693633f;
				output.WriteLine($"{tag} {car.name} at {car.transform.position}, {mph:0} mph");
			}
	}
}
