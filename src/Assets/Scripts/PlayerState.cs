/// <summary>
/// States of the player: Run, Jump, Kick, FallDownKick, Die.
/// </summary>
public enum PlayerState
{
	Run,
	Jump,
	Kick,
	FallDownKick,
	Die
}
