// Stand-in for the engine (UnityEngine): input set by the host for each frame, the screen, time,
// the log, the application and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, Menu }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
	}

	/// <summary>A mouse, no touches: the host presses and releases one pointer, gives keys, axes and tilt.</summary>
	public static class Input
	{
		internal static bool pointerDown, wasDown, down, up;
		internal static Vector2 pointerGui;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static Vector2 guiPointer => pointerGui;
		public static Vector3 mousePosition => new Vector3(pointerGui.x, Screen.height - pointerGui.y, 0);
		public static bool multiTouchEnabled => false;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
		public static Vector3 acceleration { get; internal set; }

		/// <summary>
		/// Only button 0 ever reports here, unlike Unity, which also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButton(int button) => button == 0 && pointerDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		/// <summary>
		/// Both read the axis table here and give true when the host set that name to a nonzero
		/// value, while in Unity GetButton reads a virtual button from the input settings and
		/// GetKey takes a key name such as space.
		/// </summary>
		public static bool GetButton(string name) => GetAxis(name) != 0f;
		public static bool GetKey(string name) => GetAxis(name) != 0f;

		internal static void BeginFrame()
		{
			down = pointerDown && !wasDown;
			up = !pointerDown && wasDown;
			wasDown = pointerDown;
			frameKeys.Clear();
			frameKeys.UnionWith(keysDown);
			keysDown.Clear();
		}
		internal static void EndFrame() => frameKeys.Clear();
		internal static void Reset()
		{
			pointerDown = wasDown = down = up = false;
			keysDown.Clear(); frameKeys.Clear(); axes.Clear();
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 480;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard error here, where Unity sends the message to its console and log.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Application
	{
		/// <summary>Loads at the end of the current frame.</summary>
		public static void LoadLevel(int index) => Engine.requestedLevel = index;
		public static void Quit() => Host.QuitRequested = true;
		/// <summary>Shown as opened; nothing is fetched.</summary>
		public static void OpenURL(string url) => Host.urls.Add(url);
	}

	/// <summary>
	/// Kept in memory and written through to a file: the path in PLAYERPREFS_FILE, by default
	/// ~/.local/share/racing-game/playerprefs.txt. One "key, type, value" line a key.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, (char type, string value)> values;
		static string path;

		internal static void Reload()
		{
			path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "racing-game", "playerprefs.txt");
			values = new Dictionary<string, (char, string)>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3 && parts[1].Length == 1) values[parts[0]] = (parts[1][0], Unescape(parts[2]));
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t");
		static string Unescape(string s) => s.Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\");

		static string Get(string key, char type)
		{
			if (values == null) Reload();
			return values.TryGetValue(key, out var v) && v.type == type ? v.value : null;
		}

		static void Set(string key, char type, string value)
		{
			if (values == null) Reload();
			values[key] = (type, value);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			List<string> lines = new List<string>();
			foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value.type + "\t" + Escape(pair.Value.value));
			File.WriteAllLines(path, lines);
		}

		public static int GetInt(string key) => int.TryParse(Get(key, 'i'), out int v) ? v : 0;
		public static float GetFloat(string key) =>
			float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f;
		public static string GetString(string key) => Get(key, 's') ?? string.Empty;
		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value ?? string.Empty);
	}
}
