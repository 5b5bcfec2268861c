/// <summary>
/// Currencies; Coins shares its value with Diamonds, so both are 0.
/// </summary>
public enum Currency
{
	Diamonds,
	Moneys,
	Coins = Diamonds
}
