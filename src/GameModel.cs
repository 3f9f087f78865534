using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's configuration and content, read from JSON TextAssets under Resources/datasA/
/// (DataPathA; datasB/ holds the A/B test variants): start values and prices (config), cat
/// behaviour per breed (cattype), unbox odds (rewardgift, catgiftrate), shop rows (shopitem,
/// featuredshop), daily rewards (dailyreward) and match-3 maps (map). It also keeps the bus
/// modes, the current match-3 mode and the inventory's new-item counters.
/// </summary>
public class GameModel
{
	private static GameModel instance;

	/// <summary>
	/// Created and loaded on first use.
	/// </summary>
	public static GameModel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameModel();
				instance.load();
			}
			return instance;
		}
	}

	public string DataPathA = "datasA/";
	public string DataPathB = "datasB/";

	#region config
	public int START_COIN;
	public int START_DIAMOND;
	public int START_CAPACITY;
	public int START_POWERUP_BREAK;
	public int START_POWERUP_CLEAR;
	public int START_POWERUP_DESTROY;
	public int PURCHASE_UNLIMITED_STORAGE_DIAMOND_COST;
	public int PURCHASE_MORE_FOOD_DIAMOND_COST;
	public int PURCHASE_MORE_MISSION_DIAMOND_COST;
	/// <summary>Seconds until the next bus arrives at an empty stop.</summary>
	public int TIME_REFRESH_MODE;
	public int NUM_OF_FISH_SPAWN;
	public int TILE_TYPE_FEED;
	public int TILE_TYPE_FEED_IN_TRAP;
	public int TILE_TYPE_BAKING_JAMJAR;
	public List<int> candyTypeList;
	/// <summary>Experience to leave each player level, from level 1.</summary>
	public List<int> levelConfig;
	/// <summary>Diamonds to unlock an item early, by its unlock level.</summary>
	public int[] diamondCostByLevel;
	/// <summary>Coin packs: [0] the diamond cost, [level] the coins gained; the last is the free pack.</summary>
	public List<int[]> coinIAPList;
	public int[] diamondIAPList;
	/// <summary>By player level - 1: [1] common, [2] rare, [3] legendary box amount.</summary>
	public List<int[]> coinRewardConfig;
	public List<int[]> fishRewardConfig;
	public List<string> gardenConfigs;
	/// <summary>Bus prefab names under prefabs/simulation/busstop/, by GameMode.</summary>
	public string[] busnamelist;
	/// <summary>Box prefab names under prefabs/simulation/openbox/: gift 7, 8, 9 (map ids 1, 2, 3).</summary>
	public string[] rewardanimlist;
	/// <summary>Break, clear and destroy power-up ids.</summary>
	public string[] powerupName;
	public List<string> Toys;
	public string[] flowerNames;
	public string[] sampleCatName;
	public string[] badWords;
	public string[] normalCats;
	public string[] rareCats;
	public string[] legendaryCats;
	/// <summary>Seconds each toy effect lasts, by effect name.</summary>
	public Dictionary<string, float> effectDuration;
	public Color[] BarInfoColor;
	#endregion

	/// <summary>Breed name -> action name -> [min, max] seconds, plus WALK_SPEED, RUN_SPEED, POWER, LOVE_PEOPLE.</summary>
	public object actionDurationByType;
	/// <summary>Breed name -> MeowStatus name -> stomach share at and above which it applies.</summary>
	public object statusByType;
	/// <summary>Gift id (7, 8, 9) -> weight of each reward type (powerup, coin, diamond, fish, cat, cloth, toy).</summary>
	public Dictionary<int, int[]> giftRewardPercents;
	/// <summary>Gift id -> amount of each reward type.</summary>
	public Dictionary<int, int[]> giftRewardNumbers;
	/// <summary>By box (common, rare, legendary): percent of normal, rare, legendary cats.</summary>
	public List<List<int>> catGiftRate;
	/// <summary>Week -> day -> {giftid, reward, quatity, name, branch}.</summary>
	public List<List<Dictionary<string, object>>> dailyRewardConfig;
	/// <summary>Cloth type -> id -> row.</summary>
	public Dictionary<string, Dictionary<string, ShopItemProperty>> shopItemConfig;
	public Dictionary<string, ShopItemProperty> featuredShopConfig;
	/// <summary>"Shop&lt;Type&gt;.&lt;id&gt;" of every cloth and "ShopFeatured.&lt;id&gt;" of every featured row; analytics send the 1-based index.</summary>
	public List<string> analyticClothesID = new List<string>();

	#region run-time state
	public int currentMode = -1;
	public Dictionary<string, object> currentPack;
	public bool IsPlayedMatch3;
	public bool IsSetupBakingPack;
	public int FirstTimesTutorialPhaseNumber = 1;
	public float CameraWidth;
	public float CameraHeight;
	public float GlobalScale = 1f;
	#endregion

	private class MapPack
	{
		public string id;
		public int lvl;
		public string json;
	}

	private JObject mapConfig;
	private List<MapPack>[] userPacks = new List<MapPack>[4];

	private static readonly string[] MapSections = { "feed", "gift", "locket", "baking" };
	private const string NEW_ITEM_KEY = "[Inventory]NumOfNewItem";
	private const string FEATURED_CAT_DAY_KEY = "[FeaturedCat]Day";
	private const int TIMES_TO_STOP_IMAGE_TUTORIAL = 3;

	private static readonly JsonSerializerSettings ReplaceSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

	#region load
	/// <summary>
	/// Reads every config from DataPathA and resets the run-time state.
	/// </summary>
	public void load()
	{
		JObject config = ReadJson(DataPathA + "config");
		JsonConvert.PopulateObject(config.ToString(), this, ReplaceSettings);
		BarInfoColor = Array.ConvertAll(config["BarInfoColors"].ToObject<string[]>(), GameUtils.ConvertHexToColor);

		JObject cattype = ReadJson(DataPathA + "cattype");
		actionDurationByType = ByBreed((JObject)cattype["actionDurationByType"]);
		statusByType = ByBreed((JObject)cattype["statusByType"]);

		dailyRewardConfig = new List<List<Dictionary<string, object>>>();
		foreach (JToken week in JArray.Parse(ReadText(DataPathA + "dailyreward")))
		{
			List<Dictionary<string, object>> days = new List<Dictionary<string, object>>();
			foreach (JToken day in week)
				days.Add((Dictionary<string, object>)ToPlain(day));
			dailyRewardConfig.Add(days);
		}

		mapConfig = ReadJson(DataPathA + "map");

		LoadRewardGift(DataPathA);
		loadCatGiftRate(DataPathA);
		LoadShopItemConfig(DataPathA);
		LoadFeaturedShopConfig(DataPathA, false);

		currentMode = -1;
		currentPack = null;
		IsPlayedMatch3 = false;
		IsSetupBakingPack = false;
		FirstTimesTutorialPhaseNumber = 1;
		loadUserPack(PlayerData.Current != null ? PlayerData.Current.Level : 1);
	}

	public void LoadRewardGift(string path)
	{
		JsonConvert.PopulateObject(ReadText(path + "rewardgift"), this, ReplaceSettings);
	}

	public void loadCatGiftRate(string path)
	{
		JsonConvert.PopulateObject(ReadText(path + "catgiftrate"), this, ReplaceSettings);
	}

	/// <summary>
	/// Reads the clothes, one list per type ("Head", "Face", "Neck", "Wings"); a row's Type is its
	/// list's and a missing Name is its Id.
	/// </summary>
	public void LoadShopItemConfig(string path)
	{
		Dictionary<string, List<ShopItemProperty>> lists = JsonConvert.DeserializeObject<Dictionary<string, List<ShopItemProperty>>>(ReadText(path + "shopitem"));
		shopItemConfig = new Dictionary<string, Dictionary<string, ShopItemProperty>>();
		foreach (KeyValuePair<string, List<ShopItemProperty>> list in lists)
		{
			Dictionary<string, ShopItemProperty> items = new Dictionary<string, ShopItemProperty>();
			foreach (ShopItemProperty item in list.Value)
			{
				item.Type = (ShopItemType)Enum.Parse(typeof(ShopItemType), list.Key);
				if (string.IsNullOrEmpty(item.Name))
					item.Name = item.Id;
				items[item.Id] = item;
			}
			shopItemConfig[list.Key] = items;
		}
		RebuildAnalyticClothesID();
	}

	/// <summary>
	/// Reads the featured rows (cats, toys, boxes, priority rows). With refreshFeaturedCats the
	/// cats picked for the featured cat rows are dropped, so CheckRefreshFeaturedCat picks anew.
	/// </summary>
	public void LoadFeaturedShopConfig(string path, bool refreshFeaturedCats)
	{
		featuredShopConfig = new Dictionary<string, ShopItemProperty>();
		foreach (ShopItemProperty item in JsonConvert.DeserializeObject<List<ShopItemProperty>>(ReadText(path + "featuredshop")))
		{
			item.Type = ShopItemType.Featured;
			if (string.IsNullOrEmpty(item.Name))
				item.Name = item.Id;
			featuredShopConfig[item.Id] = item;
		}
		if (refreshFeaturedCats && PlayerData.Current != null && PlayerData.Current.randomFeaturedCat != null)
		{
			PlayerData.Current.randomFeaturedCat.Clear();
		}
		RebuildAnalyticClothesID();
	}

	private void RebuildAnalyticClothesID()
	{
		analyticClothesID = new List<string>();
		if (shopItemConfig != null)
		{
			foreach (KeyValuePair<string, Dictionary<string, ShopItemProperty>> type in shopItemConfig)
			{
				foreach (string id in type.Value.Keys)
					analyticClothesID.Add("Shop" + type.Key + "." + id);
			}
		}
		if (featuredShopConfig != null)
		{
			foreach (string id in featuredShopConfig.Keys)
				analyticClothesID.Add("ShopFeatured." + id);
		}
	}

	private static string ReadText(string path)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
			throw new InvalidOperationException("GameModel: missing data " + path);
		return asset.text;
	}

	private static JObject ReadJson(string path)
	{
		return JObject.Parse(ReadText(path));
	}

	/// <summary>
	/// Every breed gets the "Default" entry, overlaid with the keys of its own entry if any.
	/// </summary>
	private static Dictionary<string, object> ByBreed(JObject source)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		foreach (MeowSkin skin in Enum.GetValues(typeof(MeowSkin)))
		{
			if (skin == MeowSkin.None)
				continue;
			Dictionary<string, object> entry = (Dictionary<string, object>)ToPlain(source["Default"]);
			JToken own = source[skin.ToString()];
			if (own != null)
			{
				foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)ToPlain(own))
					entry[pair.Key] = pair.Value;
			}
			result[skin.ToString()] = entry;
		}
		return result;
	}

	/// <summary>
	/// JSON as MiniJSON gives it: Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool.
	/// </summary>
	private static object ToPlain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Dictionary<string, object> dic = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties())
					dic[p.Name] = ToPlain(p.Value);
				return dic;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken t in token)
					list.Add(ToPlain(t));
				return list;
			case JTokenType.Integer:
				return token.Value<long>();
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}

	public void setCameraSize(float width, float height, float scale)
	{
		CameraWidth = width;
		CameraHeight = height;
		GlobalScale = scale;
	}
	#endregion

	#region match-3 maps and buses
	/// <summary>
	/// Picks, per mode, the maps of the highest "lvl" not above the player's level.
	/// </summary>
	public void loadUserPack(int level)
	{
		for (int mode = 0; mode < MapSections.Length; mode++)
		{
			List<MapPack> all = new List<MapPack>();
			int best = 0;
			foreach (JToken pack in (JArray)mapConfig[MapSections[mode]])
			{
				int lvl = pack.Value<int>("lvl");
				if (lvl > level)
					continue;
				all.Add(new MapPack { id = pack.Value<string>("ID"), lvl = lvl, json = pack.ToString(Formatting.None) });
				best = Math.Max(best, lvl);
			}
			userPacks[mode] = all.FindAll(p => p.lvl == best);
		}
	}

	public string getTutorialPack()
	{
		return mapConfig["tutorial"].ToString(Formatting.None);
	}

	/// <summary>
	/// A random mode among those with maps at the player's level.
	/// </summary>
	public int randomMode()
	{
		List<int> modes = new List<int>();
		for (int mode = 0; mode < userPacks.Length; mode++)
		{
			if (userPacks[mode] != null && userPacks[mode].Count > 0)
				modes.Add(mode);
		}
		return modes.Count == 0 ? GameMode.MODE_PLAY_FEED : modes[UnityEngine.Random.Range(0, modes.Count)];
	}

	/// <summary>
	/// A bus for stop index with the least played map of the mode, taken in turn from the mode's
	/// map cursor (PlayerData.currentmap*). It is playable at once.
	/// </summary>
	public BusProperties createNewMode(int index, int mode)
	{
		List<MapPack> packs = userPacks[mode];
		if (packs == null || packs.Count == 0)
			return new BusProperties(index, mode, string.Empty);
		int cursor = GetMapCursor(mode);
		MapPack chosen = null;
		int fewest = int.MaxValue;
		for (int k = 0; k < packs.Count; k++)
		{
			MapPack pack = packs[(cursor + k) % packs.Count];
			int times = TimesPlayed(pack.id);
			if (times < fewest)
			{
				fewest = times;
				chosen = pack;
			}
		}
		SetMapCursor(mode, (cursor + 1) % packs.Count);
		return new BusProperties(index, mode, chosen.json);
	}

	private int GetMapCursor(int mode)
	{
		PlayerData p = PlayerData.Current;
		switch (mode)
		{
			case GameMode.MODE_PLAY_FEED: return p.currentmapfeed;
			case GameMode.MODE_PLAY_GIFT: return p.currentmapgift;
			case GameMode.MODE_PLAY_LOCKET: return p.currentmaplocket;
			default: return p.currentmapbaking;
		}
	}

	private void SetMapCursor(int mode, int value)
	{
		PlayerData p = PlayerData.Current;
		switch (mode)
		{
			case GameMode.MODE_PLAY_FEED: p.currentmapfeed = value; break;
			case GameMode.MODE_PLAY_GIFT: p.currentmapgift = value; break;
			case GameMode.MODE_PLAY_LOCKET: p.currentmaplocket = value; break;
			default: p.currentmapbaking = value; break;
		}
	}

	private int TimesPlayed(string id)
	{
		MapPlay play = PlayerData.Current.mapplays == null ? null : PlayerData.Current.mapplays.Find(m => m.id == id);
		return play == null ? 0 : play.times;
	}

	/// <summary>
	/// Counts one more start of the map.
	/// </summary>
	public void InsertMapPlay(string id)
	{
		if (PlayerData.Current.mapplays == null)
			PlayerData.Current.mapplays = new List<MapPlay>();
		MapPlay play = PlayerData.Current.mapplays.Find(m => m.id == id);
		if (play == null)
		{
			play = new MapPlay(id);
			PlayerData.Current.mapplays.Add(play);
		}
		play.times++;
	}

	/// <summary>
	/// The mode and map the match-3 scene plays next.
	/// </summary>
	public void setUpMode(int mode, Dictionary<string, object> pack)
	{
		currentMode = mode;
		currentPack = pack;
	}

	/// <summary>
	/// Brings every stop its bus now: an empty stop gets a playable bus, a bus on its way arrives,
	/// and the refresh clock stops.
	/// </summary>
	public void refreshFullMode()
	{
		PlayerData p = PlayerData.Current;
		if (p.buspro == null)
			p.buspro = new BusProperties[5];
		for (int i = 0; i < p.buspro.Length; i++)
		{
			if (p.buspro[i] == null)
				p.buspro[i] = createNewMode(i, randomMode());
			p.buspro[i].timeToRefresh = 0;
		}
		p.timerefreshbus = 0;
	}

	/// <summary>
	/// True when a stop is empty.
	/// </summary>
	public bool HaveModeToRefresh()
	{
		BusProperties[] buses = PlayerData.Current.buspro;
		return buses != null && Array.IndexOf(buses, null) >= 0;
	}

	/// <summary>
	/// True while a bus still counts down to its arrival.
	/// </summary>
	public bool HaveAnyBusProcessing()
	{
		BusProperties[] buses = PlayerData.Current.buspro;
		return buses != null && Array.Exists(buses, b => b != null && b.IsProcessing);
	}

	/// <summary>
	/// The next bus arrives TIME_REFRESH_MODE after fromTime, or after now when fromTime is 0.
	/// </summary>
	public void setNextTimeRefreshMode(int fromTime)
	{
		PlayerData.Current.timerefreshbus = (fromTime > 0 ? fromTime : GameUtils.getCurrentTimeSecond()) + TIME_REFRESH_MODE;
	}

	/// <summary>
	/// Puts a new bus, arriving at timerefreshbus, on the first empty stop; returns that stop,
	/// or -1 when none is empty.
	/// </summary>
	public int refreshOneNewMode()
	{
		BusProperties[] buses = PlayerData.Current.buspro;
		int index = buses == null ? -1 : Array.IndexOf(buses, null);
		if (index < 0)
			return -1;
		buses[index] = createNewMode(index, randomMode());
		buses[index].timeToRefresh = PlayerData.Current.timerefreshbus;
		return index;
	}

	/// <summary>
	/// Catches up on buses that arrived while the game was away: empty stops are filled one
	/// TIME_REFRESH_MODE after another until a bus is still on its way.
	/// </summary>
	public void checkTimeRefreshMode()
	{
		if (PlayerData.Current == null || PlayerData.Current.buspro == null)
			return;
		int now = GameUtils.getCurrentTimeSecond();
		while (HaveModeToRefresh() && !HaveAnyBusProcessing())
		{
			if (PlayerData.Current.timerefreshbus <= 0)
				setNextTimeRefreshMode(0);
			refreshOneNewMode();
			if (PlayerData.Current.timerefreshbus > now)
				break;
			setNextTimeRefreshMode(PlayerData.Current.timerefreshbus);
		}
	}
	#endregion

	#region shop
	public ShopItemProperty getShopItemWithId(string id, string type)
	{
		Dictionary<string, ShopItemProperty> items;
		ShopItemProperty item;
		id = id.Split('#')[0];
		if (shopItemConfig.TryGetValue(type, out items) && items.TryGetValue(id, out item))
			return item;
		return null;
	}

	public ItemInShopconfig[] GetFaceItemConfig() { return ToConfig(shopItemConfig["Face"].Values); }

	public ItemInShopconfig[] GetHeadItemConfig() { return ToConfig(shopItemConfig["Head"].Values); }

	public ItemInShopconfig[] GetNeckItemConfig() { return ToConfig(shopItemConfig["Neck"].Values); }

	public ItemInShopconfig[] GetWingItemConfig() { return ToConfig(shopItemConfig["Wings"].Values); }

	public ItemInShopconfig[] GetFeaturedShopConfig() { return ToConfig(featuredShopConfig.Values); }

	private static ItemInShopconfig[] ToConfig(IEnumerable<ShopItemProperty> items)
	{
		List<ItemInShopconfig> list = new List<ItemInShopconfig>();
		foreach (ShopItemProperty item in items)
			list.Add(new ItemInShopconfig { itemCalled = item });
		return list.ToArray();
	}

	/// <summary>
	/// The featured row with this id, or null.
	/// </summary>
	public ShopItemProperty GetItemFeatureShop(string id)
	{
		ShopItemProperty item;
		return featuredShopConfig.TryGetValue(id, out item) ? item : null;
	}

	/// <summary>
	/// Featured rows whose id starts with key ("priority_cloth") and of the given rarity.
	/// </summary>
	public List<ShopItemProperty> GetItemsFeatureShop(string key, ShopItemRare rare)
	{
		List<ShopItemProperty> items = new List<ShopItemProperty>();
		foreach (ShopItemProperty item in featuredShopConfig.Values)
		{
			if (item.Id.StartsWith(key, StringComparison.Ordinal) && item.Rare == (int)rare)
				items.Add(item);
		}
		return items;
	}

	public ShopItemProperty[] NormalCloths() { return ClothsOfRare(ShopItemRare.common); }

	public ShopItemProperty[] RareCloths() { return ClothsOfRare(ShopItemRare.rare); }

	public ShopItemProperty[] LengenDaryCloth() { return ClothsOfRare(ShopItemRare.legendary); }

	private ShopItemProperty[] ClothsOfRare(ShopItemRare rare)
	{
		List<ShopItemProperty> list = new List<ShopItemProperty>();
		foreach (Dictionary<string, ShopItemProperty> items in shopItemConfig.Values)
		{
			foreach (ShopItemProperty item in items.Values)
			{
				if (item.Rare == (int)rare)
					list.Add(item);
			}
		}
		return list.ToArray();
	}

	public int GetNumOfItemUnlockAtLevel(int level)
	{
		int count = 0;
		foreach (Dictionary<string, ShopItemProperty> items in shopItemConfig.Values)
		{
			foreach (ShopItemProperty item in items.Values)
			{
				if (item.UnlockLevel == level)
					count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Once a day, or when a featured cat row has none yet, picks the breed each featured cat row
	/// sells (PlayerData.randomFeaturedCat) from the cats of its rarity.
	/// </summary>
	public void CheckRefreshFeaturedCat()
	{
		PlayerData p = PlayerData.Current;
		if (p.randomFeaturedCat == null)
			p.randomFeaturedCat = new Dictionary<string, string>();
		int today = GameUtils.getCurrentTimeSecondLocalTime() / 86400;
		bool newDay = PlayerPrefs.GetInt(FEATURED_CAT_DAY_KEY, -1) != today;
		foreach (ShopItemProperty item in featuredShopConfig.Values)
		{
			if (item.FeaturedType != FeaturedType.Cat || (!newDay && p.randomFeaturedCat.ContainsKey(item.Id)))
				continue;
			string[] cats = item.Rare == (int)ShopItemRare.legendary ? legendaryCats : item.Rare == (int)ShopItemRare.rare ? rareCats : normalCats;
			p.randomFeaturedCat[item.Id] = GameUtils.RandomInArray(cats);
			p.featuredshophasrefresh = 1;
		}
		PlayerPrefs.SetInt(FEATURED_CAT_DAY_KEY, today);
	}
	#endregion

	#region inventory notices
	public static void AddNewItemToInventory(int num = 1)
	{
		PlayerPrefs.SetInt(NEW_ITEM_KEY, GetNumOfNewItem() + num);
	}

	public static int GetNumOfNewItem()
	{
		return PlayerPrefs.GetInt(NEW_ITEM_KEY, 0);
	}

	public static void ResetInventoryNotify(int num)
	{
		PlayerPrefs.SetInt(NEW_ITEM_KEY, num);
	}

	/// <summary>
	/// Marks one more new toy of this id for the inventory's badge.
	/// </summary>
	public static void addListEffectNotice(string id)
	{
		Dictionary<string, int> notices = PlayerData.Current.listEffectNotice;
		int count;
		notices.TryGetValue(id, out count);
		notices[id] = count + 1;
	}

	public static void addListClothNotice(string type, string id)
	{
		Dictionary<string, Dictionary<string, int>> notices = PlayerData.Current.listClothNotice;
		Dictionary<string, int> ofType;
		if (!notices.TryGetValue(type, out ofType))
		{
			ofType = new Dictionary<string, int>();
			notices[type] = ofType;
		}
		int count;
		ofType.TryGetValue(id, out count);
		ofType[id] = count + 1;
	}

	/// <summary>
	/// Counts a use of a special candy (0 striped, 1 wrapped, 2 colour bomb); after
	/// TIMES_TO_STOP_IMAGE_TUTORIAL uses its loading-screen tutorial image is no longer shown.
	/// </summary>
	public static void ReCheckTimesShowImageTutorial(int typeTut)
	{
		PlayerData p = PlayerData.Current;
		if (typeTut < 0 || p == null || typeTut >= p.timesUsedSpeacalSwapAndPowerup.Count)
			return;
		p.timesUsedSpeacalSwapAndPowerup[typeTut]++;
		if (p.timesUsedSpeacalSwapAndPowerup[typeTut] >= TIMES_TO_STOP_IMAGE_TUTORIAL)
			p.imagesTutorial.Remove(typeTut);
	}
	#endregion
}
