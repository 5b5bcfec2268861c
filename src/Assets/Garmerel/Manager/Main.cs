using UnityEngine;

// Lives through every scene: the server's requests run on it
public class Main : MonoBehaviour
{
	public static Main instance;

	public static string leaderboardID = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// The latest Awake takes the static; the object survives scene loads.
	/// </summary>
	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
