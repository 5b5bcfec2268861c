// Stands in for the Unity engine's Camera, as an orthographic camera looking along +z.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first enabled camera tagged "MainCamera", as in Unity.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		// Screen pixels from the bottom left to the world; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * Screen.width / Screen.height;
			float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
			return new Vector3(eye.x + x, eye.y + y, eye.z + position.z);
		}

		// Whether world bounds meet the view: half height orthographicSize about the camera's position, half width by the screen's aspect.
		internal bool Sees(Bounds bounds)
		{
			Vector3 eye = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return Mathf.Abs(bounds.center.x - eye.x) < halfWidth + bounds.extents.x && Mathf.Abs(bounds.center.y - eye.y) < orthographicSize + bounds.extents.y;
		}
	}
}
