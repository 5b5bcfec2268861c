/*
 * Keeps the player's persistent profile: currencies, boost levels, buffs, skins and location
 * records, each held in a small class with load and ToJson methods. UserData is one shared
 * instance, and Init must run before any part is used. Save writes every part, plus quest data and
 * profile fields, as one JSON string to PlayerPrefs under a platform_id key; LoadFromSave rebuilds
 * the parts from that string. LoadFromServer merges server sections into the existing parts, and
 * the static *ForSync methods return one section of a stored save as a JSON string. Price
 * describes a cost per currency name, which PlayerMoneyData checks and subtracts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

/// <summary>
/// Upgrade level per boost id; an id never upgraded reads as level 0.
/// </summary>
public class PlayerBoostsData{

    Dictionary<int, int> boosts = new Dictionary<int, int>();

    public int GetCurrentLevel(int id){
        if(boosts.ContainsKey(id)){
            return boosts[id];
        }
        return 0;
    }

    /// <summary>
    /// Increments the level and caps it at 10, so an unknown id becomes 1 and level 10 stays 10.
    /// </summary>
    public void Upgrade(int id){
        int level = 0;
        if(boosts.ContainsKey(id)){
            level = boosts[id];
        }
        boosts[id] = level+1;
        if(boosts[id] > 10){
            boosts[id] = 10;
        }
    }

    /// <summary>
    /// Overwrites the level for each key in the source; entries missing from it keep their current
    /// level. Convert.ToInt32 accepts the string values that ToJson writes.
    /// </summary>
    public void LoadFromSave(JToken source){
        var data = JObject.Parse(source.ToString());
        foreach(var jo in data){
            var lvl = Convert.ToInt32(jo.Value);
            var id = Convert.ToInt32(jo.Key);
            boosts[id] = lvl;
        }
    }

    /// <summary>
    /// Ids and levels are both written as strings.
    /// </summary>
    public JObject ToJson(){
        JObject json = new JObject();

        foreach(var b in boosts){
            var id  = b.Key.ToString();
            var lvl = b.Value.ToString();
            json.Add(id,lvl);
        }

        return json;
    }
}

public class PlayerBuffsData{

    Dictionary<int,int> buffs = new Dictionary<int, int>();

    /// <summary>
    /// Seeds every buff in BuffLibrary with 0, so BuffLibrary must be loaded before construction.
    /// </summary>
    public PlayerBuffsData(){
        foreach (var b in BuffLibrary.instance.items) {
            buffs.Add(b.id, 0);
        }
    }

    /// <summary>
    /// Indexes the dictionary directly, so an id that is neither in the library nor in the save
    /// throws KeyNotFoundException.
    /// </summary>
    public int  GetCount(int buffID){
        return buffs[buffID];
    }

    /// <summary>
    /// Clamps the result at zero; example: a count of 2 with a delta of -5 ends at 0. The id must
    /// already exist.
    /// </summary>
    public void AddCount(int buffID,int count){
        buffs[buffID] += count;
        if(buffs[buffID] < 0){
            buffs[buffID] = 0;
        }
    }

    /// <summary>
    /// Ids with a positive count, in dictionary enumeration order.
    /// </summary>
    public List<int> GetAvailableBuff(){
        List<int> list = new List<int>();
        foreach (var b in buffs) {
            if (b.Value > 0) {
                list.Add(b.Key);
            }
        }
        return list;
    }

    /// <summary>
    /// Saved ids are added or overwritten; seeded ids missing from the save stay at 0.
    /// </summary>
    public void LoadFromSave(JToken source){
        var data = JObject.Parse(source.ToString());
        foreach (var jo in data){
            var id    = Convert.ToInt32(jo.Key);
            var count = Convert.ToInt32(jo.Value);
            buffs[id] = count;
        }
    }
    public JObject ToJson(){
        JObject json = new JObject();

        foreach(var b in buffs){
            var id    = b.Key.ToString();
            var count = b.Value.ToString();
            json.Add(id,count);
        }

        return json;
    }
}

public class PlayerLocationData{
    /// <summary>
    /// Best score per location id.
    /// </summary>
    private Dictionary<int, int> locations = new Dictionary<int, int>();
    private List<int> unlocked = new List<int>();

    /// <summary>
    /// Keeps the maximum; example: with 3 stored, SetRecord 2 keeps 3 and SetRecord 5 stores 5.
    /// </summary>
    public void SetRecord(int locationId, int record){
        if(locations.ContainsKey(locationId)){
            if(locations[locationId] < record){
                locations[locationId] = record;
            }
        }else{
            locations[locationId] = record;
        }
    }

    public int GetRecord(int id){
        if(locations.ContainsKey(id)){
            return locations[id];
        }
        return 0;
    }

    public void Unlock(int id){
        if (!unlocked.Contains(id)) {
            unlocked.Add(id);
        }  
    }

    public bool CheckUnlock(int id){
        return unlocked.Contains(id);
    }

    /// <summary>
    /// Expects a "records" object mapping id to score and an "unlocks" array of ids. Records are
    /// overwritten directly here rather than kept at the maximum as in SetRecord.
    /// </summary>
    public void LoadFromSave(JToken source){
        var data = JObject.Parse(source.ToString());
        var records = (JObject)data["records"];
        foreach(var jo in records){
            var rec = Convert.ToInt32(jo.Value);
            var id = Convert.ToInt32(jo.Key);
            locations[id] = rec;
        }

        var ids = (JArray)data["unlocks"];
        foreach (var jo in ids) {
            unlocked.Add((int)jo);
        }
    }
    /// <summary>
    /// Records are written as string values under string ids, next to the unlock id array.
    /// </summary>
    public JObject ToJson(){

        JObject rec = new JObject();
        foreach (var l in locations) {
            var id = l.Key.ToString();
            var data = l.Value.ToString();
            rec.Add(id,data);
        }

        JArray unlocks = new JArray();
        foreach(var id in unlocked){
            unlocks.Add(id);
        }

        JObject json = new JObject {
            { "records", rec },
            { "unlocks", unlocks }
        };
        return json;
    }
}

/// <summary>
/// Currency counts keyed by name, seeded to 0 for every PriceLibrary item. onMoneyChange fires
/// after Load, either AddCount and a successful SubtractMoney(Currency), but not after LoadFromSave
/// alone.
/// </summary>
public class PlayerMoneyData{

    public delegate void MoneyChangeDelegate();

    public MoneyChangeDelegate onMoneyChange;

    Dictionary<string, int> counts = new Dictionary<string, int>();

    public PlayerMoneyData(){
        foreach (var p in PriceLibrary.instance.items) {
            counts.Add(p.name, 0);
        }
    }

    /// <summary>
    /// Same as LoadFromSave, but also notifies listeners.
    /// </summary>
    public void Load(JToken source){
        LoadFromSave(source);
        if(onMoneyChange != null){
            onMoneyChange();
        }
    }
    public void LoadFromSave(JToken source){
        var data = JObject.Parse(source.ToString());
        foreach(var jo in data){
            var count = Convert.ToInt32(jo.Value);
            counts[jo.Key] = count;
        }
    }

    public int GetCount(PriceLibItem currency){
        return GetCount(currency.name);
    }

    /// <summary>
    /// Unknown currency names read as 0.
    /// </summary>
    public int GetCount(string currencyName){
        if (counts.ContainsKey(currencyName)) {
            return counts[currencyName];
        }
        return 0;
    }

    /// <summary>
    /// The name must already be a key. A negative delta subtracts with no lower bound, and each
    /// call notifies listeners.
    /// </summary>
    public void AddCount(string currency,int delta){
        counts[currency] += delta;
        if(onMoneyChange != null){
            onMoneyChange();
        }
    }

    /// <summary>
    /// Reports the amount to the accumulate quest as a gain before adding it. Diamonds map to
    /// CURRENCY[0] and Moneys to CURRENCY[1]; any other value still reports and notifies but
    /// changes no count.
    /// </summary>
    public void AddCount(Currency currency,int count){
        QuestManager.instance.ReportAccumulateQuest(true, count);
        if(currency == Currency.Diamonds){
            counts[PriceLibrary.CURRENCY[0]] += count;
        }else if(currency == Currency.Moneys){
            counts[PriceLibrary.CURRENCY[1]] += count;
        }
        if(onMoneyChange != null){
            onMoneyChange();
        }
    }

    /// <summary>
    /// True when every currency in the price has at least its amount; a price key missing from
    /// counts throws.
    /// </summary>
    public bool TestCovers(Price price){
        foreach(var key in price.counts.Keys){
            if(counts[key] < price.GetCount(key)){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Does no balance check of its own, so it belongs after a successful TestCovers. It goes
    /// through AddCount(string), so listeners fire once per currency and no quest report is made.
    /// </summary>
    public void SubtractMoney(Price price){
        foreach(var key in price.counts.Keys){
            AddCount(key,-price.GetCount(key));
        }
    }

    /// <summary>
    /// Subtracts only when the balance covers count; example: with 5 diamonds, a request for 7
    /// returns false and changes nothing. On success it reports a spend and notifies listeners.
    /// </summary>
    public bool SubtractMoney(Currency currency,int count){
        if(currency == Currency.Diamonds && counts[PriceLibrary.CURRENCY[0]] >= count){
            counts[PriceLibrary.CURRENCY[0]] -= count;
        }else if(currency == Currency.Moneys && counts[PriceLibrary.CURRENCY[1]] >= count){
            counts[PriceLibrary.CURRENCY[1]] -= count;
        }else{
            return false;
        }
        QuestManager.instance.ReportAccumulateQuest(false, count);
        if(onMoneyChange != null){
            onMoneyChange();
        }
        return true;
    }

    public JObject ToJson(){
        JObject data = new JObject();
        foreach(var c in counts){
            var name = c.Key.ToString();
            var count = c.Value.ToString();
            data.Add(name,count);
        }

        return data;
    }
}

public class PlayerSkinsData{
    int currentSkin;
    /// <summary>
    /// Skin owned from the start and selected first.
    /// </summary>
    const int DEFAULT_SKIN = 2;

    List<int> skins = new List<int>();

    public PlayerSkinsData(){
        skins.Add(DEFAULT_SKIN);
        currentSkin = DEFAULT_SKIN;
    }

    public void AddNewSkin(int skinId){
        if(skins.IndexOf(skinId) < 0){
            skins.Add(skinId);
        }
    }

    public void SetSkin(int skinId){
        currentSkin = skinId;
    }

    public int GetCurrentSkin(){
        return currentSkin;
    }

    /// <summary>
    /// Returns a copy, so changing it does not alter the owned skins.
    /// </summary>
    public List<int> GetAvailableSkins(){
        return new List<int>(skins);
    }

    /// <summary>
    /// Adds saved ids without duplicates, so the default skin stays owned, then sets the selected
    /// skin from "current".
    /// </summary>
    public void LoadFromSave(JToken source){
        var data = JObject.Parse(source.ToString());
        foreach(var id in (JArray)data["ids"]){
            AddNewSkin((int)id);
        }
        currentSkin = (int)data["current"];
    }

    public JObject ToJson(){
        JObject data = new JObject();

        JArray sArr = new JArray();
        foreach(var s in skins){
            sArr.Add(s);
        }

        data.Add("ids",sArr);
        data.Add("current",currentSkin);

        return data;
    }
}


/// <summary>
/// Serializable cost in one or more currencies; defaultCurrency holds the last currency set.
/// </summary>
[Serializable]
public class Price{

    [SerializeField]
    string defaultCurrency;
    [SerializeField]
    public PriceDict.StringIntDict counts;

    public Price(JToken source = null){
        counts = new PriceDict.StringIntDict();

        // A null token or an empty JSON array means no cost, leaving counts empty.
        if(source == null || source.ToString() == "[]"){
            return;
        }

        // Reads only the names listed in CURRENCY, in that order, so defaultCurrency ends as the
        // last one present in the token.
        foreach(var c in PriceLibrary.CURRENCY){
            if(source[c] == null)
                continue;
            SetManual(c,(int)source[c]);
        }
    }

    public void SetManual(string currency,int count){
        counts.Set(currency,count);
        defaultCurrency = currency;
    }

    public void SetManual(int currencyId,int count){
        // Id 1 selects CURRENCY[0]; any other id selects CURRENCY[1].
        string name = currencyId == 1 ? PriceLibrary.CURRENCY[0] : PriceLibrary.CURRENCY[1];

        counts.Set(name,count);
        defaultCurrency = name;
    }

    /// <summary>
    /// Amount in CURRENCY[0] if it is non-zero, otherwise the amount in CURRENCY[1]; example: 0 and
    /// 50 give 50.
    /// </summary>
    public int count{
        get{  return counts.GetValue(PriceLibrary.CURRENCY[0]) != 0 ? counts.GetValue(PriceLibrary.CURRENCY[0]) : counts.GetValue(PriceLibrary.CURRENCY[1]);   }
    }

    public int GetCount(string currency){
        return (counts.GetValue(currency) != 0 ? counts.GetValue(currency) : 0);
    }
}


namespace PriceDict{

    [Serializable]
    public class StringIntDict : SerializeDictionary<string, int, StringIntPair>{
        public StringIntDict() : base() {
        }

        /// <summary>
        /// Wraps the key and value in a StringIntPair for the base Set.
        /// </summary>
        public void Set(string key, int value){
            Set(new StringIntPair(key, value));
        }
    }

    [Serializable]
    public class StringIntPair : SerializeKeyAndValue<string, int>{
        public StringIntPair(string key, int value) : base(key, value){
        }
    }
}

public class UserData {

    public string firstName;
    public string lastName;
    public string avatar;
    public int    lastEnterDay;
    public bool   isRated;
    public int    lastShowRateApp;

    public PlayerMoneyData     money { get; private set; }
    public PlayerBoostsData    boosts { get; private set; }
    public PlayerSkinsData     skins { get; private set; }
    public PlayerBuffsData     buffs { get; private set; }
    public PlayerLocationData  locations { get; private set; }

    /// <summary>
    /// Guards Init; Clean clears it to force a rebuild.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Created when the type initializes; its parts stay null until Init runs.
    /// </summary>
    static readonly UserData _instance = new UserData();
    public static UserData instance { get { return _instance; } }

    /// <summary>
    /// Creates all five parts once; later calls do nothing until Clean resets isInit. The money and
    /// buff parts read PriceLibrary and BuffLibrary, so those must be ready first.
    /// </summary>
    public void Init(){
        if (!isInit) {
            isInit          = true;
            money           = new PlayerMoneyData();
            boosts          = new PlayerBoostsData();
            skins           = new PlayerSkinsData();
            buffs           = new PlayerBuffsData();
            locations       = new PlayerLocationData();
        }
    }

    /// <summary>
    /// Replaces every part with a fresh one through Clean, then parses the stored save. A save must
    /// exist under the platform_id key; HasLocalCopy tests for it.
    /// </summary>
    public void LoadFromSave(){
        Debug.Log("LoadFromSave");
        Clean();

        var platformStr = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
        var idStr       = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);

        var saveStr     = PlayerPrefs.GetString(platformStr+"_"+idStr);

        var data        = JObject.Parse(saveStr);

        ParseData(data);
    }

    /// <summary>
    /// Merges server sections into the current parts without clearing them, and each section is
    /// optional. Money goes through Load so listeners hear of it. Location scores pass through
    /// SetRecord, so they can only raise a record: a local 7 and a server 5 keep 7.
    /// </summary>
    public void LoadFromServer(JToken data){
        if (data == null || !data.HasValues) {
            return;
        }
        if (data["currency"] != null) {
            money.Load(data["currency"]);
        }
        if (data["boost"] != null) {
            boosts.LoadFromSave(data["boost"]);
        }
        if (data["buff"] != null) {
            buffs.LoadFromSave(data["buff"]);
        }
        if (data["skin"] != null) {
            skins.LoadFromSave(data["skin"]);
        }
        if (data["location"] != null) {
            foreach (var r in data["location"]) {
                locations.SetRecord((int)r["id"], (int)r["score"]);
            }
        }
    }

    /// <summary>
    /// All part sections must be present. The profile fields are optional and keep their current
    /// values when missing.
    /// </summary>
    private void ParseData(JObject data){
        money.LoadFromSave(data["money"]);
        boosts.LoadFromSave(data["boosts"]);
        skins.LoadFromSave(data["skins"]);
        buffs.LoadFromSave(data["buffs"]);
        locations.LoadFromSave(data["locations"]);
        QuestManager.instance.LoadFromSave(data["quests"]);

        if (data.GetValue("firstName") != null) {
            firstName = (string)data.GetValue("firstName");
        }
        if (data.GetValue("lastName") != null) {
            lastName = (string)data.GetValue("lastName");
        }
        if (data.GetValue("avatar") != null) {
            avatar = (string)data.GetValue("avatar");
        }
        if (data.GetValue("lastEnterDay") != null) {
            lastEnterDay = (int)data.GetValue("lastEnterDay");
        }
        if (data.GetValue("isRated") != null) {
            isRated = (bool)data.GetValue("isRated");
        }
        if (data.GetValue("lastShowRateApp") != null) {
            lastShowRateApp = (int)data.GetValue("lastShowRateApp");
        }
    }

    public void Save(){
        Debug.Log("User save");
        var data = MakeJsonData();
        SaveData(data);
    }

    /// <summary>
    /// These keys must match the ones read in ParseData and in the *ForSync methods.
    /// </summary>
    string MakeJsonData(){
        JObject save = new JObject {
            { "money", money.ToJson() },
            { "boosts", boosts.ToJson() },
            { "skins", skins.ToJson() },
            { "buffs", buffs.ToJson() },
            { "locations", locations.ToJson() },
            { "quests", QuestManager.instance.QuestsToJson() },
            { "firstName", firstName },
            { "lastName", lastName },
            { "avatar", avatar },
            { "lastEnterDay", lastEnterDay },
            { "isRated", isRated },
            { "lastShowRateApp", lastShowRateApp }
        };

        return save.ToString();
    }

    void SaveData(string data){
        var platformStr = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
        var idStr       = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);

        PlayerPrefs.SetString(platformStr+"_"+idStr, data);
        // Writes the preferences to disk right away instead of waiting for application exit.
        PlayerPrefs.Save();
    }

    public static bool HasLocalCopy(){
        var platformStr = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.platform);
        var idStr       = SettingsManager.GetSettingValue(SettingsManager.SETTINGS.id);
        return PlayerPrefs.HasKey(platformStr+"_"+idStr);
    }
    /// <summary>
    /// Rebuilds every part but carries the money listener over, so subscribers keep receiving
    /// updates after a reload.
    /// </summary>
    private void Clean(){
        var onMoneyChange = money.onMoneyChange;
        isInit = false;
        Init();
        money.onMoneyChange = onMoneyChange;
    }

    /// <summary>
    /// Logs a message and returns null when no save exists under the key.
    /// </summary>
    static JObject GetSave(string platform,string id){
        if(!PlayerPrefs.HasKey(platform+"_"+id)){
            Debug.Log("User "+platform+"_"+id + " not found!");
            return null;
        }

        var saveStr = PlayerPrefs.GetString(platform + "_" + id);
        var save    = JObject.Parse(saveStr);

        return save;
    }

    /// <summary>
    /// Returns the stored money section as a JSON string, or string.Empty when there is no save;
    /// the boost and buff versions below work the same way.
    /// </summary>
    public static string MoneyForSync(string platform,string id){
        var save = GetSave(platform,id);

        if(save == null){
            return string.Empty;
        }

        var moneyToken = save["money"];
        var data       = JObject.Parse(moneyToken.ToString());
        var nd         = new JObject ();

        foreach(var jo in data){
            nd.Add(jo.Key,jo.Value);
        }

        return nd.ToString();
    }

    public static string BoostForSync(string platform,string id){
        var save = GetSave(platform,id);

        if(save == null){
            return string.Empty;
        }

        var boostToken = save["boosts"];
        var data       = JObject.Parse(boostToken.ToString());
        var nd         = new JObject ();

        foreach(var jo in data){
            nd.Add(jo.Key,jo.Value);
        }

        return nd.ToString();
    }

    public static string BuffForSync(string platform,string id){
        var save = GetSave(platform,id);

        if(save == null){
            return string.Empty;
        }

        var buffToken = save["buffs"];
        var data       = JObject.Parse(buffToken.ToString());
        var nd         = new JObject ();

        foreach(var jo in data){
            nd.Add(jo.Key,jo.Value);
        }

        return nd.ToString();
    }

    public static string SkinForSync(string platform,string id){
        var save = GetSave(platform,id);

        if(save == null){
            return string.Empty;
        }

        return save["skins"].ToString();
    }

    /// <summary>
    /// Turns the records object into an array of id/score objects, the shape LoadFromServer reads
    /// under "location". Example: {"4":"12"} becomes [{"id":"4","score":"12"}].
    /// </summary>
    public static string LocationForSync(string platform,string id){
        var save = GetSave(platform,id);

        if(save == null){
            return string.Empty;
        }

        var rec  = save["locations"]["records"];
        var data = JObject.Parse(rec.ToString());
        var nd   = new JArray ();

        foreach(var jo in data){
            var r = new JObject ();
            r.Add("id",jo.Key);
            r.Add("score",jo.Value);
            nd.Add(r);
        }

        return nd.ToString();
    }

}
