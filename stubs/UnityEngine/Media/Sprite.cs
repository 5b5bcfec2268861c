// Stands in for the Unity engine's Texture, Texture2D and Sprite.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		// Sprite.Create's default scale: 100 texture pixels to one world unit.
		const float pixelsPerUnit = 100f;

		Rect rect;
		Vector2 pivot;

		Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect, pivot = pivot };
		}

		// In local space, the pivot at the origin; Create's pivot is a fraction of the rect.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
