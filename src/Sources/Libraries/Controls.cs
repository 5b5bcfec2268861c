/*
 * Configuration values loaded as part of LibraryAsset. Init publishes this object as the static
 * instance, and the entries' GetPictureUrl helpers read staticUrl from it.
 */
using System.Collections.Generic;

[System.Serializable]
public class Controls
{
	[UnityEngine.SerializeField]
	public string staticUrl;
	[UnityEngine.SerializeField]
	public string tryStaticUrl;
	[UnityEngine.SerializeField]
	public float staminaDelayTimer;
	[UnityEngine.SerializeField]
	public float staminaDecreaseTimer;
	[UnityEngine.SerializeField]
	public int maxDropUnbreakable;
	[UnityEngine.SerializeField]
	public int maxDropBreakable;
	[UnityEngine.SerializeField]
	public int maxDropRunawayBot;

	[UnityEngine.SerializeField]
	public int[] questChangePrices;

	[UnityEngine.SerializeField]
	public Price firstRestartPrice;
	[UnityEngine.SerializeField]
	public int restartDeltaPrice;
	[UnityEngine.SerializeField]
	public int underConstructionLocation;
    [UnityEngine.SerializeField]
    public string reportErrorURL;
	[UnityEngine.SerializeField]
	public int rateAppTimeout;
	[UnityEngine.SerializeField]
	public bool needShowRate;

	[UnityEngine.SerializeField]
	public List<string> happyTime;
	[UnityEngine.SerializeField]
	public string questNotyfiTime;

	/// <summary>
	/// Stays null until Init runs.
	/// </summary>
	public static Controls instance { get; private set; }

	public void Init()
	{
		instance = this;
	}
}
