/// <summary>
/// Serializable bank entry adding a currency code, amount, price, type and identifier to the base
/// title and id.
/// </summary>
[System.Serializable]
public class BankLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public int currency;
	[UnityEngine.SerializeField]
	public int amount;
	[UnityEngine.SerializeField]
	public float price;
	[UnityEngine.SerializeField]
	public string type;
	[UnityEngine.SerializeField]
	public string identifier;
}
