// Stands in for the Unity engine's 2D physics: Rigidbody2D, Collider2D and Physics2D.
using System;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		public void MoveRotation(float angle)
		{
			throw new NotSupportedException("Rigidbody2D.MoveRotation: the physics step is not in the engine stand-in yet");
		}

		public void AddTorque(float torque)
		{
			throw new NotSupportedException("Rigidbody2D.AddTorque: the physics step is not in the engine stand-in yet");
		}
	}

	public class Collider2D : Behaviour
	{
		public Bounds bounds
		{
			get { throw new NotSupportedException("Collider2D.bounds: collider shapes are not in the engine stand-in yet"); }
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			throw new NotSupportedException("Physics2D.OverlapCircleAll: 2D physics is not in the engine stand-in yet");
		}
	}
}
