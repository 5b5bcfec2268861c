// An object that goes back to its pool when it leaves the camera's view
public interface IVisible
{
	/// <summary>
	/// Unity calls this when the renderer is no longer seen by any camera.
	/// </summary>
	void OnBecameInvisible();
}
