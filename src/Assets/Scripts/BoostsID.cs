/// <summary>
/// Boost ids for rocket, magnet and shield, as integer constants.
/// </summary>
public static class BoostsID
{
	public const int Rocket = 3;
	public const int Magnet = 4;
	public const int Shield = 5;
}
