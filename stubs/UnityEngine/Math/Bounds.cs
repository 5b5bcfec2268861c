// Stands in for the Unity engine's Bounds.
using Newtonsoft.Json;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		[JsonIgnore]
		public Vector3 size { get { return extents * 2f; } }

		// A local box placed in the world by the transform's position and scale, its rotation left out (for colliders and renderers).
		internal static Bounds Placed(Transform transform, Vector3 center, Vector3 size)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 scaled = Vector3.Scale(scale, size);
			return new Bounds(transform.position + Vector3.Scale(scale, center), new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z)));
		}
	}
}
