// Stand-in for the engine (UnityEngine): the immediate-mode GUI records every call of a frame in a
// draw list, and the host's tap or hold goes to the first enabled control drawn under it. Art and
// sound are blank named placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>One recorded GUI call: kind, screen rect, caption or texture name, enabled.</summary>
	public sealed class DrawEntry
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public bool Enabled;
		/// <summary>A control that takes taps; labels, boxes and drawn textures don't.</summary>
		public bool Interactive => Kind != "Label" && Kind != "Box" && Kind != "Rotate" && Kind != "Texture";
		public override string ToString() => $"{Kind} \"{Text}\" [{Rect}]{(Enabled ? "" : " disabled")}";
	}

	public class GUISkin : Object { }
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}
	public enum TextureFormat { ARGB32 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public Color32[] GetPixels32() => pixels ?? new Color32[width * height];
		public void Apply() { }
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class GUITexture : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public bool isVisible => enabled && gameObject.live;
		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			enabled = ((Renderer)source).enabled;
			material = ((Renderer)source).material;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>Plays nothing: records the clip's name for the host.</summary>
		public void Play()
		{
			isPlaying = clip != null;
			if (clip != null) Host.sounds.Add(clip.name);
		}
		public void Stop() { isPlaying = false; }
		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			base.CopyFrom(source, map);
			AudioSource a = (AudioSource)source;
			clip = a.clip; loop = a.loop; pitch = a.pitch;
		}
	}

	public static class GUI
	{
		internal static readonly List<DrawEntry> drawList = new List<DrawEntry>();
		static bool taken;
		internal static Vector2 origin;

		public static GUISkin skin { get; set; }
		public static bool enabled { get; set; } = true;

		internal static void BeginFrame() { drawList.Clear(); taken = false; origin = Vector2.zero; }

		/// <summary>Records a control; true when this frame's pointer (pressed, or only newly pressed) is on it and no control drawn before took it.</summary>
		internal static bool Record(string kind, Rect r, string text, bool held = false)
		{
			r.x += origin.x; r.y += origin.y;
			DrawEntry e = new DrawEntry { Kind = kind, Rect = r, Text = text ?? string.Empty, Enabled = enabled };
			drawList.Add(e);
			if (!e.Interactive || !enabled || taken) return false;
			if (!(held ? Input.GetMouseButton(0) : Input.GetMouseButtonDown(0)) || !r.Contains(Input.guiPointer)) return false;
			taken = true;
			return true;
		}

		public static bool Button(Rect r, string text) => Record("Button", r, text);
		public static bool RepeatButton(Rect r, Texture image) => Record("RepeatButton", r, image?.name, true);
		public static void Label(Rect r, string text) => Record("Label", r, text);
		public static void Box(Rect r, string text) => Record("Box", r, text);
		public static void DrawTexture(Rect r, Texture image) => Record("Texture", r, image?.name);
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) => DrawTexture(r, image);

		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			if (!Record("Slider", r, value.ToString("0.##"), true)) return value;
			return left + (Input.guiPointer.x - origin.x - r.x) / r.width * (right - left);
		}

		public static int Toolbar(Rect r, int selected, string[] texts)
		{
			float w = r.width / texts.Length;
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
				if (Record("Toolbar", new Rect(r.x + i * w, r.y, w, r.height), texts[i])) result = i;
			return result;
		}
	}

	/// <summary>Areas and scroll views only offset what is drawn inside them; a selection grid has rows of a fixed height.</summary>
	public static class GUILayout
	{
		const float RowHeight = 40f;
		static readonly Stack<Vector2> areas = new Stack<Vector2>();
		static float cursorY, areaWidth = 200f;

		public static void BeginArea(Rect r) { areas.Push(GUI.origin); GUI.origin += new Vector2(r.x, r.y); cursorY = 0; areaWidth = r.width; }
		public static void EndArea() { GUI.origin = areas.Count > 0 ? areas.Pop() : Vector2.zero; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
		public static void EndScrollView() { }

		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			int result = selected;
			float w = areaWidth / xCount;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect((i % xCount) * w, cursorY + (i / xCount) * RowHeight, w, RowHeight);
				if (GUI.Record("SelectionGrid", cell, texts[i])) result = i;
			}
			cursorY += (texts.Length + xCount - 1) / xCount * RowHeight;
			return result;
		}
	}

	public static class GUIUtility
	{
		/// <summary>Recorded only: nothing is drawn rotated here.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot) =>
			GUI.Record("Rotate", new Rect(pivot.x - GUI.origin.x, pivot.y - GUI.origin.y, 0, 0), angle.ToString("0.#"));
	}

	public static class Gizmos
	{
		internal static readonly List<(Vector3, float)> spheres = new List<(Vector3, float)>();
		public static void DrawSphere(Vector3 center, float radius) => spheres.Add((center, radius));
	}
}
