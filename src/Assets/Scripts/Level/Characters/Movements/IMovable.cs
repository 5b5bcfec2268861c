/// <summary>
/// What a movable character offers: left and right moves, a jump, and CheckLerping.
/// </summary>
public interface IMovable
{
	void MoveLeft(float angle, bool force, bool multiListener);
	void MoveRight(float angle, bool force, bool multiListener);
	void Jump(bool force, bool multiListener);
	void CheckLerping();
}
