/*
 * Boost entry data: a discount range, a price, a fake price, a picture path and per-level
 * efficiency records. Each BoostEfficiency gives the level, efficiency and price for one level.
 */
using UnityEngine;

[System.Serializable]
public class BoostLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public int discountFrom;
	[UnityEngine.SerializeField]
	public int discountTo;
	[UnityEngine.SerializeField]
	public string description;
	[UnityEngine.SerializeField]
	public Price price;
	[UnityEngine.SerializeField]
	public int fakePrice;
	[UnityEngine.SerializeField]
	public string pictureUrl;
	[UnityEngine.SerializeField]
	public BoostEfficiency[] efficiencies;

	public string GetPictureUrl()
	{
		// Needs Controls.Init to have run, since the base URL comes from the shared Controls
		// instance.
		return Controls.instance.staticUrl + pictureUrl;
	}

	public BoostEfficiency GetEfficiency(int boostLevel)
	{
		// Returns the first record whose level matches, or null when no level matches.
		foreach(BoostEfficiency e in efficiencies) {
			if(e.level == boostLevel) {
				return e;
			}
		}

		return null;
	}
}

[System.Serializable]
public class BoostEfficiency
{
	[UnityEngine.SerializeField]
	public int level;
	[UnityEngine.SerializeField]
    public float efficiency;
	[UnityEngine.SerializeField]
	public int price;

}
