// Stand-in for the engine (UnityEngine): a flat world with no gravity. Bodies move by their
// velocity, colliders are boxes of a world size centred on their object (rotation ignored),
// triggers report enter, stay and exit, rays hit the nearest box. Not a physics engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>Radians per second about the axis.</summary>
		public Vector3 angularVelocity;
		public float mass = 1f;

		/// <summary>A force over one step: the velocity changes by force / mass times the step.</summary>
		public void AddForce(Vector3 force) => velocity += force / mass * Host.Step;

		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			Rigidbody r = (Rigidbody)source;
			velocity = r.velocity; angularVelocity = r.angularVelocity; mass = r.mass;
		}
	}

	public class Collider : Component
	{
		/// <summary>
		/// Size sits on every Collider here, while in Unity Collider has no size and only
		/// BoxCollider carries one.
		/// </summary>
		public Vector3 size = Vector3.one;
		public bool isTrigger;
		public bool enabled = true;

		internal Vector3 min => transform.position - size / 2f;
		internal Vector3 max => transform.position + size / 2f;
		internal bool Holds(Vector3 p) =>
			p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		internal bool Overlaps(Collider o) =>
			min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
				return null;
			}
		}

		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			Collider c = (Collider)source;
			size = c.size; isTrigger = c.isTrigger; enabled = c.enabled;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			List<Collider> movers = new List<Collider>();
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
			{
				Transform t = body.transform;
				t.position += body.velocity * dt;
				float turn = body.angularVelocity.magnitude;
				if (turn > 0) t.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, body.angularVelocity) * t.rotation;
				foreach (Collider c in body.gameObject.GetComponentsInChildren<Collider>())
					if (c.enabled && c.gameObject.live) movers.Add(c);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in Engine.Live<Collider>())
			{
				if (!trigger.isTrigger || !trigger.enabled) continue;
				foreach (Collider mover in movers)
				{
					if (mover == trigger || mover.attachedRigidbody == trigger.attachedRigidbody || !mover.Overlaps(trigger)) continue;
					var pair = (mover, trigger);
					now.Add(pair);
					string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					Engine.SendToObject(trigger.gameObject, message, mover);
					Engine.SendToObject(mover.gameObject, message, trigger);
				}
			}
			foreach (var (mover, trigger) in touching)
				if (!now.Contains((mover, trigger)) && mover.gameObject.live && trigger.gameObject.live && mover.enabled && trigger.enabled)
				{
					Engine.SendToObject(trigger.gameObject, "OnTriggerExit", mover);
					Engine.SendToObject(mover.gameObject, "OnTriggerExit", trigger);
				}
			touching = now;
		}

		/// <summary>The nearest box along the ray within distance, triggers included, skipping boxes that hold the origin.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default;
			float best = distance;
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>())
			{
				if (!c.enabled || c.Holds(ray.origin)) continue;
				float near = 0f, far = best;
				Vector3 lo = c.min, hi = c.max;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = ray.origin[axis], d = ray.direction[axis], a = lo[axis], b = hi[axis];
					if (Mathf.Abs(d) < 1e-8f) { miss = o < a || o > b; continue; }
					float t1 = (a - o) / d, t2 = (b - o) / d;
					if (t1 > t2) (t1, t2) = (t2, t1);
					near = Mathf.Max(near, t1);
					far = Mathf.Min(far, t2);
					miss = near > far;
				}
				if (miss) continue;
				best = near;
				found = true;
				hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * near, distance = near };
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) =>
			Raycast(new Ray(origin, direction), out hit, distance);
	}

	/// <summary>Looks along its forward; the view is orthographic, orthographicSize world units from the centre to the top.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Live<Camera>()) if (c.tag == "MainCamera") return c;
				return null;
			}
		}

		float unitsPerPixel => 2f * orthographicSize / Screen.height;

		/// <summary>
		/// The ray starts at the camera's own position here, while Unity starts an orthographic
		/// camera's ray on its near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 screen) => new Ray(
			transform.position + transform.right * ((screen.x - Screen.width / 2f) * unitsPerPixel)
				+ transform.up * ((screen.y - Screen.height / 2f) * unitsPerPixel),
			transform.forward);

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 d = world - transform.position;
			return new Vector3(Vector3.Dot(d, transform.right) / unitsPerPixel + Screen.width / 2f,
				Vector3.Dot(d, transform.up) / unitsPerPixel + Screen.height / 2f, Vector3.Dot(d, transform.forward));
		}

		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			base.CopyFrom(source, map);
			orthographicSize = ((Camera)source).orthographicSize;
		}
	}
}
