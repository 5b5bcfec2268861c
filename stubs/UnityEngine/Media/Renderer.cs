// Stands in for the Unity engine's Renderer and SpriteRenderer.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;

		public bool isVisible
		{
			get { throw new NotSupportedException("Renderer.isVisible: visibility against the camera is not in the engine stand-in yet"); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
