using UnityEngine;

namespace Garmerel.UI
{
	// The UI of a scene: start screen, main menu, level
	public abstract class UIScene : MonoBehaviour
	{
	}
}
