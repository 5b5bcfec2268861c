// Stands in for the Unity engine's UnityEngine.SceneManagement: the game only names the namespace (its scenes load through Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}
}
