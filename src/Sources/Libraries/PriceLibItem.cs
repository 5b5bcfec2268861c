/*
 * Price entry: a name used for lookup, beside the base title and id.
 */
using System;

[System.Serializable]
public class PriceLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public string name;
}
