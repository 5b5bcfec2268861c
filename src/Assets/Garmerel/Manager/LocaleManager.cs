// Texts of the loaded localization
public class LocaleManager
{
	private static LocaleManager _instance;

	public static LocaleManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new LocaleManager();
			return _instance;
		}
	}

	public string GetItem(string key)
	{
		string text = LocalizationLibrary.instance != null ? LocalizationLibrary.instance.dict.GetValue(key) : null;
		// Falls back to the key itself when no localization is loaded or the key has no text, so
		// GetItem("x") then gives "x".
		return string.IsNullOrEmpty(text) ? key : text;
	}
}
