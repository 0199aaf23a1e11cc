// Stand-in for the engine (UnityEngine): objects, game objects, components and scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Engine.Instantiate(original, position, rotation);
		public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}
		/// <summary>
		/// Returns the bare name, whereas the engine adds the type in parentheses after it.
		/// </summary>
		public override string ToString() => name;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keptOnLoad;
		bool selfActive = true;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.assetDepth > 0;
			transform = new Transform();
			Engine.Attach(this, transform);
			if (!isAsset) Engine.objects.Add(this);
		}

		/// <summary>Set false: this object and its children get no messages, are not found, don't collide, don't draw.</summary>
		public bool active { get => selfActive; set => selfActive = value; }
		internal bool activeInHierarchy => !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool live => !isAsset && activeInHierarchy;

		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}
		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(list);
			return list.ToArray();
		}
		void Collect<T>(List<T> list)
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			foreach (Transform child in transform.children) child.gameObject.Collect(list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponentOf(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			if (c is MonoBehaviour mb && live && Engine.loadingDepth == 0) Engine.Awake(mb);
			return c;
		}
		Component GetComponentOf(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		static IEnumerable<GameObject> Live()
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.live) yield return go;
		}
		public static GameObject Find(string name)
		{
			// Only whole names match, so an "a/b" path never does, whereas the engine's
			// GameObject.Find walks such a path through the hierarchy.
			foreach (GameObject go in Live()) if (go.name == name) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike the engine, which throws.
			foreach (GameObject go in Live()) if (go.tag == tag) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Live()) if (go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner.name; set => owner.name = value; }
		public Renderer renderer => owner.renderer;
		public Rigidbody rigidbody => owner.rigidbody;
		public AudioSource audio => owner.audio;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		/// <summary>Copies the state an Instantiate carries over; map points references into the copied hierarchy at the copies.</summary>
		internal virtual void CopyFrom(Component source, Func<object, object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal override void CopyFrom(Component source, Func<object, object> map) { enabled = ((Behaviour)source).enabled; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal float resumeAt;
		internal int resumeFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			if (Engine.Advance(c)) coroutines.Add(c);
			return c;
		}

		public static void print(object message) => Debug.Log(message);

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			base.CopyFrom(source, map);
			// Only public fields are copied, each through map; private fields keep the values the
			// constructor gave them, including those the engine would copy because they carry
			// SerializeField.
			foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
				field.SetValue(this, map(field.GetValue(source)));
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }

		public Vector3 position
		{
			// Every localScale is ignored: a child at local (1,0,0) under an unrotated parent at
			// the origin scaled by 2 sits at world (1,0,0) here, where the engine puts it at
			// (2,0,0).
			get => parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * localPos;
			set => localPos = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
			set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Transform root => parentTransform == null ? this : parentTransform.root;

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		/// <summary>A child by name or by a "a/b" path; inactive children count.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
