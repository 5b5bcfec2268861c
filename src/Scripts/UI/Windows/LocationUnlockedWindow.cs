/*
 * Announces the location that the level just played unlocks, showing its preview and offering a
 * Facebook share. Present finds the location whose unlock prerequisite is LevelController.id and
 * loads its preview. Share builds an Open Graph object from a random wallpost template and posts
 * it through FB.API, and the window closes once the API answers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garmerel.UI;
using Garmerel.Utils;
using Newtonsoft.Json.Linq;
using Facebook;
using PFExtensions;

public class LocationUnlockedWindow : Window {

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Button shareBtn;

    [SerializeField]
    private Image preview;

    private int nextLevelId;

    void Awake ()
    {
        closeBtn.onClick.AddListener(delegate () {
            Close();
        });
        shareBtn.onClick.AddListener(delegate {
            // Title, picture and description are locale keys; the picture value is appended to
            // staticUrl to form the image URL.
            PlatformActionLibItem lib = PlatformActionLibrary.instance.GetItem(PlatformActionLibrary.OPEN_LOCATION);
            PlatformActionWallpost wallpost = lib.wallpost.GetRandomElement();
            JObject data = CreateJObject(LocaleManager.instance.GetItem(wallpost.title), Controls.instance.staticUrl + LocaleManager.instance.GetItem(wallpost.picture), LocaleManager.instance.GetItem(wallpost.description), "https://play.google.com/store/apps/details?id=com.garmerel.barunner");
            WallPost("location", "me/barunner:open", data.ToString());
        });
    }

    public override void Present(params object[] completion)
    {
        base.Present(completion);
        GetNextLevel();
        LoadPreview();
    }

    /// <summary>
    /// If several locations list this level as their prerequisite, the last one wins; if none do,
    /// nextLevelId keeps its previous value.
    /// </summary>
    void GetNextLevel() {
        foreach (var lib in LocationLibrary.instance.items) {
            if (lib.unlockData.locationId == LevelController.id) {
                nextLevelId = lib.id;
            }
        }
    }

    void LoadPreview()
    {
        LocationLibItem location = LocationLibrary.instance.GetItem(nextLevelId);
        string url = string.Format("{0}{1}", Controls.instance.staticUrl, location.bundle.url);
        if (DLCManager.isCached(url, 0)) {
            StartCoroutine(DLCManager.DownloadAssetBundle(url, 0, Convert.ToUInt32(location.bundle.crc), "preview_" + location.id, delegate (UnityEngine.Object obj) {
                Texture2D tex = obj as Texture2D;
                preview.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
            }));
        } else {
            // When the bundle is not cached, a download placeholder is shown rather than fetching
            // anything.
            preview.sprite = Resources.Load<Sprite>("Previews/preview_download");
        }
    }
    
    /// <summary>
    /// Marks the post as explicitly shared unless nameObj is "friend", passes the object JSON under
    /// the nameObj key with EVERYONE privacy, and closes the window whatever the API result.
    /// </summary>
    void WallPost(string nameObj, string query, string data)
    {
        Debug.Log("DATA: " + data);
        var parameters = new Dictionary<string, string>();
        string sExplicit = nameObj == "friend" ? "false" : "true";
        parameters["fb:explicitly_shared"] = sExplicit;
        parameters[nameObj] = data;
        parameters["privacy"] = new JObject { { "value", "EVERYONE" } }.ToString();
        FB.API(query, HttpMethod.POST, delegate (FBResult res) {
            Debug.Log(res.Text);
            Close();
        }, parameters);
    }

    JObject CreateJObject(string title, string image, string desc, string url)
    {
        return new JObject {
                            { "og:title", title},
                            { "og:image", image},
                            { "og:description", desc},
                            { "og:url", @url }
        };
    }

    void Close() {
        Dismiss();
    }
}
