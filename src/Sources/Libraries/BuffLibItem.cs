/*
 * Buff entry data with a price, a discount range, a fake price and a picture path. GetPictureUrl
 * prefixes the path with Controls.instance.staticUrl, so Controls must be initialized first.
 */
using UnityEngine;

[System.Serializable]
public class BuffLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public string efficiency;
	[UnityEngine.SerializeField]
	public string description;
	[UnityEngine.SerializeField]
	public Price price;
	[UnityEngine.SerializeField]
	public int discountFrom;
	[UnityEngine.SerializeField]
	public int discountTo;
	[UnityEngine.SerializeField]
	public int fakePrice;
	[UnityEngine.SerializeField]
	public string pictureUrl;

	public string GetPictureUrl()
	{
		return Controls.instance.staticUrl + pictureUrl;
	}
}
