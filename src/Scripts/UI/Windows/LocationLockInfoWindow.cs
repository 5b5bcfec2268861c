/*
 * Explains why a location is locked and offers two ways on: go to the location that unlocks it, or
 * buy it. Present takes the location id, reads its unlock requirement (a prerequisite location and
 * a count) and its price, fills the texts and wires the buttons. Each route forward reopens a
 * window through WindowsDelegate, and an unlocked location is shown with all four buffs offered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Garmerel.UI;
using Garmerel.Utils;

public class LocationLockInfoWindow : Window {

    [SerializeField]
    private Text title;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Image locationImage;

    [SerializeField]
    private Button buyBtn;

    [SerializeField]
    private Text buyBtnTitle;

    [SerializeField]
    private Image BuyBtnImage;

    [SerializeField]
    private Button gotoBtn;

    [SerializeField]
    private Text unlockDescription;

    [SerializeField]
    private Text buyDescription;

    private LocationLibItem locationLib;

    protected override void Initialize()
    {
        base.Initialize();
    }

    public override void Present(params object[] completion)
    {
        base.Present(completion);
        // completion[0] must be a boxed int location id.
        locationLib = LocationLibrary.instance.GetItem((int) completion[0]);
        LocationLibItem prevLib = LocationLibrary.instance.GetItem(locationLib.unlockData.locationId);
        title.text = LocaleManager.instance.GetItem(locationLib.title);
        string desc = LocaleManager.instance.GetItem("unlockDesc");
        // Fills the localized template; a count of 500 turns "{count}" into "500", and
        // "{location}" becomes the prerequisite's localized title.
        desc = desc.Replace("{count}", locationLib.unlockData.count.ToString());
        desc = desc.Replace("{location}", LocaleManager.instance.GetItem(prevLib.title));
        unlockDescription.text = desc;
        buyDescription.text = LocaleManager.instance.GetItem("buyLocationDesc");
        buyBtnTitle.text = locationLib.unlockPrice.count.ToString();
        // Uses icons[0] when the price includes the first currency and icons[1] otherwise.
        BuyBtnImage.sprite = locationLib.unlockPrice.GetCount(PriceLibrary.CURRENCY[0]) > 0 ? BankManager.instance.icons[0] : BankManager.instance.icons[1];
        LoadPreview();
        closeBtn.onClick.AddListener(delegate () {
            Dismiss();
        });
        gotoBtn.onClick.AddListener(delegate () {
            Dismiss();
            // Opens the prerequisite's info only when the player's record there reaches that
            // location's own unlockData.count; otherwise it shows the prerequisite's lock window,
            // which walks back along the chain.
            int count = UserData.instance.locations.GetRecord(prevLib.id);
            if (count >= prevLib.unlockData.count)
                WindowsDelegate.instance.ShowLocationInfo(prevLib.id, new int[] { (int)Buffs.Coin, (int)Buffs.Gold_Horseshoe, (int)Buffs.Heart, (int)Buffs.Pepper });
            else
                WindowsDelegate.instance.ShowLocationLockInfo(prevLib.id, null);
        });
        buyBtn.onClick.AddListener(delegate () {
            // Money is checked before it is subtracted. After the unlock, this window is replaced
            // by the location's info window; without enough money only an alert appears and the
            // window stays open.
            bool hasMoney = UserData.instance.money.TestCovers(locationLib.unlockPrice);
            if (hasMoney) {
                UserData.instance.money.SubtractMoney(locationLib.unlockPrice);
                UserData.instance.locations.Unlock(locationLib.id);
                Dismiss();
                WindowsDelegate.instance.ShowLocationInfo(locationLib.id, new int[] { (int)Buffs.Coin, (int)Buffs.Gold_Horseshoe, (int)Buffs.Heart, (int)Buffs.Pepper });
            } else {
                WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertHasNoCurrencyTitle"), LocaleManager.instance.GetItem("alertHasNoCurrencyText"));
            }
        });
    }

    /// <summary>
    /// Uses the cached asset bundle preview when there is one and the built-in placeholder
    /// otherwise, so nothing is downloaded here.
    /// </summary>
    void LoadPreview()
    {
        string url = string.Format("{0}{1}", Controls.instance.staticUrl, locationLib.bundle.url);
        if (DLCManager.isCached(url, 0)) {
            StartCoroutine(DLCManager.DownloadAssetBundle(url, 0, Convert.ToUInt32(locationLib.bundle.crc), "preview_" + locationLib.id, delegate (UnityEngine.Object obj) {
                Texture2D tex = obj as Texture2D;
                locationImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
            }));
        } else {
            locationImage.sprite = Resources.Load<Sprite>("Previews/preview_1");
        }
    }
}
