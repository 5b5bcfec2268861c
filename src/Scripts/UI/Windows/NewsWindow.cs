/*
 * Shows a news item (title, button caption and a picture loaded from staticUrl plus its path) and
 * runs an optional callback when the item is closed or followed. completion[0] must be NewsData
 * and completion[1] an Action or null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Garmerel.UI;

public class NewsWindow : Window {
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Text buttonTitle;

    [SerializeField]
    private Button gotoBtn;

    [SerializeField]
    private Image picture;

    private System.Action callback;
    private NewsData data;

    protected override void Initialize()
    {
        closeBtn.onClick.AddListener(delegate () {
            Dismiss();
            if (callback != null)
                callback();
        });
        gotoBtn.onClick.AddListener(delegate () {
            GoTo();
        });
    }

    public override void Present(params object[] completion)
    {
        base.Present(completion);
        data = (NewsData) completion[0];
        callback = (System.Action) completion[1];
        title.text = data.title;
        buttonTitle.text = data.buttonTitle;
        StartCoroutine(LoadPicture(data.pictureURL));
    }

    IEnumerator LoadPicture(string url) {
        // pictureURL is relative to staticUrl; on a download error the picture keeps its current
        // sprite.
        WWW www = new WWW(Controls.instance.staticUrl+url);
        yield return www;
        if (www.error != null)
            yield break;
        Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        picture.sprite = sprite;
    }

    /// <summary>
    /// "link" opens data.link. "bank" and "market" only dismiss and run the callback. Any other
    /// target dismisses without running the callback.
    /// </summary>
    void GoTo() {
        switch(data.target) {
            case "link":
                Dismiss();
                Application.OpenURL(data.link);
                if (callback != null)
                    callback();
                break;
            case "bank":
                Dismiss();
                if (callback != null)
                    callback();
                break;
            case "market":
                Dismiss();
                if (callback != null)
                    callback();
                break;
            default:
                Dismiss();
                break;
        }
    }
}
