// Stands in for the Unity engine's Renderer and SpriteRenderer: bounds in the world, and visibility against the enabled
// cameras' views, with OnBecameVisible/OnBecameInvisible sent once a frame when it changes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// The renderers in view at the last visibility pass.
		static readonly HashSet<Renderer> seen = new HashSet<Renderer>();

		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;

		// A renderer with nothing to draw is a point at its position.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool isVisible
		{
			get { return InView(Cameras()); }
		}

		bool InView(List<Camera> cameras)
		{
			if (!enabled || destroyed || !gameObject.activeInHierarchy)
				return false;
			Bounds box = bounds;
			return cameras.Any(c => c.Sees(box));
		}

		static List<Camera> Cameras()
		{
			return FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
		}

		// Once a frame, after LateUpdate: a renderer new in view gets OnBecameVisible, one out of view (or disabled,
		// or on an object made inactive) OnBecameInvisible; a new renderer starts out of view.
		internal static void UpdateVisibility()
		{
			List<Camera> cameras = Cameras();
			var now = new List<Renderer>();
			foreach (GameObject go in Engine.SceneObjects())
				now.AddRange(go.GetComponents<Renderer>().Where(r => r.InView(cameras)));
			var inView = new HashSet<Renderer>(now);
			foreach (Renderer renderer in seen.Where(r => !inView.Contains(r)).ToList())
			{
				seen.Remove(renderer);
				if (!renderer.destroyed)
					renderer.gameObject.SendMessage("OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
			}
			foreach (Renderer renderer in now)
				if (seen.Add(renderer))
					renderer.gameObject.SendMessage("OnBecameVisible", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// The sprite's bounds placed by the transform.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Bounds local = sprite.bounds;
				return Bounds.Placed(transform, local.center, local.size);
			}
		}
	}
}
