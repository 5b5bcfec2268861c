/// <summary>
/// Returns a new behaviour on each call for Paris or Mesozoic, and null for any other value.
/// </summary>
public static class LevelBehaviourFactory
{
	public static ILevel Create(Levels level)
	{
		switch (level)
		{
			case Levels.Paris:
				return new ParisBehaviour();
			case Levels.Mesozoic:
				return new MesozoicBehaviour();
		}
		return null;
	}
}
