using UnityEngine;

// The store's bank: the platform's billing extends it
public class BankManager : MonoBehaviour
{
	public enum productRetrieveResults
	{
		Success,
		Failed
	}

	public static BankManager instance;

	// Price icons: coins, bucks
	public Sprite[] icons;

	private void Awake()
	{
		instance = this;
	}
}
