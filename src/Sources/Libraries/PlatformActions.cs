// Ids of the platform actions in PlatformActionLibrary
public enum PlatformActions
{
	ActionAfterLogIn = 7
}
