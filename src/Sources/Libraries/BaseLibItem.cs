/// <summary>
/// Common base for library entries: a title and the id that BaseLibrary indexes them by.
/// </summary>
[System.Serializable]
public abstract class BaseLibItem
{
	[UnityEngine.SerializeField]
	public string title;
	[UnityEngine.SerializeField]
	public int id;
}
