// Location ids
public enum Levels
{
	Paris = 1,
	Mesozoic = 2
}
