// Stand-in for the engine (UnityEngine): the runtime that owns the scene, calls the scripts'
// messages frame by frame, copies prefabs and loads levels through the builders the host registers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static int assetDepth, loadingDepth, frame;
		internal static int? requestedLevel;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
			if (!go.isAsset) components.Add(c);
		}

		internal static IEnumerable<T> Live<T>() where T : Component
		{
			foreach (Component c in components.ToArray())
				if (c is T t && !c.destroyed && c.gameObject.live) yield return t;
		}

		/// <summary>Finds a message by name on the runtime type, nearest declaration first, private or not.</summary>
		internal static void Send(Component target, string message, object argument = null)
		{
			Type type = target.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(type, message)] = method;
			}
			if (method == null) return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Host.errors.Add(e.InnerException.ToString());
				Debug.Log(e.InnerException);
			}
		}

		internal static void SendToObject(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Send(c, message, argument);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			// Only Awake is sent, whereas the engine follows it with OnEnable for an enabled
			// script; no OnEnable is sent here.
			Send(b, "Awake");
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy = Copy(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Func<object, object> remap = null;
			remap = value =>
			{
				if (value != null && map.TryGetValue(value, out object mapped)) return mapped;
				if (value is Array items && typeof(Object).IsAssignableFrom(items.GetType().GetElementType()))
				{
					Array result = Array.CreateInstance(items.GetType().GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++) result.SetValue(remap(items.GetValue(i)), i);
					return result;
				}
				// Arrays of non-Object elements and other reference values come back unchanged, so
				// the clone shares them with the original, whereas the engine's Instantiate gives
				// the clone its own serialized copies.
				return value;
			};
			foreach (var (from, to) in pairs) to.CopyFrom(from, remap);
			if (!copy.isAsset && loadingDepth == 0)
				foreach (var (_, to) in pairs)
					if (to is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Awake(mb);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy, made);
				map[c] = made;
				pairs.Add((c, made));
			}
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) Copy(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		/// <summary>
		/// No OnDestroy or OnDisable message reaches the destroyed scripts, unlike the engine,
		/// which sends OnDestroy to scripts that have awoken.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.destroyed) return;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
				go.destroyed = true;
				objects.Remove(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				components.Remove(c);
				c.gameObject.components.Remove(c);
			}
		}

		internal static void LoadNow(int level)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.keptOnLoad) DestroyNow(go);
			destroyQueue.Clear();
			requestedLevel = null;
			int first = components.Count;
			loadingDepth++;
			try { levels[level](); }
			finally { loadingDepth--; }
			foreach (Component c in components.GetRange(first, components.Count - first))
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.gameObject.live) Awake(mb);
		}

		/// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
		internal static bool Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Host.errors.Add(e.ToString()); Debug.Log(e); return false; }
			if (!more) return false;
			c.resumeFrame = frame + 1;
			c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0f;
			return true;
		}

		static void Each(string message, Func<MonoBehaviour, bool> when = null)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.enabled && b.started && (when == null || when(b))) Send(b, message);
		}

		/// <summary>One frame: input, Start, FixedUpdate, physics, Update, coroutines, LateUpdate, OnGUI, destroys, level load.</summary>
		internal static void RunFrame()
		{
			frame++;
			Input.BeginFrame();
			// Every frame lasts exactly Step times timeScale, so at timeScale 1 thirty frames add
			// up to 1 s of time; the engine measures real elapsed time instead.
			Time.deltaTime = Host.Step * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (!b.awoken && !b.destroyed) Awake(b);
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.enabled && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs once per frame with the frame's deltaTime, whereas the engine
				// runs it zero or more times per frame at its own fixed timestep.
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Each("Update");
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				foreach (Coroutine c in b.coroutines.ToArray())
					if (!b.destroyed && c.resumeFrame <= frame && Time.time >= c.resumeAt && !Advance(c)) b.coroutines.Remove(c);
			Each("LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.enabled && b.started) { GUI.enabled = true; Send(b, "OnGUI"); }
			Gizmos.spheres.Clear();
			Each("OnDrawGizmos");
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (requestedLevel.HasValue) LoadNow(requestedLevel.Value);
			Input.EndFrame();
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			levels.Clear();
			requestedLevel = null;
		}
	}

	/// <summary>
	/// The host's side of the stand-in, used by the example and the tests, never by the game: level
	/// builders, prefab assets, frames, input for the next frames and what the last frame showed.
	/// </summary>
	public static class Host
	{
		public const float Step = 1f / 30f;
		internal static readonly List<string> errors = new List<string>();
		internal static readonly List<string> sounds = new List<string>();
		internal static readonly List<string> urls = new List<string>();

		/// <summary>Exceptions thrown by scripts (logged, as the engine does, and the frame goes on).</summary>
		public static IReadOnlyList<string> Errors => errors;
		/// <summary>Names of the clips played since the last Clear of this list.</summary>
		public static List<string> Sounds => sounds;
		public static List<string> OpenedUrls => urls;
		public static bool QuitRequested { get; internal set; }
		public static IReadOnlyList<DrawEntry> DrawList => GUI.drawList;
		public static IReadOnlyList<(Vector3 center, float radius)> Spheres => Gizmos.spheres;

		/// <summary>Starts afresh: no objects, no levels, a new time and input, PlayerPrefs read again from its file.</summary>
		public static void Reset(int screenWidth = 800, int screenHeight = 480, int seed = 1)
		{
			Engine.Clear();
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			Time.time = 0;
			Time.timeScale = 1;
			Input.Reset();
			GUI.drawList.Clear();
			errors.Clear(); sounds.Clear(); urls.Clear();
			QuitRequested = false;
			PlayerPrefs.Reload();
			Random.Seed(seed);
		}

		public static void Seed(int seed) => Random.Seed(seed);
		public static void RegisterLevel(int index, Action build) => Engine.levels[index] = build;

		/// <summary>Makes a prefab asset: every object created inside build is outside the scene.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			Engine.assetDepth++;
			try
			{
				GameObject go = new GameObject(name);
				build(go);
				return go;
			}
			finally { Engine.assetDepth--; }
		}

		public static void LoadLevel(int index) => Engine.LoadNow(index);
		public static void RunFrames(int count) { for (int i = 0; i < count; i++) Engine.RunFrame(); }
		public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Step - 1e-3));

		/// <summary>Presses the pointer at a GUI point (y down) from the next frame on, until Release; pressed already, it moves there.</summary>
		public static void Press(Vector2 guiPoint) { Input.pointerDown = true; Input.pointerGui = guiPoint; }
		public static void Release() => Input.pointerDown = false;
		/// <summary>Presses for one frame and releases on the next.</summary>
		public static void Tap(Vector2 guiPoint) { Press(guiPoint); RunFrames(1); Release(); RunFrames(1); }
		public static void KeyDown(KeyCode key) => Input.keysDown.Add(key);
		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void Tilt(Vector3 acceleration) => Input.acceleration = acceleration;
	}
}
