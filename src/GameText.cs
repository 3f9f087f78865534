/*
 * Serves the game's texts in the current language from SmartLocalization's LanguageManager, and
 * reapplies the saved language code when the singleton wakes. Single texts go through T, whose
 * CallerMemberName default makes each property's own name the lookup key. Numbered lists go
 * through Lines, which reads prefix_1, prefix_2 and so on until a key comes back null or empty.
 * The cat speech tables are built by ReloadText on the first read of MEOW_SPEECH or
 * MEOW_EFFECT_SPEECH and kept in fields, so after a language change they keep the old language
 * until ReloadText is called again. FixText and ConvertText prepare any text for display,
 * reshaping Arabic only while that culture is loaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SmartLocalization;
using ArabicSupport;
using UnityEngine;

/// <summary>
/// The game's texts in the current language. Each TEXT_... member answers the text of the key
/// of the same name (Resources/Localization/&lt;code&gt;.txt); lists are the keys KEY_1, KEY_2, ...
/// as far as they go. A missing key answers an empty text.
/// </summary>
public class GameText : Singleton<GameText>
{
	/// <summary>
	/// These names serve both as the keys of MEOW_EFFECT_SPEECH and as suffixes of the text keys.
	/// "Chilli" reads MEOW_EFFECT_SPEECH_Chilli_1, MEOW_EFFECT_SPEECH_Chilli_2 and so on. Adding a
	/// name here adds a list for it on the next ReloadText.
	/// </summary>
	private static readonly string[] EffectSpeeches = { "Chilli", "Exotic", "Dog", "Big", "Spring" };

	/// <summary>
	/// Holds one list per MeowSkin value, stored at index (int)skin. It is null until ReloadText
	/// first runs, and both property getters test that null to decide whether to build.
	/// </summary>
	private List<string>[] meowSpeech;
	/// <summary>
	/// Maps each EffectSpeeches name to its lines. Like meowSpeech, it is null until ReloadText
	/// first runs and is replaced whole on each reload.
	/// </summary>
	private Dictionary<string, string[]> meowEffectSpeech;

	/// <summary>
	/// The language the player chose (PlayerPrefs LANG_CODE) is loaded again at the start.
	/// </summary>
	protected override void Awake()
	{
		// The Singleton base runs first, then the language switches only if a code was ever saved.
		// Without a saved code, LanguageManager keeps the language it chose on its own.
		base.Awake();
		// The stored string is passed straight to ChangeLanguage. It is the saved choice, read
		// again on every start.
		if (PlayerPrefs.HasKey(GameConsts.LANG_CODE_KEY))
			LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetString(GameConsts.LANG_CODE_KEY));
	}

	/// <summary>
	/// With no argument, the compiler fills key with the calling member's name, so the BAKING_MODE
	/// getter looks up "BAKING_MODE". Renaming a property therefore changes the key it reads.
	/// </summary>
	private static string T([CallerMemberName] string key = null)
	{
		// A null answer for a missing key becomes an empty string, so no text property returns
		// null.
		return LanguageManager.Instance.GetTextValue(key) ?? string.Empty;
	}

	/// <summary>
	/// The texts of prefix_1, prefix_2, ... up to the first missing key.
	/// </summary>
	private static List<string> Lines(string prefix)
	{
		// The caller always gets a list back, even when prefix_1 itself is missing, in which case
		// the list is empty.
		List<string> lines = new List<string>();
		// Counting starts at 1 and has no upper limit. Only a missing or empty text ends the loop.
		for (int i = 1; ; i++)
		{
			// The key is built as prefix, underscore, number. Lines("COIN_SHOP_PACK_NAME") asks
			// for COIN_SHOP_PACK_NAME_1, then COIN_SHOP_PACK_NAME_2, and so on.
			string text = LanguageManager.Instance.GetTextValue(prefix + "_" + i);
			// The first gap ends the list, so with keys X_1, X_2 and X_4 only two lines come back.
			// An empty text at any index stops the list just as a missing key does.
			if (string.IsNullOrEmpty(text))
				return lines;
			lines.Add(text);
		}
	}

	/// <summary>
	/// Rebuilds the cat speech lists after a language change.
	/// </summary>
	public void ReloadText()
	{
		// The shared lines head every breed's list, followed by that breed's own lines. Three
		// MEOW_SPEECH lines and two MEOW_SPEECH_<skin> lines give that breed five lines.
		List<string> common = Lines("MEOW_SPEECH");
		// Enum.GetValues yields each defined MeowSkin value. In the loop, skin's ToString gives
		// the value's name, which becomes the key suffix.
		Array skins = Enum.GetValues(typeof(MeowSkin));
		// The array is sized by the number of enum values, and each list is stored at the value's
		// integer.
		meowSpeech = new List<string>[skins.Length];
		foreach (MeowSkin skin in skins)
		{
			// Each breed gets a new copy of common, so adding its own lines touches neither the
			// shared list nor other breeds.
			List<string> lines = new List<string>(common);
			// A breed without MEOW_SPEECH_<skin> keys adds nothing and keeps only the common
			// lines.
			lines.AddRange(Lines("MEOW_SPEECH_" + skin));
			// After this loop every MeowSkin value has a non-null list, though a list may be empty
			// if the language has no speech keys.
			meowSpeech[(int)skin] = lines;
		}
		// A fresh dictionary replaces the old one, so no effect keeps lines from the language
		// loaded before.
		meowEffectSpeech = new Dictionary<string, string[]>();
		// Every effect name gets an entry, an empty array when its keys are absent. Callers can
		// index by any EffectSpeeches name without a missing-key check.
		foreach (string effect in EffectSpeeches)
			meowEffectSpeech[effect] = Lines("MEOW_EFFECT_SPEECH_" + effect).ToArray();
	}

	/// <summary>
	/// What a cat of each breed says, by (int)MeowSkin.
	/// </summary>
	public List<string>[] MEOW_SPEECH
	{
		// The first read of either property builds both tables, because ReloadText fills both
		// fields together.
		get
		{
			// The table is only built when the field is null. After a later language change it
			// keeps the old texts until ReloadText is called explicitly.
			if (meowSpeech == null)
				ReloadText();
			// The same array is returned on every read, so changes a caller makes to it stay for
			// other callers until the next ReloadText.
			return meowSpeech;
		}
	}

	/// <summary>
	/// What a cat says under a toy's effect: "Chilli", "Exotic", "Dog", "Big", "Spring".
	/// </summary>
	public Dictionary<string, string[]> MEOW_EFFECT_SPEECH
	{
		// This getter builds lazily in the same way as MEOW_SPEECH, and the two share one build.
		get
		{
			// Reading this property first also builds meowSpeech, since both fields are filled by
			// the same call.
			if (meowEffectSpeech == null)
				ReloadText();
			// The returned dictionary is the shared cached one, not a copy.
			return meowEffectSpeech;
		}
	}

	/// <summary>
	/// Shapes Arabic text for display; other languages are left as they are.
	/// </summary>
	public string FixText(string text)
	{
		// Null and empty input both give an empty string, so the result is never null.
		if (string.IsNullOrEmpty(text))
			return string.Empty;
		// The test uses the culture LanguageManager has loaded, not the code saved in PlayerPrefs.
		// A text fixed before a language switch is not reshaped again afterwards.
		if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar")
			return ArabicFixer.Fix(text);
		// For every other language the same string instance comes back unchanged.
		return text;
	}

	/// <summary>
	/// FixText after turning each backslash-n written in a text into a line break.
	/// </summary>
	public string ConvertText(string text)
	{
		// Replaces the two characters backslash and n, as written in the language file, with a
		// real line break. "A\nB" from the file becomes two lines. Null passes on to FixText and
		// comes back empty.
		return FixText(text == null ? null : text.Replace("\\n", "\n"));
	}

	/// <summary>Names of the small, medium, big and free coin packs.</summary>
	public string[] CoinShopPackNames { get { return Lines("COIN_SHOP_PACK_NAME").ToArray(); } }

	/// <summary>Names of the small, medium, big and free diamond packs.</summary>
	public string[] DiamondShopPackNames { get { return Lines("DIAMOND_SHOP_PACK_NAME").ToArray(); } }

	/// <summary>The first tutorial's messages, a new array each time (callers convert it in place).</summary>
	public string[] SIMULATION_TUTORIAL_FIRST_GIFT { get { return Lines("SIMULATION_TUTORIAL_FIRST_GIFT").ToArray(); } }

	/// <summary>
	/// Like the other list properties, this builds a new array through Lines on every read.
	/// Repeated reads in a loop each query LanguageManager afresh.
	/// </summary>
	public string[] SIMULATION_TUTORIAL_FIND_FRIEND { get { return Lines("SIMULATION_TUTORIAL_FIND_FRIEND").ToArray(); } }

	/// <summary>
	/// The key is passed explicitly because this property's name differs from its key CREDIT_INFO.
	/// Relying on the default would look up "creditInfo" instead.
	/// </summary>
	public string creditInfo { get { return T("CREDIT_INFO"); } }

	/// <summary>
	/// From here on, each getter uses T's default, so its key is exactly the property name as
	/// written. None of these texts is cached: each read asks LanguageManager again, so they follow
	/// a language change at once, unlike the cat speech tables.
	/// </summary>
	public string BAKING_CAKES_LEFT { get { return T(); } }
	public string BAKING_MODE { get { return T(); } }
	public string BUY_CONFIRM_DESC { get { return T(); } }
	public string BUY_CONFIRM_DESC_DIAMONDS { get { return T(); } }
	public string BUY_CONFIRM_TITLE { get { return T(); } }
	public string BUY_SUCCESS_DESC { get { return T(); } }
	public string BUY_SUCCESS_TITLE { get { return T(); } }
	public string CATSHOP_RESFRESH_TIME { get { return T(); } }
	public string CATSHOP_TITLE { get { return T(); } }
	public string CAT_BELLY { get { return T(); } }
	public string CAT_LIVE { get { return T(); } }
	public string CAT_RATE { get { return T(); } }
	public string CAT_TYPE { get { return T(); } }
	public string DATA_RECOVERY_COMPENSATION { get { return T(); } }
	public string DATA_RECOVERY_REVERT { get { return T(); } }
	public string DRESS_BUTTON { get { return T(); } }
	/// <summary>
	/// The numbered mission texts here and below are separate properties read through T one key at
	/// a time, not lists built by Lines.
	/// </summary>
	public string EASTER_MISSION_1 { get { return T(); } }
	public string EASTER_MISSION_2 { get { return T(); } }
	public string EASTER_MISSION_3 { get { return T(); } }
	public string GETSOCIAL_PURCHASE_CONFIRM_TEXT { get { return T(); } }
	public string GIFTSHOP_TITLE { get { return T(); } }
	public string KEEP_COLLECTING { get { return T(); } }
	public string MISSION_BUTTON_CLAIM { get { return T(); } }
	public string MISSION_DESCRIPTION_BAMBOO_GARDEN { get { return T(); } }
	public string MISSION_DESCRIPTION_CANDY_GARDEN { get { return T(); } }
	public string MISSION_DESCRIPTION_CHASING_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_DRESS { get { return T(); } }
	public string MISSION_DESCRIPTION_EARN_COIN { get { return T(); } }
	public string MISSION_DESCRIPTION_EATING_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_FEED_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_FISHING { get { return T(); } }
	public string MISSION_DESCRIPTION_GALAXY_GARDEN { get { return T(); } }
	public string MISSION_DESCRIPTION_GIANT_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_HUNGRY_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_LEVELUP { get { return T(); } }
	public string MISSION_DESCRIPTION_RED_GARDEN { get { return T(); } }
	public string MISSION_DESCRIPTION_SLEEPING_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_TALKING_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_TAP_CATS { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_COMMONBOX_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_COMMONBOX_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_FACE_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_FACE_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_HAT_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_HAT_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_LENGENDBOX_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_LENGENDBOX_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_NECK_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_NECK_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_RAREBOX_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_RAREBOX_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_TIME_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_TIME_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_WINGS_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_UNBOX_WINGS_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_BONE_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_BONE_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_CHILI_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_CHILI_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_GIAN_CAT_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_GIAN_CAT_2 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_MOUSE_1 { get { return T(); } }
	public string MISSION_DESCRIPTION_USE_TOY_MOUSE_2 { get { return T(); } }
	public string MISSION_TITLE { get { return T(); } }
	public string REWARD_LEFT { get { return T(); } }
	/// <summary>
	/// Each of these numbered keys is read only through its own property. The number in the name is
	/// part of the key, and Lines is not involved.
	/// </summary>
	public string SAINT_PATRICK_MISSION_1 { get { return T(); } }
	public string SAINT_PATRICK_MISSION_3 { get { return T(); } }
	public string TAP_ME { get { return T(); } }
	public string TEXT_ADS_NOT_AVAILABLE_DESC { get { return T(); } }
	public string TEXT_ADS_NOT_AVAILABLE_TITLE { get { return T(); } }
	public string TEXT_ALERT_APP_INSTALL_TITLE { get { return T(); } }
	public string TEXT_ALERT_FACEBOOK_APP_INSTALL { get { return T(); } }
	public string TEXT_ALERT_TWITTER_APP_INSTALL { get { return T(); } }
	public string TEXT_BALL_DESC { get { return T(); } }
	public string TEXT_BONE_DESC { get { return T(); } }
	public string TEXT_BUS_STOP_GARDEN { get { return T(); } }
	public string TEXT_BUTTON_ASK_FRIENDS { get { return T(); } }
	public string TEXT_BUTTON_SEND { get { return T(); } }
	public string TEXT_CHILLI_DESC { get { return T(); } }
	public string TEXT_COMMON_BOX { get { return T(); } }
	public string TEXT_DAILY_REWARD_CLOSE { get { return T(); } }
	public string TEXT_DEFAULT_GARDEN_NAME { get { return T(); } }
	public string TEXT_DIALOG_BUY { get { return T(); } }
	public string TEXT_DIALOG_BUY_NOW { get { return T(); } }
	public string TEXT_DIALOG_CHOOSE_LANGUAGE_DESC { get { return T(); } }
	public string TEXT_DIALOG_EXIT_TITLE { get { return T(); } }
	public string TEXT_DIALOG_FREE { get { return T(); } }
	public string TEXT_DIALOG_NO { get { return T(); } }
	public string TEXT_DIALOG_NOT_ENOUGH_COIN_DESC { get { return T(); } }
	public string TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE { get { return T(); } }
	public string TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC { get { return T(); } }
	public string TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE { get { return T(); } }
	public string TEXT_DIALOG_NOT_NOW { get { return T(); } }
	public string TEXT_DIALOG_NO_DELETE_IT { get { return T(); } }
	public string TEXT_DIALOG_OK { get { return T(); } }
	public string TEXT_DIALOG_OKAY { get { return T(); } }
	public string TEXT_DIALOG_OKIE { get { return T(); } }
	public string TEXT_DIALOG_OPTION_LANGUAGE { get { return T(); } }
	public string TEXT_DIALOG_QUIT_DESC { get { return T(); } }
	public string TEXT_DIALOG_QUIT_TITLE { get { return T(); } }
	public string TEXT_DIALOG_THANK_FOR_RATING_DES { get { return T(); } }
	public string TEXT_DIALOG_THANK_FOR_RATING_TITLE { get { return T(); } }
	public string TEXT_DIALOG_YES { get { return T(); } }
	public string TEXT_DOUBLE_REWARD { get { return T(); } }
	public string TEXT_DRESSING_ROOM_CANCEL { get { return T(); } }
	public string TEXT_DRESSING_ROOM_OWNED { get { return T(); } }
	public string TEXT_DRESSING_ROOM_UNDRESS { get { return T(); } }
	public string TEXT_FACEBOOK_LOGIN_REQUIRE { get { return T(); } }
	public string TEXT_FACEBOOK_OFFER_LOGIN_MESSAGE { get { return T(); } }
	public string TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_LIKE_POST { get { return T(); } }
	public string TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_MAILBOX { get { return T(); } }
	public string TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_POST_COMMENT { get { return T(); } }
	public string TEXT_FACEBOOK_SHARE_MESSAGE { get { return T(); } }
	public string TEXT_GIANT_DONUT_DESC { get { return T(); } }
	public string TEXT_IAP_HALLOWEEN_PACK_1 { get { return T(); } }
	public string TEXT_IAP_HALLOWEEN_PACK_2 { get { return T(); } }
	public string TEXT_IAP_HALLOWEEN_PACK_3 { get { return T(); } }
	public string TEXT_LENGEDARY_BOX { get { return T(); } }
	public string TEXT_LOGIN_ERROR_MESSAGE { get { return T(); } }
	public string TEXT_LOGIN_ERROR_TITLE { get { return T(); } }
	public string TEXT_LOVE_CHOCOLATE_DESC { get { return T(); } }
	public string TEXT_MESSAGE_ASK_FISH { get { return T(); } }
	public string TEXT_MESSAGE_SEND_FISH { get { return T(); } }
	public string TEXT_MISSION_FACEBOOK { get { return T(); } }
	public string TEXT_MISSION_SKIP_BUTTON { get { return T(); } }
	public string TEXT_MISSION_TWEETER { get { return T(); } }
	public string TEXT_MUSICBOX_DESC { get { return T(); } }
	public string TEXT_NEW_GAME { get { return T(); } }
	public string TEXT_NO_FB_REQUEST { get { return T(); } }
	public string TEXT_PREFAB_ALBUM_SAVE { get { return T(); } }
	public string TEXT_PREFAB_ALBUM_SAY_SOMETHING { get { return T(); } }
	public string TEXT_PREFAB_BUS_INFO_PANEL_TITLE { get { return T(); } }
	public string TEXT_PREFAB_BUS_INFO_PLAY { get { return T(); } }
	public string TEXT_PREFAB_BUS_INFO_TITLE_CHOPPING { get { return T(); } }
	public string TEXT_PREFAB_BUS_INFO_TITLE_FISHING { get { return T(); } }
	public string TEXT_PREFAB_BUS_INFO_TITLE_PICKING { get { return T(); } }
	public string TEXT_PREFAB_CLOTH_PREVIEW_UNBLOCK_AT { get { return T(); } }
	public string TEXT_PREFAB_CLOTH_PREVIEW_UNBLOCK_DESC { get { return T(); } }
	public string TEXT_PREFAB_CLOTH_SHOP_CLOSE { get { return T(); } }
	public string TEXT_PREFAB_DAILY_REWARD_CLAIM { get { return T(); } }
	public string TEXT_PREFAB_EXTEND_POPULATION_DESC { get { return T(); } }
	public string TEXT_PREFAB_EXTEND_POPULATION_LATER { get { return T(); } }
	public string TEXT_PREFAB_EXTEND_POPULATION_TITLE { get { return T(); } }
	public string TEXT_PREFAB_FREE_STUFF_FACEBOOK { get { return T(); } }
	public string TEXT_PREFAB_FREE_STUFF_RATE { get { return T(); } }
	public string TEXT_PREFAB_FREE_STUFF_TITLE { get { return T(); } }
	public string TEXT_PREFAB_FREE_STUFF_TWITTER { get { return T(); } }
	public string TEXT_PREFAB_MORE_FOOD_TITLE { get { return T(); } }
	/// <summary>
	/// The _1 and _2 contents are two independent keys. A missing one gives an empty string rather
	/// than shortening a list.
	/// </summary>
	public string TEXT_PREFAB_MORE_MISSION_CONTENT_1 { get { return T(); } }
	public string TEXT_PREFAB_MORE_MISSION_CONTENT_2 { get { return T(); } }
	public string TEXT_PREFAB_MORE_MISSION_TITLE { get { return T(); } }
	public string TEXT_PREFAB_NO_SPACE_DESC { get { return T(); } }
	public string TEXT_PREFAB_NO_SPACE_REMOVE_CURRENT { get { return T(); } }
	public string TEXT_PREFAB_NO_SPACE_REMOVE_OLD { get { return T(); } }
	public string TEXT_PREFAB_NO_SPACE_TITLE { get { return T(); } }
	public string TEXT_PREFAB_NO_SPACE_UPGRADE_INVENTORY { get { return T(); } }
	public string TEXT_PREFAB_SHOP_TITLE { get { return T(); } }
	public string TEXT_PREFAB_STORAGE_OFFER_DESC { get { return T(); } }
	public string TEXT_PREFAB_STORAGE_OFFER_TITLE { get { return T(); } }
	public string TEXT_PREFAB_STORAGE_OFFER_UNLIMIT_DESC { get { return T(); } }
	public string TEXT_PREFAB_STORAGE_OFFER_UNLIMIT_TITLE { get { return T(); } }
	public string TEXT_PREFAB_THANK_YOU_DESC { get { return T(); } }
	public string TEXT_PREFAB_TUTORIAL_TAP_TO_CONTINUE { get { return T(); } }
	public string TEXT_RARE_BOX { get { return T(); } }
	public string TEXT_RESTORE_GAME { get { return T(); } }
	public string TEXT_RETRY { get { return T(); } }
	public string TEXT_REWARD_DESC { get { return T(); } }
	public string TEXT_REWARD_FAILED_DESC { get { return T(); } }
	public string TEXT_REWARD_FAILED_TITLE { get { return T(); } }
	public string TEXT_REWARD_MISSION_DESC { get { return T(); } }
	public string TEXT_REWARD_SHARE_DESC { get { return T(); } }
	public string TEXT_REWARD_TITLE { get { return T(); } }
	public string TEXT_ROBO_MOUSE_DESC { get { return T(); } }
	public string TEXT_SHARE_SOCIAL_MESSAGE { get { return T(); } }
	public string TEXT_SHARE_SOCIAL_TITLE { get { return T(); } }
	public string TEXT_SHOP_SEE_YA { get { return T(); } }
	public string TEXT_SHOP_THANK_YOU { get { return T(); } }
	public string TEXT_SPRING_CUPCAKE_DESC { get { return T(); } }
	public string TEXT_TITLE_FB_REQUESTS { get { return T(); } }
	public string TEXT_TITLE_FEATURED { get { return T(); } }
	public string TEXT_TITLE_MORE_COINS { get { return T(); } }
	public string TEXT_TITLE_MORE_DIAMONDS { get { return T(); } }
	public string TEXT_TITLE_MORE_POWER_UPS { get { return T(); } }
	public string TEXT_TITLE_SALEOFF { get { return T(); } }
	public string TEXT_TITLE_TOYS { get { return T(); } }
	public string TEXT_TRANSFER_CODE_INPUT { get { return T(); } }
	public string TEXT_TRANSFER_CODE_OUTPUT { get { return T(); } }
	public string TEXT_TRANSFER_CURRENT_GAME { get { return T(); } }
	public string TEXT_TRANSFER_DATA_TITLE { get { return T(); } }
	public string TEXT_TRANSFER_DOWN_FAILED { get { return T(); } }
	public string TEXT_TRANSFER_NEW_GAME { get { return T(); } }
	public string TEXT_TRANSFER_RESTORE { get { return T(); } }
	public string TEXT_TRANSFER_UP_FAILED { get { return T(); } }
	public string TEXT_TUTORIAL_DIALOG_OUT_OF_MOVES_TITLE { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_DRAG_CAT_ON_GARDEN { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_FINISH { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_SELECT_BUS { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_SWIPE_LEFT_TO_GARDEN { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_TAKE_PICTURE { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_TAP_INVENTORY { get { return T(); } }
	public string TEXT_TUTORIAL_SIMULATION_WEAR_CLOTH { get { return T(); } }
	public string TEXT_TWITTER_SHARE_MESSAGE { get { return T(); } }
	public string TEXT_UNBOXREWARD_LEFT { get { return T(); } }
	public string TEXT_UNBOXREWARD_POWERUP_BREAK_NAME { get { return T(); } }
	public string TEXT_UNBOXREWARD_POWERUP_CLEAR_NAME { get { return T(); } }
	public string TEXT_UNBOXREWARD_POWERUP_DESTROY_NAME { get { return T(); } }
	public string TEXT_UNBOXREWARD_TAP_TO_CONTINUE { get { return T(); } }
	public string TEXT_XMAS_MISSION_COLLECT_BOX { get { return T(); } }
	public string TEXT_XMAS_MISSION_COLLECT_ITEM { get { return T(); } }
	/// <summary>
	/// The singular and plural forms are separate keys and separate properties, so choosing between
	/// DAY_LEFT and DAYS_LEFT is up to the caller.
	/// </summary>
	public string TEXT_XMAS_MISSION_DAYS_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_DAY_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_EARN_STAR { get { return T(); } }
	public string TEXT_XMAS_MISSION_HOURS_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_HOUR_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_MINUTES_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_MINUTE_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_REWARDS { get { return T(); } }
	public string TEXT_XMAS_MISSION_SECOND_LEFT { get { return T(); } }
	public string TEXT_XMAS_MISSION_ULTIMATE { get { return T(); } }
	public string TOYSHOP_TITLE { get { return T(); } }
	/// <summary>
	/// As with every getter in this block, an absent key gives an empty string, which a caller can
	/// pass on to FixText or ConvertText unchanged.
	/// </summary>
	public string TOY_CARROT_DESC { get { return T(); } }
}
