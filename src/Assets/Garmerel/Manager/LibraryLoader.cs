/*
 * Turns a JSON library description into a LibraryAsset and a LocalizationLibrary using
 * Newtonsoft.Json. LoadLocalization has to run first. It creates the shared static localization
 * object, and most loaders write display strings into it under generated keys such as
 * "boost_5_title", keeping only the key on the item. LoadLibrary then creates a fresh static
 * library asset and fills each sub-library from the matching child of the source token. It reads
 * the client controls last, because LoadControls writes straight into that static asset. Both
 * entry points run synchronously and hand their result to the callback before returning.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Garmerel.Extension;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public static class LibraryLoader
{
	/// <summary>
	/// Replaced by every LoadLibrary call; LoadControls writes into whatever instance is stored
	/// here, so it must already be set.
	/// </summary>
	private static LibraryAsset library;
	/// <summary>
	/// Set only by LoadLocalization. Until then, any loader that calls localization.dict.Set throws
	/// a NullReferenceException, so localization has to be loaded before the library.
	/// </summary>
	private static LocalizationLibrary localization;

	/// <summary>
	/// Each section is looked up by a fixed key and then enumerated or indexed by its loader, so a
	/// missing section makes that loader throw. A null callback is skipped, and otherwise the
	/// callback receives the same instance held in the static field.
	/// </summary>
	public static void LoadLibrary(JToken source, Action<LibraryAsset> callback)
	{
		Debug.Log("LoadLibary");
		library = ScriptableObject.CreateInstance<LibraryAsset>();
		library.price = LoadPrice(source["price"]);
		library.location = LoadLocation(source["location"]);
		library.cell = LoadCell(source["cell"]);
		library.template = LoadTemplate(source["template"]);
		library.boost = LoadBoosts(source["boost"]);
		library.skin = LoadSkin(source["skin"]);
		library.buff = LoadBuff(source["buff"]);
		library.quests = LoadQuests(source["quest"]);
		library.bank = LoadBank(source["bank"]);
		library.platformAction = LoadPlatformAction(source["platformAction"]);
		// The controls come from the nested control.client object and are assigned onto library
		// rather than returned, which is why this call comes after library is created.
		LoadControls(source["control"]["client"]);

		if (callback != null) callback(library);
	}

	/// <summary>
	/// Keeps only each entry's id, stored as the item's name; no other field of a price entry is
	/// read.
	/// </summary>
	static PriceLibrary LoadPrice(JToken source)
	{
		PriceLibrary priceLibrary = new PriceLibrary();
		priceLibrary.items = new List<PriceLibItem>();
		foreach (var item in source)
		{
			PriceLibItem priceLibItem = new PriceLibItem();
			priceLibItem.name = (string)item["id"];
			priceLibrary.items.Add(priceLibItem);
		}
		return priceLibrary;
	}

	static void LoadControls(JToken source)
	{
		library.controls = new Controls();
		library.controls.staticUrl = (string)source["staticURL"];
		// Several JSON keys differ from the field names they fill: try_staticURL,
		// underConstruction and questNotifyTime.
		library.controls.tryStaticUrl = (string)source["try_staticURL"];
		library.controls.staminaDelayTimer = (float)source["staminaDelayTimer"];
		library.controls.staminaDecreaseTimer = (float)source["staminaDecreaseTimer"];
		library.controls.maxDropUnbreakable = (int)source["maxDropUnbreakable"];
		library.controls.maxDropBreakable = (int)source["maxDropBreakable"];
		library.controls.maxDropRunawayBot = (int)source["maxDropRunawayBot"];
		// Fixed three-element array: index 0 comes from "one", index 1 from "two" and index 2 from
		// "three".
		library.controls.questChangePrices = new int[3] { (int)source["questChangePrices"]["one"], (int)source["questChangePrices"]["two"], (int)source["questChangePrices"]["three"] };
		library.controls.firstRestartPrice = new Price(source["firstRestartPrice"]);
		library.controls.restartDeltaPrice = (int)source["restartDeltaPrice"];
		library.controls.underConstructionLocation = (int)source["underConstruction"];
		library.controls.reportErrorURL = (string)source["reportErrorURL"];
		library.controls.rateAppTimeout = (int)source["rateAppTimeout"];
		library.controls.needShowRate = (bool)source["needShowRate"];
		library.controls.happyTime = new List<string>();
		library.controls.questNotyfiTime = (string)source["questNotifyTime"];

		// Each element of happyTime becomes one string entry, in order. An empty array leaves an
		// empty list.
		foreach (var happy in source["happyTime"])
		{
			library.controls.happyTime.Add((string)happy);
		}
	}

	/// <summary>
	/// Builds one item per location. The display title goes into localization under a generated
	/// key, so id 3 stores "location_3_title" and registers the JSON title text for it.
	/// </summary>
	static LocationLibrary LoadLocation(JToken source)
	{
		LocationLibrary locationLibrary = new LocationLibrary();
		locationLibrary.items = new List<LocationLibItem>();
		foreach (var item in source)
		{
			LocationLibItem locationLibItem = new LocationLibItem();
			locationLibItem.id = (int)item["id"];
			locationLibItem.title = "location_" + locationLibItem.id + "_title";
			localization.dict.Set(locationLibItem.title, (string)item["title"]);
			locationLibItem.minSpeed = (float)item["speed"]["min"];
			locationLibItem.maxSpeed = (float)item["speed"]["max"];
			locationLibItem.unlockData = new UnlockData(item["unlockPoints"]);
			locationLibItem.bundle = new BundleData(item["bundle"]);
			
			// The unlock price is not built from a JSON token. Price is created from null, and its
			// id and count are then set through SetManual from the unlockPrice object.
			locationLibItem.unlockPrice = new Price(null);
			locationLibItem.unlockPrice.SetManual((int)item["unlockPrice"]["id"],(int)item["unlockPrice"]["count"]);
		
			// segmentData.blocks and locationLibItem.segments are filled with Add without being
			// created here, so those types must create their own lists. Each block contributes
			// only its template number, in array order.
			foreach (var seg in item["segment"])
			{
				SegmentData segmentData = new SegmentData();
				segmentData.id = (int)seg["id"];
				segmentData.isFirst = (bool)seg["isFirst"];
				// The event flag is read from the JSON key "special".
				segmentData.isEvent = (bool)seg["special"];
				
				foreach (var block in seg["block"])
				{
					segmentData.blocks.Add((int)block["template"]);
				}
				locationLibItem.segments.Add(segmentData);
			}
			locationLibrary.items.Add(locationLibItem);
		}
		return locationLibrary;
	}

	/// <summary>
	/// Bank titles are stored as given rather than as localization keys, and productId becomes
	/// identifier.
	/// </summary>
	static BankLibrary LoadBank(JToken source)
	{
		BankLibrary bankLibrary = new BankLibrary();
		bankLibrary.items = new List<BankLibItem>();
		foreach (var item in source)
		{
			BankLibItem bankLibItem = new BankLibItem();
			bankLibItem.id = (int)item["id"];
			bankLibItem.title = (string)item["title"];
			bankLibItem.identifier = (string)item["productId"];
			bankLibItem.currency = (int)item["currency"];
			bankLibItem.amount = (int)item["amount"];
			
			bankLibrary.items.Add(bankLibItem);
		}
		return bankLibrary;
	}

	/// <summary>
	/// Title and description are stored as keys like "boost_5_title" and "boost_5_description",
	/// with the JSON text registered in localization.
	/// </summary>
	static BoostLibrary LoadBoosts(JToken source)
	{
		BoostLibrary boostLibrary = new BoostLibrary();
		boostLibrary.items = new List<BoostLibItem>();
		foreach (var item in source)
		{
			BoostLibItem boostLibItem = new BoostLibItem();
			boostLibItem.id = (int)item["id"];
			boostLibItem.title = "boost_" + boostLibItem.id + "_title";
			localization.dict.Set(boostLibItem.title, (string)item["title"]);
			boostLibItem.price = new Price(item["price"]);

			// The efficiency table is optional, and when it is absent efficiencies is not assigned
			// here. When present it must be an array; its length sets the array size, and entry i
			// fills slot i.
			if(item["efficiency"] != null)
			{
				JArray efficiencies = (JArray)item["efficiency"];
				boostLibItem.efficiencies = new BoostEfficiency[efficiencies.Count];
				for (int i = 0; i < efficiencies.Count; i++)
				{
					BoostEfficiency efficiency = new BoostEfficiency();
					efficiency.level = (int)efficiencies[i]["level"];
					efficiency.efficiency = (float)efficiencies[i]["efficiency"];
					efficiency.price = (int)efficiencies[i]["price"];
					boostLibItem.efficiencies[i] = efficiency;
				}
			}

			boostLibItem.description = "boost_" + boostLibItem.id + "_description";
			localization.dict.Set(boostLibItem.description, (string)item["description"]);
			boostLibItem.fakePrice = (int)item["fakePrice"];
			boostLibItem.pictureUrl = (string)item["picture"];
			boostLibrary.items.Add(boostLibItem);
		}
		return boostLibrary;
	}

	/// <summary>
	/// Title and description are localized under "skin_&lt;id&gt;_" keys, but efficiency is kept as
	/// the raw string. barMax becomes fillBarAmount.
	/// </summary>
	static SkinLibrary LoadSkin(JToken source)
	{
		SkinLibrary skinLibrary = new SkinLibrary();
		skinLibrary.items = new List<SkinLibItem>();
		foreach (var item in source)
		{
			SkinLibItem skinLibItem = new SkinLibItem();
			skinLibItem.id = (int)item["id"];
			skinLibItem.title = "skin_" + skinLibItem.id + "_title";
			localization.dict.Set(skinLibItem.title, (string)item["title"]);
			skinLibItem.description = "skin_" + skinLibItem.id + "_description";
			localization.dict.Set(skinLibItem.description, (string)item["description"]);
			skinLibItem.efficiency = (string)item["efficiency"];
			skinLibItem.buffPower = (int)item["buffPower"];
			skinLibItem.fillBarAmount = (int)item["barMax"];
			skinLibItem.fakePrice = (int)item["fakePrice"];
			skinLibItem.price = new Price(item["price"]);
			skinLibItem.pictureUrl = (string)item["picture"];
			skinLibrary.items.Add(skinLibItem);
		}
		return skinLibrary;
	}

	static BuffLibrary LoadBuff(JToken source)
	{
		BuffLibrary buffLibrary = new BuffLibrary();
		buffLibrary.items = new List<BuffLibItem>();
		foreach (var item in source)
		{
			BuffLibItem buffLibItem = new BuffLibItem();
			buffLibItem.id = (int)item["id"];
			buffLibItem.title = "buff_" + buffLibItem.id + "_title";
			localization.dict.Set(buffLibItem.title, (string)item["title"]);
			// The discount bounds come from price.sale. The same price object is also passed whole
			// to Price below, so every buff price must contain sale.from and sale.to.
			buffLibItem.discountFrom = (int)item["price"]["sale"]["from"];
			buffLibItem.discountTo = (int)item["price"]["sale"]["to"];
			buffLibItem.fakePrice = (int)item["fakePrice"];
			buffLibItem.price = new Price(item["price"]);
			buffLibItem.pictureUrl = (string)item["picture"];
			// Unlike skins, a buff's efficiency text is localized under "buff_<id>_efficiency".
			buffLibItem.efficiency = "buff_" + buffLibItem.id + "_efficiency";
			localization.dict.Set(buffLibItem.efficiency, (string)item["efficiency"]);
			buffLibItem.description = "buff_" + buffLibItem.id + "_description";
			localization.dict.Set(buffLibItem.description, (string)item["description"]);
			buffLibrary.items.Add(buffLibItem);
		}
		return buffLibrary;
	}

	/// <summary>
	/// Each cell's flags object must hold all three booleans: overJump sets isJumpable, breakable
	/// sets isBreakable, and moving sets isMovable.
	/// </summary>
	static CellLibrary LoadCell(JToken source)
	{
		CellLibrary cellLibrary = new CellLibrary();
		cellLibrary.items = new List<CellLibItem>();
		foreach (var item in source)
		{
			CellLibItem cellLibItem = new CellLibItem();
			cellLibItem.id = (int)item["id"];
			cellLibItem.title = (string)item["title"];
			cellLibItem.points = (int)item["points"];
			ObstacleProperty obstacleProperty = new ObstacleProperty()
			{
				isJumpable = (bool)item["flags"]["overJump"],
				isBreakable = (bool)item["flags"]["breakable"],
				isMovable = (bool)item["flags"]["moving"]
			};
			cellLibItem.obstacleProperty = obstacleProperty;
			cellLibrary.items.Add(cellLibItem);
		}
		return cellLibrary;
	}

    /// <summary>
    /// Each template's block is a 6-by-3 grid addressed by string keys, "0" to "5" for height and
    /// "0" to "2" for width. Every grid cell gives an obstacle value from "cell" and a boost value
    /// from "boost".
    /// </summary>
    static TemplateLibrary LoadTemplate(JToken source)
    {
        TemplateLibrary templateLibrary = new TemplateLibrary();
        templateLibrary.items = new List<TemplateLibItem>();

        foreach (var item in source)
        {
            TemplateLibItem templateLibItem = new TemplateLibItem();
            templateLibItem.id = (int)item["id"];
            templateLibItem.title = (string)item["title"];
            Template template = new Template();
            template.obstacles = new List<SArray>();
            template.boosts = new List<SArray>();
            SArray obs = new SArray();
            SArray bos = new SArray();
            // Height is the outer loop, so each list gets 18 entries in row order, where index =
            // height * 3 + width; height 2, width 1 lands at index 7.
            for (int height = 0; height < 6; height++)
                for (int width = 0; width < 3; width++)
                {
                    obs.height = height;
                    obs.width = width;
                    obs.val = (int)item["block"][height.ToString()][width.ToString()]["cell"];
                    bos.height = height;
                    bos.width = width;
                    bos.val = (int)item["block"][height.ToString()][width.ToString()]["boost"];
                    template.obstacles.Add(obs);
                    template.boosts.Add(bos);
                }
            templateLibItem.template = template;

            templateLibrary.items.Add(templateLibItem);
        }
        return templateLibrary;
    }

    /// <summary>
    /// Creates one QuestLibItem per condition, not per quest. A quest with two conditions yields
    /// two entries that share its id, title key, picture, daily flag and drop, and each goes to the
    /// typed list for its condition id. Conditions with an unhandled id are built and then
    /// discarded.
    /// </summary>
    public static QuestLibrary LoadQuests(JToken source)
    {
        QuestLibrary questLibrary = new QuestLibrary();
        // i counts the outer loop, so source[i] below reads the same quest entry as item.
        int i = 0;
        foreach (var item in source)
        {
            JArray conditions = (JArray)item["condition"];
            JToken dropObject = null;
            // drop must be an array, and only its first element is used. An empty array leaves
            // every condition with a default QuestDrop.
            if (((JArray)item["drop"]).Count > 0)
                dropObject = ((JArray)item["drop"])[0];
            foreach (var element in conditions)
            {
                int questType = (int)element["id"];
                JToken dataQuest = element["data"];
                QuestLibItem questLibItem = new QuestLibItem();
                QuestDrop questDrop = new QuestDrop();
                // These flags are optional: each field is assigned only when its key is present
                // and otherwise keeps its default.
                if (dataQuest["value"] != null)
                    questLibItem.value = (int)dataQuest["value"];
                if (dataQuest["oneMileage"] != null)
                    questLibItem.oneMileage = (bool)dataQuest["oneMileage"];
                if (dataQuest["withoutFail"] != null)
                    questLibItem.withoutFail = (bool)dataQuest["withoutFail"];

                if (dataQuest["cabbage"] != null)
                    questLibItem.cabbage = (bool)dataQuest["cabbage"];
                if (dataQuest["coins"] != null)
                    questLibItem.coins = (bool)dataQuest["coins"];

                // boostID is set only when withBoost exists and its own value flag is true.
                if ((dataQuest["withBoost"] != null) && (bool)dataQuest["withBoost"]["value"])
                    questLibItem.boostID = (int)dataQuest["withBoost"]["id"];

                if (dropObject != null)
                {
                    if (dropObject["count"] != null)
                        questDrop.count = (int)dropObject["count"];
                    if (dropObject["id"] != null)
                    {
                        // A drop id of 1 maps to Coins, and any other id, such as 2, maps to
                        // Moneys.
                        if ((int)dropObject["id"] == 1)
                            questDrop.currency = Currency.Coins;
                        else
                            questDrop.currency = Currency.Moneys;
                    }
                }

                questLibItem.id = (int)source[i]["id"];

                questLibItem.title = "quest_" + questLibItem.id + "_title";
                localization.dict.Set(questLibItem.title, (string)source[i]["title"]);
                questLibItem.pictureUrl = (string)source[i]["picture"];
                // Only the exact type string "daily" marks a daily quest.
                questLibItem.isDailyQuest = (string)source[i]["type"] == "daily";

                questLibItem.drop = questDrop;

                // Each case creates the typed quest, calls Init with the shared item, then reads
                // type-specific data from dataQuest. Types 1 and 3 both produce a DistanceQuest,
                // and 3 also sets isSpecialEvent.
                switch (questType)
                {
                    case 1:
                        DistanceQuest distanceQuest = new DistanceQuest();
                        distanceQuest.Init(questLibItem);
                        // coins is read here without the presence check used above, so type 1 and
                        // 3 conditions are expected to carry coins in their data.
                        distanceQuest.coins = (bool)dataQuest["coins"];
                        questLibrary.distanceQuests.Add(distanceQuest);
                        break;
                    case 3:
                        DistanceQuest specialEventQuest = new DistanceQuest();
                        specialEventQuest.Init(questLibItem);
                        specialEventQuest.coins = (bool)dataQuest["coins"];
                        specialEventQuest.isSpecialEvent = true;
                        questLibrary.distanceQuests.Add(specialEventQuest);
                        break;
                    case 4:
                        ObstacleQuest obstacleQuest = new ObstacleQuest();
                        obstacleQuest.Init(questLibItem);
                        obstacleQuest.obstacleType = ParseHelper.EnumParse<ObstacleQuest.ObstacleType>((string)dataQuest["obstacleType"]["type"], true);
                        obstacleQuest.action = ParseHelper.EnumParse<ObstacleQuest.ObstacleAction>((string)dataQuest["action"], true);
                        obstacleQuest.locationID = (int)dataQuest["obstacleType"]["data"]["location"];
                        obstacleQuest.obstacleID = (int)dataQuest["obstacleType"]["data"]["cell"];
                        questLibrary.obstacleQuests.Add(obstacleQuest);
                        break;
                    case 8:
                        CollectQuest collectQuest = new CollectQuest();
                        collectQuest.Init(questLibItem);
                        collectQuest.item = ParseHelper.EnumParse<CollectQuest.CollectItem>((string)dataQuest["type"], true);
                        // The boost id is read only for collect quests whose item is boost.
                        if (collectQuest.item == CollectQuest.CollectItem.boost)
                        {
                            collectQuest.boostID = (int)dataQuest["boost"]["id"];
                        }
                        questLibrary.collectQuests.Add(collectQuest);
                        break;
                    case 9:
                        AccumulateQuest accumulateQuest = new AccumulateQuest();
                        accumulateQuest.Init(questLibItem);
                        // The value is compared as a string, so only the exact text "true" sets
                        // accumulate; any other value leaves it false.
                        accumulateQuest.accumulate = ((string)dataQuest["accumulate"] == "true");
                        questLibrary.accumulateQuests.Add(accumulateQuest);
                        break;
                    case 10:
                        FailQuest failQuest = new FailQuest();
                        failQuest.Init(questLibItem);
                        failQuest.obstacleType = ParseHelper.EnumParse<ObstacleQuest.ObstacleType>((string)dataQuest["obstacleType"]["type"], true);
                        questLibrary.failQuests.Add(failQuest);
                        break;
                    case 11:
                        RessurectQuest ressurectQuest = new RessurectQuest();
                        ressurectQuest.Init(questLibItem);
                        questLibrary.ressurectQuests.Add(ressurectQuest);
                        break;
                    case 12:
                        FriendQuest friendQuest = new FriendQuest();
                        friendQuest.Init(questLibItem);
                        friendQuest.action = ParseHelper.EnumParse<FriendQuest.FriendAction>((string)dataQuest["type"], true);
                        questLibrary.friendQuests.Add(friendQuest);
                        break;
                    case 13:
                        LocationQuest locationQuest = new LocationQuest();
                        locationQuest.Init(questLibItem);
                        locationQuest.locationID = (int)dataQuest["zone"];
                        questLibrary.locationQuests.Add(locationQuest);
                        break;
                    case 14:
                        ShopQuest shopQuest = new ShopQuest();
                        shopQuest.Init(questLibItem);
                        shopQuest.action = ParseHelper.EnumParse<ShopQuest.ShopActionType>((string)dataQuest["action"], true);
                        shopQuest.item = ParseHelper.EnumParse<ShopQuest.ItemType>((string)dataQuest["type"]["type"], true);
                        questLibrary.shopQuests.Add(shopQuest);
                        break;
                    default:
                        break;
                }
            }
            i++;
        }

        return questLibrary;
    }

	/// <summary>
	/// Each platform action walks its action.param array with a counter i that advances on every
	/// param. For a request, each param adds a message key, so the second param of id 7 gives
	/// "platformAction_7message1". For a wallpost, each param adds title, description and picture
	/// keys, so even the picture is stored through localization. Any other type adds nothing.
	/// </summary>
	static PlatformActionLibrary LoadPlatformAction(JToken source)
	{
		PlatformActionLibrary plActionLibrary = new PlatformActionLibrary();
		plActionLibrary.items = new List<PlatformActionLibItem>();

		foreach (var item in source)
		{
			PlatformActionLibItem plActionLibItem = new PlatformActionLibItem();
			plActionLibItem.id = (int)item["id"];
			plActionLibItem.message = new List<string>();
			plActionLibItem.wallpost = new List<PlatformActionWallpost>();
			int i = 0;
			foreach (var val in item["action"]["param"])
			{
				if((string) item["action"]["type"] == "request")
				{
					plActionLibItem.message.Add("platformAction_"+ plActionLibItem.id + "message" + i);
					localization.dict.Set("platformAction_"+ plActionLibItem.id + "message" + i, (string)val["message"]);
				}

				if((string) item["action"]["type"] == "wallpost")
				{
					PlatformActionWallpost wallPost = new PlatformActionWallpost();
					wallPost.title = "platformAction_"+ plActionLibItem.id + "wallpost_title_" + i;
					localization.dict.Set(wallPost.title, (string)val["title"]);
					wallPost.description = "platformAction_"+ plActionLibItem.id + "wallpost_description_" + i;
					localization.dict.Set(wallPost.description, (string)val["description"]);
					wallPost.picture = "platformAction_"+ plActionLibItem.id + "wallpost_picture_" + i;
					localization.dict.Set(wallPost.picture, (string)val["picture"]);
					plActionLibItem.wallpost.Add(wallPost);
				}

				i++; 
			}

			plActionLibrary.items.Add(plActionLibItem);
		}
		return plActionLibrary;
	}

	/// <summary>
	/// source must be a flat JSON object with string values. It is serialized back to text,
	/// deserialized into a dictionary, and each pair is copied in with Set. Each call creates a new
	/// instance, which replaces the one the library loaders write into.
	/// </summary>
	public static void LoadLocalization(JToken source, Action<LocalizationLibrary> callback)
	{
		localization = ScriptableObject.CreateInstance<LocalizationLibrary>();
        Dictionary<string, string> locale = JsonConvert.DeserializeObject<Dictionary<string, string>>(source.ToString());
        
		foreach (KeyValuePair<string, string> kvp in locale)
		{
			localization.dict.Set(kvp.Key, kvp.Value);
		}

		if (callback != null) callback(localization);
	}
}
