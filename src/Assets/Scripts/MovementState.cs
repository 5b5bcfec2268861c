/// <summary>
/// Sideways movement of the character: none, left or right.
/// </summary>
public enum MovementState
{
	Null,
	Left,
	Right
}
