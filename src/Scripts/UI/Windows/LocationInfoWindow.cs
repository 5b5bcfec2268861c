/*
 * Shows a location's pre-run window with its title, preview image, current level quest and toggles
 * for the buffs the caller offers, then starts the level with whichever buffs the player ticked.
 * Present must run with a level id and an int array of buff ids. It stores them, loads the
 * preview, turns on the matching buff toggles, and replaces the level quest when that quest is
 * completed or belongs to another location. A second tab, reached through topBtn, requests a
 * four-entry leaderboard and merges the player's own record into it; buffsBtn switches back.
 * hintState and buffsKV are keyed by GameObject names so that the hint and toggle listeners can
 * find their own entries, and selectedBuffs collects the ticked ids until Play.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Garmerel.UI;
using Garmerel.Server;
using static Garmerel.Server.Request;
using Garmerel.Utils;
using Newtonsoft.Json.Linq;

public class LocationInfoWindow : Window {

    [SerializeField]
    private Text title;

    [SerializeField]
    private Button playBtn;

    [SerializeField]
    private Button socialBtn;

    [SerializeField]
    private Button topBtn;

    [SerializeField]
    private Button buffsBtn;

    [SerializeField]
    private Button firstPlaceBtn;

    [SerializeField]
    private Button secondPlaceBtn;

    [SerializeField]
    private Button thirdPlaceBtn;

    [SerializeField]
    private Button fourthPlaceBtn;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Toggle coin;

    [SerializeField]
    private Toggle pepper;

    [SerializeField]
    private Toggle heart;

    [SerializeField]
    private Toggle goldHorseshoe;

    [SerializeField]
    private GameObject buffsPanel;

    [SerializeField]
    private GameObject topFriendsPanel;

    [SerializeField]
    private GameObject[] hintGOs;

    [SerializeField]
    private Text awardCount;

    [SerializeField]
    private Text questDescription;

    [SerializeField]
    private Image questIcon;

    [SerializeField]
    private Image preview;

    [SerializeField]
    private Text panelName;

    private int levelID;
    private int[] levelBuffs;
    private Dictionary<string, bool> hintState = new Dictionary<string, bool>();
    private Dictionary<string, int> buffsKV = new Dictionary<string, int>();
    private List<int> selectedBuffs = new List<int>();

    protected override void Initialize()
    {
        // InitHints fills hintState with Dictionary.Add, which throws on a repeated key, so hint
        // object names must be unique and this setup can run only once per instance.
        base.Initialize();
        InitHints();
        // Play uses whatever levelID the last Present set, and copies the current selection into a
        // new array.
        playBtn.onClick.AddListener(delegate() {
            SceneManager.instance.ShowLevel(levelID, selectedBuffs.ToArray());
        });
        socialBtn.onClick.AddListener(delegate () {
            SocialLogin();
        });
        topBtn.onClick.AddListener(delegate () {
            ShowTop();
        });
        buffsBtn.onClick.AddListener(delegate () {
            ShowBuffs();
        });
        closeBtn.onClick.AddListener(delegate () {
            Dismiss();
            // Closing from the level scene also returns to the main menu; in any other scene the
            // window is only dismissed.
            if (SceneManager.instance.scene == Scenes.LevelScene)
                SceneManager.instance.ShowMainMenu();
        });
        // Unauthorized players get the social login button and authorized players get the
        // leaderboard button; the other button is left in its prefab state.
        if (!SettingsManager.isAuthorized) {
            socialBtn.gameObject.SetActive(true);
        } else {
            topBtn.gameObject.SetActive(true);
        }
        // The icon is looked up by the runtime type name of bQuest, so each quest class maps to
        // one icon, while the award count comes from the quest's drop.
        questIcon.sprite = QuestManager.instance.GetQuestIcon(QuestManager.instance.currentLevelQuest.bQuest.GetType().ToString());
        questDescription.text = LocaleManager.instance.GetItem(QuestManager.instance.currentLevelQuest.bQuest.title);
        awardCount.text = QuestManager.instance.currentLevelQuest.bQuest.drop.count.ToString();
    }

    /// <summary>
    /// Rerolls the level quest while it is an ObstacleQuest for a different location, trying at
    /// most five times. For example, with levelID 5 and a quest for location 3, a new quest is
    /// generated and checked again. A non-obstacle quest or a matching location ends the loop, and
    /// after five mismatches the last generated quest is kept.
    /// </summary>
    private void CheckAvailableQuest () {
        bool isSet = false;
        int index = 0;
        // Only obstacle-quest checks advance index; any other quest type sets isSet and ends the
        // loop at once.
        while (!isSet && index < 5) {
            if (QuestManager.instance.currentLevelQuest.bQuest as ObstacleQuest != null) {
                if ((QuestManager.instance.currentLevelQuest.bQuest as ObstacleQuest).locationID != levelID) {
                    Debug.Log("cur locID = " + levelID + " questLocID = " + (QuestManager.instance.currentLevelQuest.bQuest as ObstacleQuest).locationID);
                    QuestManager.instance.GenerateNewLevelQuest();
                } else {
                    isSet = true;
                }
                index++;
            } else {
                isSet = true;
            }
        }
    }

    public override void Present(params object[] completion)
    {
        base.Present(completion);
        // completion[0] must be a boxed int and completion[1] an int[] (or null), or these casts
        // throw.
        levelID = (int)completion[0];
        title.text = LocaleManager.instance.GetItem(LocationLibrary.instance.GetItem(levelID).title);
        levelBuffs = (int[])completion[1];
        // The offered buff ids are also published through a static field on LevelController for
        // the level to read.
        LevelController.availableBuffsID = levelBuffs;
        LoadPreview();
        CheckAvailableBuffs();
        // A finished quest is replaced first, so CheckAvailableQuest then validates the new
        // quest's location.
        if (QuestManager.instance.currentLevelQuest.isCompleted) {
            QuestManager.instance.GenerateNewLevelQuest();
        }
        CheckAvailableQuest();
        // Present always opens on the buff-choosing tab title.
        panelName.text = LocaleManager.instance.GetItem("chooseBuff");
    }

    /// <summary>
    /// Loads the preview only from a locally cached asset bundle: staticUrl plus the bundle path,
    /// version 0 and the stored CRC, with the asset named "preview_" plus the level id. When it is
    /// not cached, a built-in placeholder sprite is used instead, so no download starts here.
    /// </summary>
    void LoadPreview()
    {
        LocationLibItem location = LocationLibrary.instance.GetItem(levelID);
        string url = string.Format("{0}{1}", Controls.instance.staticUrl, location.bundle.url);
        if (DLCManager.isCached(url, 0)) {
            StartCoroutine(DLCManager.DownloadAssetBundle(url, 0, Convert.ToUInt32(location.bundle.crc), "preview_" + levelID, delegate (UnityEngine.Object obj) {
                Texture2D tex = obj as Texture2D;
                preview.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
            }));
        } else {
            preview.sprite = Resources.Load<Sprite>("Previews/preview_1");
        }
    }

    /// <summary>
    /// Without internet only an alert is shown. Otherwise user data is saved first and the loading
    /// overlay stays up until a sign-in callback hides it.
    /// </summary>
    private void SocialLogin () {
        if (InternetHelper.Available()) {
            SceneManager.instance.ShowLoading();
            UserData.instance.Save();
            PlatformCurrent.SignIn(OnSignInSuccess, OnSignInFail);
        } else {
            WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertInternetErrorTitle"), LocaleManager.instance.GetItem("alertInternetErrorText"));
        }
    }

    /// <summary>
    /// After sign-in the window is dismissed and reopened with the same level and buffs, so it is
    /// rebuilt for the authorized state.
    /// </summary>
    void OnSignInSuccess(bool profileChange)
    {
        Dismiss();
        WindowsDelegate.instance.ShowLocationInfo(levelID, levelBuffs);
        SceneManager.instance.HideLoading();
    }

    /// <summary>
    /// A sync request error keeps this window open and shows a server alert. Any other failure
    /// reopens the window as on success, then shows the login error alert.
    /// </summary>
    void OnSignInFail(bool isSyncRequestError)
    {
        if (isSyncRequestError) {
            SceneManager.instance.HideLoading();
            WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertServerErrorTitle"), LocaleManager.instance.GetItem("alertServerErrorText"));
        } else {
            Dismiss();
            WindowsDelegate.instance.ShowLocationInfo(levelID, levelBuffs);
            SceneManager.instance.HideLoading();
            WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertFBErrorTitle"), LocaleManager.instance.GetItem("alertFBErrorText"));
        }
    }

    /// <summary>
    /// Maps each offered buff id to its toggle and sets it up. Ids outside the four handled buffs
    /// are ignored, and a null array leaves every toggle as the prefab set it.
    /// </summary>
    void CheckAvailableBuffs ()
    {
        if (levelBuffs == null) return;
        for (int i = 0; i < levelBuffs.Length; i++) {
            switch ((Buffs)levelBuffs[i]) {
                case Buffs.Coin:
                    InitBuff(coin.gameObject, levelBuffs[i]);
                    break;
                case Buffs.Gold_Horseshoe:
                    InitBuff(goldHorseshoe.gameObject, levelBuffs[i]);
                    break;
                case Buffs.Heart:
                    InitBuff(heart.gameObject, levelBuffs[i]);
                    break;
                case Buffs.Pepper:
                    InitBuff(pepper.gameObject, levelBuffs[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// Switches to the leaderboard tab at once and, only when online, requests the top four records
    /// for this level. The callback alone activates topFriendsPanel, so when offline the tab
    /// changes but no board appears.
    /// </summary>
    void ShowTop() {
        Action<ResponseStatus, JToken> callback = delegate (ResponseStatus status, JToken response) {
            // A late response is dropped if the window was destroyed (Unity's == null) or if the
            // player already went back to the buffs tab, which hides buffsBtn.
            if (this == null || !buffsBtn.gameObject.activeSelf) //is alive
                return;
            List<JToken> items = new List<JToken>();
            if (response["response"] != null) {
                foreach (JToken top in (JArray)response["response"]) {
                    // The player's own server entry is skipped because the local record is added
                    // from UserData below.
                    if ((string) top["platform_id"] == PlatformCurrent.GetUserId())
                        continue;
                    // Server entries carry only platform ids and distances; names and avatar URLs
                    // come from the matching friend data.
                    JToken friend =  FriendsManager.GetFriend((string) top["platform_id"]);
                    JObject item = new JObject();
                    item.Add("name", (string) friend["name"]);
                    item.Add("avatar", (string) friend["picture"]["data"]["url"]);
                    item.Add("record", (int) top["distance"]);
                    items.Add(item);
                }
            }
            JObject me = new JObject();
            me.Add("name", UserData.instance.firstName + " " + UserData.instance.lastName);
            me.Add("avatar", UserData.instance.avatar);
            me.Add("record", UserData.instance.locations.GetRecord(levelID));
            items.Add(me);
            // Sorts by record in descending order, so records 120, 300 and 50 become 300, 120 and
            // 50.
            items.Sort(delegate(JToken a, JToken b) {
                return (int) b["record"] - (int) a["record"];
            });
            // Only the first four ranks have slots. With four friends plus the player there are
            // five items, so the lowest one gets a null item and is skipped.
            for (int i = 0; i < items.Count; i++) {
                GameObject item = null;
                if (i == 0)
                    item = topFriendsPanel.transform.FindChild("1stPlace").gameObject;
                else if (i == 1)
                    item = topFriendsPanel.transform.FindChild("2ndPlace").gameObject;
                else if (i == 2)
                    item = topFriendsPanel.transform.FindChild("3rdPlace").gameObject;
                else if (i == 3)
                    item = topFriendsPanel.transform.FindChild("4rdPlace").gameObject;
                if (item == null)
                    continue;
                StartCoroutine(LoadFriend(item, (string)items[i]["avatar"], (string)items[i]["name"], (int) items[i]["record"]));
            }
            topFriendsPanel.SetActive(true);
            panelName.text = LocaleManager.instance.GetItem("BestPlayers");
        };
        if (InternetHelper.Available())
            RequestTop.Default(levelID, 4, callback);            
        topBtn.gameObject.SetActive(false);
        buffsBtn.gameObject.SetActive(true);
        buffsPanel.SetActive(false);
    }

    /// <summary>
    /// Reverses ShowTop's tab switch and restores the buff chooser title.
    /// </summary>
    void ShowBuffs() {
        topBtn.gameObject.SetActive(true);
        buffsBtn.gameObject.SetActive(false);
        topFriendsPanel.SetActive(false);
        buffsPanel.SetActive(true);
        panelName.text = LocaleManager.instance.GetItem("chooseBuff");
    }

    /// <summary>
    /// Records the toggle name and buff id pair that the toggle listener uses to map back to the
    /// buff. It then shows the owned count. For example, a count of 0 gives empty text, shows
    /// PlusBtn and hides Background, and the listener later treats a visible PlusBtn as "go buy".
    /// </summary>
    void InitBuff (GameObject go, int buffID) {
        buffsKV.Add(go.name, buffID);
        int count = UserData.instance.buffs.GetCount(buffID);
        go.SetActive(true);
        go.transform.FindChild("Description").FindChild("Text").GetComponent<Text>().text = BuffLibrary.instance.GetItem(buffID).description;
        go.transform.FindChild("Text").GetComponent<Text>().text = count > 0 ? count.ToString() : string.Empty;
        go.transform.FindChild("PlusBtn").gameObject.SetActive(count <= 0);
        go.transform.FindChild("Background").gameObject.SetActive(count > 0);
    }

    /// <summary>
    /// Every hint starts ready to show.
    /// </summary>
    void InitHints () {
        for (int i = 0; i < hintGOs.Length; i++)
            hintState.Add(hintGOs[i].name, true);
        AddHintListeners(hintGOs);
    }

    /// <summary>
    /// Objects with a Button become hint triggers, and objects with a Toggle but no Button become
    /// buff selectors; any other object gets no listener.
    /// </summary>
    void AddHintListeners(GameObject[] objs) {
        List<Button> buttons = new List<Button>();
        List<Toggle> toggles = new List<Toggle>();
        for (int i = 0; i < objs.Length; i++) {
            if (objs[i].GetComponent<Button>())
                buttons.Add(objs[i].GetComponent<Button>());
            else if (objs[i].GetComponent<Toggle>())
                toggles.Add(objs[i].GetComponent<Toggle>());
        }
        if (buttons.Count > 0) {
            foreach (var btn in buttons)
                btn.onClick.AddListener(delegate () {
                    Hint(btn.gameObject);
                });
        }
        if (toggles.Count > 0) {
            foreach (var tgl in toggles) {
                tgl.onValueChanged.AddListener(delegate (bool isOn) {
                    // If the player owns none of this buff (PlusBtn visible), toggling closes this
                    // window and opens the buffs panel instead of selecting anything.
                    if (tgl.transform.FindChild("PlusBtn").gameObject.activeSelf) {
                        Dismiss();
                        PanelsDelegate.instance.ShowBuffs();
                    } else if (isOn) {
                        // Ticking adds the buff id; unticking removes one occurrence only when it
                        // is present.
                        selectedBuffs.Add(buffsKV[tgl.gameObject.name]);
                    } else if (selectedBuffs.Contains(buffsKV[tgl.gameObject.name])) {
                        selectedBuffs.Remove(buffsKV[tgl.gameObject.name]);
                    }
                });
            }
        }
    }

    /// <summary>
    /// A hint fades in and is then locked; clicks are ignored until HintChecker fades it out three
    /// seconds later and unlocks it.
    /// </summary>
    void Hint(GameObject go) {
        if (hintState[go.name]) {
            hintState[go.name] = false;
            go.GetComponent<Garmerel.Components.Animation.Alpha>().FadeIn();
            StartCoroutine(HintChecker(3f, go));
        }
    }

    IEnumerator HintChecker(float callAfter, GameObject go) {
        yield return new WaitForSeconds(callAfter);
        go.GetComponent<Garmerel.Components.Animation.Alpha>().FadeOut();
        hintState[go.name] = true;
    }

    /// <summary>
    /// Downloads an image into questIcon with a bottom-left pivot, stopping silently on an empty
    /// URL or a download error.
    /// </summary>
    IEnumerator LoadingIcon(string url) {
        if (string.IsNullOrEmpty(url))
            yield break;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
            yield break;
        Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        questIcon.sprite = sprite;
    }

    /// <summary>
    /// The name and record are shown and the slot is activated before the avatar loads. On an empty
    /// URL or an error, Photo keeps its previous sprite.
    /// </summary>
    IEnumerator LoadFriend(GameObject go, string avatar, string name, int record) {
        Text nameText = go.transform.FindChild("Description").FindChild("Text").GetComponent<Text>();
        nameText.text = name;
        Text recordText = go.transform.FindChild("Scores").GetComponent<Text>();
        recordText.text = record.ToString();
        go.SetActive(true);

        if (string.IsNullOrEmpty(avatar))
            yield break;
        WWW www = new WWW(avatar);
        yield return www;
        if (www.error != null)
            yield break;
        Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        Image avatarImage = go.transform.FindChild("Photo").GetComponent<Image>();
        avatarImage.sprite = sprite;
    }
}
