// Stands in for the Unity engine's 2D physics: Rigidbody2D moved by its velocity each fixed step, box and circle
// colliders placed by their transforms (rotation left out), trigger messages to both objects, and Physics2D's circle query.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		// Degrees per second about z.
		public float angularVelocity;
		public bool isKinematic;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MoveRotation(float angle)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
		}

		// As on a body of unit rotational inertia; a kinematic body takes no forces.
		public void AddTorque(float torque)
		{
			if (!isKinematic)
				angularVelocity += torque * Mathf.Rad2Deg * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		// The Rigidbody2D on this object or its nearest parent that has one.
		public Rigidbody2D attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody2D>(); }
		}

		// In world space; a collider of no shape is a point at its offset.
		public virtual Bounds bounds
		{
			get { return Bounds.Placed(transform, offset, Vector3.zero); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		public override Bounds bounds
		{
			get { return Bounds.Placed(transform, offset, size); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		// The circle's enclosing square; the radius scales by the larger of the x and y scales, as in Unity.
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
				Bounds box = Bounds.Placed(transform, offset, Vector3.zero);
				return new Bounds(box.center, new Vector3(diameter, diameter, 0f));
			}
		}
	}

	public static class Physics2D
	{
		// Every layer but "Ignore Raycast", as Unity's queries take by default.
		public const int DefaultRaycastLayers = ~(1 << 2);

		// The pairs of colliders that overlapped at the last step, by their instance ids.
		static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var circle = new Bounds(point, new Vector3(2f * radius, 2f * radius, 0f));
			return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(circle, true, c.bounds, c is CircleCollider2D)).ToArray();
		}

		static List<Collider2D> LiveColliders()
		{
			var colliders = new List<Collider2D>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					colliders.AddRange(go.GetComponents<Collider2D>().Where(c => c.enabled));
			return colliders;
		}

		// The step after each FixedUpdate pass: bodies move by their velocities, then the trigger messages, as Unity
		// sends them: for overlapping colliders of which one is a trigger and one has a body (not the same one).
		internal static void Step()
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body == null || body.isKinematic || !go.activeInHierarchy)
					continue;
				body.position += body.velocity * Time.fixedDeltaTime;
				if (body.angularVelocity != 0f)
					body.MoveRotation(go.transform.eulerAngles.z + body.angularVelocity * Time.fixedDeltaTime);
			}
			List<Collider2D> colliders = LiveColliders();
			var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
			var boxes = colliders.Select(c => c.bounds).ToList();
			var now = new Dictionary<long, Collider2D[]>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j]
						&& Overlap(boxes[i], a is CircleCollider2D, boxes[j], b is CircleCollider2D))
						now[Key(a, b)] = new[] { a, b };
				}
			var before = touching;
			touching = now;
			foreach (var pair in now)
				Send(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			// A pair that ended because a collider was disabled, deactivated or destroyed is dropped without a message.
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key) && pair.Value.All(c => c && c.isActiveAndEnabled))
					Send(pair.Value, "OnTriggerExit2D");
		}

		static long Key(Collider2D a, Collider2D b)
		{
			int first = a.GetInstanceID(), second = b.GetInstanceID();
			return first < second ? ((long)first << 32) | (uint)second : ((long)second << 32) | (uint)first;
		}

		// Two shapes given by their world bounds (a circle's bounds are its enclosing square), in x and y only.
		static bool Overlap(Bounds a, bool aCircle, Bounds b, bool bCircle)
		{
			float dx = Mathf.Abs(a.center.x - b.center.x), dy = Mathf.Abs(a.center.y - b.center.y);
			if (aCircle && bCircle)
				return dx * dx + dy * dy <= (a.extents.x + b.extents.x) * (a.extents.x + b.extents.x);
			if (aCircle || bCircle)
			{
				Bounds circle = aCircle ? a : b, box = aCircle ? b : a;
				float ox = Mathf.Max(dx - box.extents.x, 0f), oy = Mathf.Max(dy - box.extents.y, 0f);
				return ox * ox + oy * oy <= circle.extents.x * circle.extents.x;
			}
			return dx <= a.extents.x + b.extents.x && dy <= a.extents.y + b.extents.y;
		}

		static void Send(Collider2D[] pair, string message)
		{
			Send(pair[0], pair[1], message);
			Send(pair[1], pair[0], message);
		}

		// To every script on the collider's object, disabled ones too, and on its body's object when that is a parent.
		static void Send(Collider2D to, Collider2D other, string message)
		{
			var receivers = new List<GameObject> { to.gameObject };
			Rigidbody2D body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				receivers.Add(body.gameObject);
			foreach (GameObject go in receivers)
				foreach (Component component in go.components.ToList())
					if (component is MonoBehaviour && !component.destroyed)
						Engine.Call(component, message, other);
		}
	}
}
