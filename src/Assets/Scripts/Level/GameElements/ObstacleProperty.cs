/// <summary>
/// Serializable flags for an obstacle: jumpable, breakable, movable, pit, destroyable by jump.
/// </summary>
[System.Serializable]
public struct ObstacleProperty
{
	public bool isJumpable;
	public bool isBreakable;
	public bool isMovable;
	public bool isPit;
	public bool isDestroyableByJump;
}
