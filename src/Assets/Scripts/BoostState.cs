/// <summary>
/// Boost states of the player: none, bubble, rocket, magnet, shield, power-up.
/// </summary>
public enum BoostState
{
	Empty,
	InBubble,
	OnRocket,
	WithMagnet,
	InShield,
	PowerUp
}
