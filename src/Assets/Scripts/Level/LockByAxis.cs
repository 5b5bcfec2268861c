// The axes on which the camera follows its target
[System.Serializable]
public struct LockByAxis
{
	public bool X;
	public bool Y;
	public bool Z;
}
