/// <summary>
/// Buff ids with explicit values; no member has the value 4.
/// </summary>
public enum Buffs
{
	Coin = 1,
	Pepper = 2,
	Heart = 3,
	Gold_Horseshoe = 5
}
