/*
 * Holds the game's library and localization assets in a MonoBehaviour reachable through a static
 * instance. Normally it loads them from an asset bundle cached under persistentDataPath, seeding
 * that cache from the StreamingAssets copy when the file is missing or fails to load once.
 * UpdateLibrary replaces the cache with a downloaded bundle when the version number in its
 * filename is higher than the stored one. UpdateLibraryFromJSON builds both assets from a server
 * JSON response through LibraryLoader. After each load, InitLibrary initialises every sub-library
 * and the localization.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

using Garmerel.Extension;
using Newtonsoft.Json.Linq;


public class LibraryManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened component is the one reached through it.
    /// </summary>
    public static LibraryManager instance;

    /// <summary>
    /// Replaced by each load from a bundle or from JSON.
    /// </summary>
    [HideInInspector, SerializeField]
    private LibraryAsset library;
    [HideInInspector, SerializeField]
    private LocalizationLibrary localization;

    /// <summary>
    /// Stored by CreateLibrary and called once the create-and-load chain ends, whether or not the
    /// bundle loaded.
    /// </summary>
    private Action callback;
    /// <summary>
    /// Set before the single retry from StreamingAssets and never cleared, so a failed load is
    /// retried at most once per component lifetime.
    /// </summary>
    private bool isReloaded;

    private void Awake()
    {
        instance = this;
    }

    public void CreateLibrary(Action callback = null)
    {
        this.callback = callback;
        StartCoroutine(CreateLibraryCoroutine());
    }

    IEnumerator CreateLibraryCoroutine()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/Library"))
            Directory.CreateDirectory(Application.persistentDataPath + "/Library");
        // yield return StartCoroutine waits for the copy to finish, so the load below reads the
        // file just written.
        if (!File.Exists(Application.persistentDataPath + "/Library/Library.unity3d"))
        {
            yield return StartCoroutine(CopyFromStreamingAssets());
        }

        yield return StartCoroutine(LoadLibrary());
    }

    IEnumerator CopyFromStreamingAssets()
    {
        Debug.Log("CopyFromStreamingAssets");
        string platform = "and";
        string path = Application.streamingAssetsPath + "/Library_" + platform + ".unity3d";
        WWW www = new WWW(path);
        yield return www;

        byte[] bytes = www.bytes;
        File.WriteAllBytes(Application.persistentDataPath + "/Library/Library.unity3d", bytes);
        // Resetting the stored version to "0" makes the seeded copy count as older than any
        // downloaded bundle numbered 1 or higher.
        SettingsManager.SetSettingValue(SettingsManager.SETTINGS.libraryVersion, "0");

        Debug.Log("Create bundle.");
    }

    IEnumerator LoadLibrary()
    {
        Debug.Log("LoadLibrary");
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/Library/Library.unity3d");
        yield return www;

        try
        {
            // Any exception here, including a null assetBundle from an unreadable file, goes to
            // the catch. Localization falls back to DEFAULT_LANGUAGE when the system-language
            // asset is absent, and Unload(false) releases the bundle while keeping the loaded
            // objects.
            library = (LibraryAsset)www.assetBundle.Load("LibraryAsset", typeof(LibraryAsset));
            localization = (LocalizationLibrary)www.assetBundle.Load("LocalizationLibrary_" + LocalizationLibrary.GetApplicationSystemLanguage(), typeof(LocalizationLibrary));
            if (localization == null)
                localization = (LocalizationLibrary)www.assetBundle.Load("LocalizationLibrary_" + LocalizationLibrary.DEFAULT_LANGUAGE, typeof(LocalizationLibrary));
            www.assetBundle.Unload(false);
            InitLibrary();
        }
        catch
        {
            if (!isReloaded)
                StartCoroutine(ReloadFromStreamingAssets());
            else
            {
                if (callback != null) callback();
            }
            yield break;
        }

        if (callback != null) callback();
    }

    IEnumerator ReloadFromStreamingAssets()
    {
        Debug.Log("ReloadFromStreamingAssets");
        isReloaded = true;
        yield return StartCoroutine(CopyFromStreamingAssets());
        yield return StartCoroutine(LoadLibrary());
    }

    public void UpdateLibrary(string libraryURL, Action callback = null)
    {
        StartCoroutine(UpdateBundleCoroutine("https://" + libraryURL, callback));
    }

    IEnumerator UpdateBundleCoroutine(string libraryURL, Action callback)
    {
        int newVersion = 0;
        // The version is the digit run between an underscore and the unity3d suffix, so
        // ".../lib_42.unity3d" gives 42. With no digits, newVersion stays 0 and nothing is
        // downloaded.
        Regex libraryVersionRegex = new Regex("(?<=_)[0-9]{0,}(?=.unity3d)");
        Match libraryVersionRegexMatch = libraryVersionRegex.Match(libraryURL);
        string libraryVersionString = libraryVersionRegexMatch.ToString();
        Debug.Log(libraryVersionString);
        int.TryParse(libraryVersionString, out newVersion);
        int oldVersion = 0;
        int.TryParse(SettingsManager.GetSettingValue(SettingsManager.SETTINGS.libraryVersion), out oldVersion);

        Debug.Log("Library url: " + libraryURL);
        Debug.Log("Current version: " + oldVersion);
        Debug.Log("New version: " + newVersion);
        if (newVersion > oldVersion)
        {
            Debug.Log("Library update. New version: " + newVersion);
            WWW www = new WWW(libraryURL);
            yield return www;
            if (www.error == null)
            {
                try
                {
                    library = (LibraryAsset)www.assetBundle.Load("LibraryAsset", typeof(LibraryAsset));
                    localization = (LocalizationLibrary)www.assetBundle.Load("LocalizationLibrary_" + LocalizationLibrary.GetApplicationSystemLanguage(), typeof(LocalizationLibrary));
                    if (localization == null)
                        localization = (LocalizationLibrary)www.assetBundle.Load("LocalizationLibrary_" + LocalizationLibrary.DEFAULT_LANGUAGE, typeof(LocalizationLibrary));
                    www.assetBundle.Unload(false);
                    InitLibrary();
                    // The bytes and the new version are saved only after InitLibrary succeeds. Any
                    // exception skips both and is swallowed, leaving the cached file and stored
                    // version untouched, and the callback still runs.
                    File.WriteAllBytes(Application.persistentDataPath + "/Library/Library.unity3d", www.bytes);
                    SettingsManager.SetSettingValue(SettingsManager.SETTINGS.libraryVersion, newVersion.ToString());
                }
                catch { }
            }
            else
            {
                Debug.Log(www.error);
            }
        }

        if (callback != null) callback();
    }

    private void InitLibrary()
	{
		Debug.Log("InitLibrary");
		library.price.Init();
		library.location.Init();
		library.template.Init();
		library.cell.Init();
		library.boost.Init();
		library.skin.Init();
		library.buff.Init();
		library.controls.Init();
		library.quests.Init();
		library.bank.Init();
		library.platformAction.Init();
		localization.Init();
	}

	public void LoadLanguage(string language, Action callback = null)
	{
		StartCoroutine(LoadLanguageCoroutine(language, callback));
	}

	IEnumerator LoadLanguageCoroutine(string language, Action callback = null)
    {
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/Library/Library.unity3d");
        yield return www;
        try
        {
            // No fallback language is tried here. A missing asset throws into the catch, and the
            // callback runs either way.
            localization = (LocalizationLibrary)www.assetBundle.Load("LocalizationLibrary_" + language, typeof(LocalizationLibrary));
            www.assetBundle.Unload(false);
            if (localization == null)
                throw (new Exception("Localization load fail!"));
            localization.Init();
            if (callback != null) callback();
        }
        catch 
        {
            if (callback != null) callback();
        }
    }
    public void UpdateLibraryFromJSON(Action callback = null)
    {
        string url = "https://library.example/app-and/lib/?";
        url += ("authvars={");
        // authvars is percent-encoded JSON, {"platformId":1,"locale":"<lang>"}, with lang read
        // from settings.
        string platform = "%22platformId%22:1";
        string locale = "%22locale%22:%22" + SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang) + "%22";
        url += (platform + "," + locale);
        url += ("}");
        Debug.Log(url);
        string response = UrlRequest.GetResponse(url);

        JToken source = JObject.Parse(response);

        // A redirect answer repeats the same query under the path segment given by redirect.pid.
        // Only one redirect is followed.
        if (source["redirect"] != null)
		{
            url = "https://library.example/app-and/" + (string)source["redirect"]["pid"] + "/lib/?";
            url += ("authvars={");
            platform = "%22platformId%22:1";
            locale = "%22locale%22:%22" + SettingsManager.GetSettingValue(SettingsManager.SETTINGS.lang) + "%22";
            url += (platform + "," + locale);
            url += ("}");
            Debug.Log(url);
            response = UrlRequest.GetResponse(url);
            source = JObject.Parse(response);
		}

		// Localization is loaded first because LibraryLoader registers strings into it while
		// building the library. The callback runs only if both steps complete.
		LibraryLoader.LoadLocalization(source["response"]["locale"]["client"], (LocalizationLibrary loc) =>
		{
			localization = loc;
			LibraryLoader.LoadLibrary(source["response"], (LibraryAsset lib) =>
			{
				library = lib;
				InitLibrary();
				if (callback != null) callback();
			});
		});
	}
}
