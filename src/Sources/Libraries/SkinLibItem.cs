/*
 * Skin entry data: description, efficiency text, buff power, fill bar amount, prices, and a
 * picture path that GetPictureUrl prefixes with Controls.instance.staticUrl.
 */
using System;

[Serializable]
public class SkinLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public string description;
	[UnityEngine.SerializeField]
	public string efficiency;
	[UnityEngine.SerializeField]
	public int buffPower;
	[UnityEngine.SerializeField]
	public int fillBarAmount;
	[UnityEngine.SerializeField]
	public int fakePrice;
	[UnityEngine.SerializeField]
	public Price price;
	[UnityEngine.SerializeField]
	public string pictureUrl;
	
	public string GetPictureUrl()
	{
		return Controls.instance.staticUrl + pictureUrl;
	}
}
