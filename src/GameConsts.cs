/*
 * Holds the game's shared constants and a small set of global runtime values in one class, so any
 * scene or system can read them through the class name without holding an instance. Most members
 * are compile-time constants: scene names, resource paths for dialog and effect prefabs, integer
 * ids for candies, modes, abilities, sounds and directions, and animation or event name strings. A
 * few public static fields carry session state, such as the mission count, the claim and offer
 * flags, and cached offers. Any code can read or overwrite these, so their current values depend
 * on the order in which callers set them. The single method, randomMode, picks a random mode id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Every member is const or static, so an instance carries no data. Const values are copied into
/// each caller when it is compiled, while static fields are read at runtime. Changing a const
/// therefore takes effect only after whatever uses it is rebuilt.
/// </summary>
public class GameConsts {

	/// <summary>
	/// Eight, which equals NUM_OF_EARTH_GARDEN (5) plus NUM_OF_SKY_GARDEN (3). Because this is a
	/// const, it does not follow those two static fields if they are changed at runtime.
	/// </summary>
	public const int MaximumLoadGarden = 8;

	/// <summary>
	/// Starts at 0, and nothing in this class increments or resets it.
	/// </summary>
	public static int NumberOfMissionFinish;

	/// <summary>
	/// Defaults to false; its value is whatever the last caller assigned.
	/// </summary>
	public static bool WaitingForClaim;

    public static bool IsBoardMissionActive = false;

	/// <summary>
	/// Returns 0, 1 or 2 with roughly equal chance, because UnityEngine.Random.Range with integer
	/// arguments excludes the upper bound. These values match the feed, gift and locket mode ids
	/// below; DEFAULT_MODE_BAKING_TYPE_ID (3) is never returned.
	/// </summary>
	public static int randomMode(){
		// The UnityEngine prefix is required because both imported namespaces, UnityEngine and
		// System, define Random, so the bare name would be ambiguous and would not compile.
		return UnityEngine.Random.Range(0, 3);
	}

	/// <summary>
	/// Starts as ShareSocial.Other. Being static, it keeps the last assigned value for the rest of
	/// the session.
	/// </summary>
	public static ShareSocial shareSocial = ShareSocial.Other;

	#region General
	public const string DEFAULT_PACKAGE_NAME = "com.example.fancycats";
	public const string DEFAULT_APPLE_ID = "YOUR_APPLE_APP_ID";
	/// <summary>
	/// 0.75 is DEFAULT_SCREEN_WIDTH divided by DEFAULT_SCREEN_HEIGHT (1536 / 2048 = 0.75). Editing
	/// one of these three values without the others breaks that equality.
	/// </summary>
	public const float DEFAULT_CAMERA_ASPECT = 0.75f;
	public const float DEFAULT_SCREEN_WIDTH = 1536.0f;
	public const float DEFAULT_SCREEN_HEIGHT = 2048.0f;
	/// <summary>
	/// Mode ids run from 0 to 3 with no gaps, and randomMode only ever produces the first three.
	/// </summary>
	public const int DEFAULT_MODE_FEED_TYPE_ID = 0;
	public const int DEFAULT_MODE_GIFT_TYPE_ID = 1;
	public const int DEFAULT_MODE_LOCKET_TYPE_ID = 2;
	public const int DEFAULT_MODE_BAKING_TYPE_ID = 3;
    public const string DEFAULT_PUSH_NOTIFICATION_ID = "local_push";
	#endregion

	#region Scene Name
	/// <summary>
	/// These are plain strings with no compile-time check against the project's scenes, so a
	/// misspelled name is only noticed when code uses it.
	/// </summary>
	public const string DEFAULT_SCENE_GAME_NAME = "State_Game";
	public const string DEFAULT_SCENE_SIMULATION_NAME = "State_Simulation";
    public const string DEFAULT_SCENE_SIMULATION_SKY_NAME = "State_Simulation_Sky";
    public const string DEFAULT_SCENE_SPLASH_NAME = "State_Splash";
	public const string DEFAULT_SCENE_LOADING_NAME = "State_Loading";
	public const string DEFAULT_SCENE_ECARDS_NAME = "State_eCards";
	public const string DEFAULT_SCENE_EDITOR_MODE = "State_Editor";
	public const string DEFAULT_SCENE_STATE_EMPTY = "State_Empty";
	#endregion

	#region Prefab Name
	/// <summary>
	/// Paths are relative strings with no file extension. Most dialogs sit under
	/// prefabs/simulation, and a few sit under the puzzle, tutorial and credit folders.
	/// </summary>
	public const string DEFAULT_PREFAB_CAMERA_REGION = "prefabs/simulation/takephoto/CameraRegion";
    public const string DEFAULT_PREFAB_DIALOG_UNBLOCK_GARDEN = "prefabs/simulation/DialogUnblockGarden";
    public const string DEFAULT_PREFAB_DIALOG_UNBOX_REWARD = "prefabs/simulation/DialogUnboxReward";
    public const string DEFAULT_PREFAB_DIALOG_ALERT = "prefabs/simulation/DialogAlert";
	public const string DEFAULT_PREFAB_DIALOG_FORCE_UPDATE = "prefabs/simulation/DialogForceUpdate";
	public const string DEFAULT_PREFAB_DIALOG_YES_NO = "prefabs/simulation/DialogYesNo";
	public const string DEFAULT_PREFAB_DIALOG_EXTEND_POPULATION = "prefabs/simulation/DialogExtendPopulation";
    public const string DEFAULT_PREFAB_DIALOG_YES_NO_SMALL = "prefabs/simulation/DialogYesNoSmall";
	public const string DEFAULT_PREFAB_DIALOG_THANK_YOU = "prefabs/simulation/DialogThankYou";
    public const string DEFAULT_PREFAB_DIALOG_DIAMOND_SHOP = "prefabs/simulation/DialogDiamondShop";
    public const string DEFAULT_PREFAB_DIALOG_COIN_SHOP = "prefabs/simulation/DialogCoinShop";
    public const string DEFAULT_PREFAB_DIALOG_DONATE_BOX = "prefabs/simulation/DialogDonateBox";
    public const string DEFAULT_PREFAB_DIALOG_NO_SPACE = "prefabs/simulation/DialogNoSpace";
    public const string DEFAULT_PREFAB_DIALOG_STORAGE_OFFER = "prefabs/simulation/DialogStorageOffer";
    public const string DEFAULT_PREFAB_DIALOG_DAILY_REWARD = "prefabs/simulation/dailyreward/DialogDailyReward";
    /// <summary>
    /// The constant's name and the prefab it points to differ (DialogFreeCat). The same is true of
    /// DEFAULT_PREFAB_DIALOG_MORE_MISSION, which points to DialogMoreBus, so search by the path
    /// string when locating the asset.
    /// </summary>
    public const string DEFAULT_PREFAB_DIALOG_FREE_STUFF = "prefabs/simulation/DialogFreeCat";
    public const string DEFAULT_PREFAB_DIALOG_MORE_FOOD = "prefabs/simulation/DialogMoreFood";
    public const string DEFAULT_PREFAB_DIALOG_MORE_MISSION = "prefabs/simulation/DialogMoreBus";
    public const string DEFAULT_PREFAB_DIALOG_OPTION = "prefabs/simulation/DialogOption";
    public const string DEFAULT_PREFAB_DIALOG_BUS_INFO = "prefabs/simulation/DialogBusInfo";
    public const string DEFAULT_PREFAB_DIALOG_ALBUM = "prefabs/simulation/DialogAlbum";
    public const string DEFAULT_PREFAB_DIALOG_OUT_OF_BATTERY = "prefabs/simulation/DialogOutOfBattery";
	public const string DEFAULT_PREFAB_DIALOG_POWER_UP_SHOP = "prefabs/simulation/DialogPowerupShop";
	public const string DEFAULT_PREFAB_DIALOG_MORE_TURN = "prefabs/puzzle/dialog/DialogMoreTurn";
	public const string DEFAULT_PREFAB_DIALOG_TUTORIAL_CAMERA = "prefabs/tutorial/TutorialCamera";
    public const string DEFAULT_PREFAB_DIALOG_RATING = "prefabs/simulation/DialogRating";
	public const string DEFAULT_PREFAB_DIALOG_CREDIT = "prefabs/credit/Credits";
	public const string DEFAULT_PREFAB_DIALOG_LANGUAGE_SELECT = "prefabs/simulation/DialogLanguageSelection";
    public const string DEFAULT_PREFAB_DIALOG_CATBOOK = "prefabs/simulation/DialogCatBook";
    public const string DEFAULT_PREFAB_DIALOG_ASK_FRIENDS = "prefabs/simulation/DialogAskFriends";
    public const string DEFAULT_PREFAB_DIALOG_FB_REQUESTS = "prefabs/simulation/DialogFBRequests";
    public const string DEFAULT_PREFAB_DIALOG_HALLOWEEN_PACK = "prefabs/simulation/DialogHalloweenPack";
    public const string DEFAULT_PREFAB_DIALOG_DDNA_OFFER = "prefabs/simulation/DialogDDNAOffer";
    public const string DEFAULT_PREFAB_DIALOG_CHANGE_NICK_NAME = "prefabs/simulation/DialogChangeNickName";
    public const string DEFAULT_PREFAB_DIALOG_GARDEN = "prefabs/simulation/DialogGarden";
	public const string DEFAULT_PREFAB_DIALOG_TRANSFER_DATA = "prefabs/simulation/DialogTransferData";
	public const string DEFAULT_PREFAB_DIALOG_UPLOAD_DATA = "prefabs/simulation/DialogUploadData";
    public const string DEFAULT_PREFAB_FRIEND = "prefabs/simulation/FBFriend";
    public const string DEFAULT_PREFAB_REQUEST = "prefabs/simulation/FBRequest";
    public const string DEFAULT_PREFAB_CLAIM_FISH = "prefabs/simulation/ClaimFishEffect";

    /// <summary>
    /// Unlike the surrounding constants, these three are mutable static ints. Any code can change
    /// them at runtime, and readers see the current value rather than a compiled-in copy.
    /// </summary>
    public static int NUM_OF_EARTH_GARDEN = 5;
    public static int NUM_OF_SKY_GARDEN = 3;

    public static int HOURS_OF_GROOMING = 24;

	public const string DEFAULT_PREFAB_TUTORIAL_MASK_1 = "prefabs/tutorial/TutorialMask1";
	public const string DEFAULT_PREFAB_TUTORIAL_MASK_2 = "prefabs/tutorial/TutorialMask2";

    #endregion

    #region Config
    public const float DEFAULT_TIME_PLAY = 60.0f;
	public const int DEFAULT_GAME_TURN = 10;
	#endregion

	#region Swipe Direction
	/// <summary>
	/// Directions start at 1, so an int left at its default of 0 matches none of them. They are
	/// numbered clockwise from left: left, up, right, down.
	/// </summary>
	public const int DEFAULT_SWIPE_DIRECTION_LEFT = 1;
	public const int DEFAULT_SWIPE_DIRECTION_UP = 2;
	public const int DEFAULT_SWIPE_DIRECTION_RIGHT = 3;
	public const int DEFAULT_SWIPE_DIRECTION_DOWN = 4;
	#endregion

	#region Timing
	public const float DEFAULT_TIME_READY_GAME = 0.0f;
	public const float DEFAULT_TIME_RESTART_GAME = 2.0f;
	#endregion

	#region TAG
	/// <summary>
	/// The gift and locket tags each come in three sized variants plus a separate part tag, while
	/// the blocker has one variant and a part tag.
	/// </summary>
	public const string DEFAULT_TAG_CANDY = "candy";
	public const string DEFAULT_TAG_DROP = "drop";
	public const string DEFAULT_TAG_GIFT11 = "gift11";
	public const string DEFAULT_TAG_GIFT22 = "gift22";
	public const string DEFAULT_TAG_GIFT33 = "gift33";
	public const string DEFAULT_TAG_GIFTPART = "giftpart";
	public const string DEFAULT_TAG_LOCKET11 = "locket11";
	public const string DEFAULT_TAG_LOCKET22 = "locket22";
	public const string DEFAULT_TAG_LOCKET33 = "locket33";
	public const string DEFAULT_TAG_LOCKETPART = "locketpart";
	public const string DEFAULT_TAG_BLOCKER11 = "blocker11";
	public const string DEFAULT_TAG_BLOCKERPART = "blockerpart";
	#endregion

	#region Candy Type
	/// <summary>
	/// Candy ids run without gaps from 0 to 17. The six plain candies take 0 to 5, followed by the
	/// diamond, three gifts, the blocker and the remaining special pieces, so a new id appended at
	/// 18 keeps the sequence unbroken.
	/// </summary>
	public const int DEFAULT_CANDY_1_ID = 0;
	public const int DEFAULT_CANDY_2_ID = 1;
	public const int DEFAULT_CANDY_3_ID = 2;
	public const int DEFAULT_CANDY_4_ID = 3;
	public const int DEFAULT_CANDY_5_ID = 4;
	public const int DEFAULT_CANDY_6_ID = 5;
    public const int DEFAULT_CANDY_DIAMOND_ID = 6;
	public const int DEFAULT_CANDY_GIFT_1_ID = 7;
	public const int DEFAULT_CANDY_GIFT_2_ID = 8;
	public const int DEFAULT_CANDY_GIFT_3_ID = 9;
	public const int DEFAULT_CANDY_BLOCKER_1_ID = 10;
    public const int DEFAULT_CANDY_ROCK_ID = 11;
    public const int DEFAULT_CANDY_METAL_ID = 12;
    public const int DEFAULT_CANDY_FISH_ID = 13;
    public const int DEFAULT_CANDY_CUPCAKE_ID = 14;
    public const int DEFAULT_CANDY_JAMJAR_ID = 15;
    public const int DEFAULT_CHOCOLATE_CAT_ID = 16;
    public const int DEFAULT_COOKIE_ID = 17;
    #endregion

    public const float DEFAULT_CANDY_NEAR_LIMIT = 0.8f;

	#region Gift Part Type
	/// <summary>
	/// Gift types start at 1, unlike the 0-based candy ids. Each type pairs with the idle animation
	/// name that shares its position in the list, so type 2 goes with rare_idle.
	/// </summary>
	public const int DEFAULT_GIFT_TYPE_1 = 1;
	public const int DEFAULT_GIFT_TYPE_2 = 2;
	public const int DEFAULT_GIFT_TYPE_3 = 3;
	public const string DEFAULT_GIFT_TYPE_1_ANIM_NAME = "common_idle";
	public const string DEFAULT_GIFT_TYPE_2_ANIM_NAME = "rare_idle";
	public const string DEFAULT_GIFT_TYPE_3_ANIM_NAME = "legendary_idle";
	#endregion

	#region Coco's Ability Type
	/// <summary>
	/// 0 means no ability, and 1 to 5 cover the normal line and the special line, square and sphere
	/// kinds. These values overlap the plain candy ids 0 to 5, so a bare int cannot tell the two
	/// sets apart.
	/// </summary>
	public const int DEFAULT_CANDY_NONE = 0;
	public const int DEFAULT_CANDY_NORMAL_LINE = 1;
	public const int DEFAULT_CANDY_SPECIAL_LINE_LEFTRIGHT = 2;
	public const int DEFAULT_CANDY_SPECIAL_LINE_TOPDOWN = 3;
	public const int DEFAULT_CANDY_SPECIAL_SQUARE = 4;
	public const int DEFAULT_CANDY_SPECIAL_SPHERE = 5;
	#endregion

	#region Reward Point Type
	/// <summary>
	/// Ids run without gaps from 0 to 8. Four single specials come first, followed by five pairings
	/// of specials.
	/// </summary>
	public const int DEFAULT_REWARD_POINT_LINE_LEFTRIGHT_ID = 0;
	public const int DEFAULT_REWARD_POINT_LINE_TOPDOWN_ID = 1;
	public const int DEFAULT_REWARD_POINT_SQUARE_ID = 2;
	public const int DEFAULT_REWARD_POINT_SPHERE_ID = 3;
	public const int DEFAULT_REWARD_POINT_LINE_VS_LINE_ID = 4;
	public const int DEFAULT_REWARD_POINT_LINE_VS_SQUARE_LEFT_RIGHT_ID = 5;
	public const int DEFAULT_REWARD_POINT_LINE_VS_SQUARE_TOP_DOWN_ID = 6;
	public const int DEFAULT_REWARD_POINT_SQUARE_VS_SQUARE_ID = 7;
	public const int DEFAULT_REWARD_POINT_SPHERE_VS_SPHERE_ID = 8;
	#endregion

	#region Coco's Ability Name
	/// <summary>
	/// Effects are named by string rather than by id, so nothing checks these names at compile
	/// time.
	/// </summary>
	public const string DEFAULT_EFFECT_SQUARE_NAME = "3x3activ";
	public const string DEFAULT_EFFECT_LINE_LEFTRIGHT_NAME = "4activ_horizon";
	public const string DEFAULT_EFFECT_LINE_TOPDOWN_NAME = "4activ_vetical";
	public const string DEFAULT_EFFECT_SPECIAL_APPEAR_NAME = "appear";
	public const string DEFAULT_EFFECT_SPECIAL_FUSION_NORMAL_NAME = "fusion_normal";
	public const string DEFAULT_EFFECT_SPECIAL_FUSION_MONSTER_NAME = "fusion";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_LINE_VS_SQUARE_NAME = "3x3vs4";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SQUARE_VS_SQUARE_NAME = "33x33";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_SPHERE_FUSION_NAME = "5_GodCat_55";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_SPHERE_ACTIVE_NAME = "5_active_normal";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_SQUARE_FUSION_NAME = "5_GodCat_explode";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_SQUARE_ACTIVE_NAME = "5_active_explode";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_LINE_FUSION_NAME = "5_GodCat_striple";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_LINE_ACTIVE_NAME = "5_active_striple";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_VS_NORMAL_FUSION_NAME = "5_GodCat_normal";
	public const string DEFAULT_EFFECT_COMBO_SPECIAL_SPHERE_REPLACE_NAME = "5_replace";
	#endregion

	#region Soft Lock effect name
	public const string DEFAULT_EFFECT_SHUFFLE_NAME = "Shuffle_appear";
	#endregion

	#region Hint Direction
	public const int DEFAULT_HINT_DIRECTION_LEFTRIGHT = 1;
	public const int DEFAULT_HINT_DIRECTION_TOPDOWN = 2;
	#endregion

	#region Hint Direction
	public const string DEFAULT_HINT_ANIM_LEFT = "Hint_Left";
	public const string DEFAULT_HINT_ANIM_RIGHT = "Hint_Right";
	public const string DEFAULT_HINT_ANIM_TOP = "Hint_Up";
	public const string DEFAULT_HINT_ANIM_DOWN = "Hint_Down";
	#endregion

	#region Timing
	public const float DEFAULT_SPHERE_DELAY_TIME = 0.1f;
	public const float DEFAULT_COMBO_SPECIAL_LINE_VS_SQUARE_CANDY_DELAY_TIME = 0.01f;
	public const float DEFAULT_COMBO_SPECIAL_LINE_VS_SQUARE_DELAY_TIME = 0.5f;
	#endregion

	#region Sound
	/// <summary>
	/// Sound indices run without gaps from 0 to 40 here and continue from 41 to 73 in the
	/// simulation group, so the two groups share one numbering of 74 slots. A new sound has to take
	/// 74 or later to avoid reusing an existing index.
	/// </summary>
	public const int DEFAULT_SOUND_1STAR_INDEX = 0;
	public const int DEFAULT_SOUND_2STAR_INDEX = 1;
	public const int DEFAULT_SOUND_3STAR_INDEX = 2;
	public const int DEFAULT_SOUND_BACKGROUND_MUSIC_INDEX = 3;
	public const int DEFAULT_SOUND_DROP_INDEX = 4;
	public const int DEFAULT_SOUND_END_GAME_INDEX = 5;
	public const int DEFAULT_SOUND_MATCH3_1_INDEX = 6;
	public const int DEFAULT_SOUND_MATCH3_2_INDEX = 7;
	public const int DEFAULT_SOUND_MATCH3_3_INDEX = 8;
	public const int DEFAULT_SOUND_MATCH3_4_INDEX = 9;
	public const int DEFAULT_SOUND_MATCH3_5_INDEX = 10;
	public const int DEFAULT_SOUND_MATCH4_INDEX = 11;
	public const int DEFAULT_SOUND_MATCH4_ACTIVATE_INDEX = 12;
	public const int DEFAULT_SOUND_MATCH5_INDEX = 13;
	public const int DEFAULT_SOUND_MATCH5_ACTIVATE_INDEX = 14;
	public const int DEFAULT_SOUND_MATCH33_INDEX = 15;
	public const int DEFAULT_SOUND_MATCH33_ACTIVATE_INDEX = 16;
	public const int DEFAULT_SOUND_SWAP_INDEX = 17;
	public const int DEFAULT_SOUND_MATCH5_CAT_TALK = 18;
	public const int DEFAULT_SOUND_COMBO_33_4_ACTIVATE = 19;
	public const int DEFAULT_SOUND_COMBO_33_4_HAND = 20;
	public const int DEFAULT_SOUND_MEOW_WAR_CAT1 = 21;
	public const int DEFAULT_SOUND_MEOW_WAR_CAT2 = 22;
	public const int DEFAULT_SOUND_END_GAME_FAIL = 23;
	public const int DEFAULT_SOUND_FEED_END_GAME_CAT = 24;
	public const int DEFAULT_SOUND_GIFT_COLLECT = 25;
	public const int DEFAULT_SOUND_LOCKET_EXPLODE = 26;
	public const int DEFAULT_SOUND_GIFT_FLY = 27;
	public const int DEFAULT_SOUND_LOCKET_SHAKE = 28;
	public const int DEFAULT_SOUND_LADYBUG_FLY = 29;
	public const int DEFAULT_SOUND_LADYBUG_HIT = 30;
	public const int DEFAULT_SOUND_POWERUP_HIT = 31;
	public const int DEFAULT_SOUND_MATCH5_SHOOT = 32;
	public const int DEFAULT_SOUND_SHUFFLE = 33;
	public const int DEFAULT_SOUND_LOCKET_HIT = 34;
	public const int DEFAULT_SOUND_BENTO_HIT = 35;
	public const int DEFAULT_SOUND_MATCH5_TURN_TO_SPECIAL = 36;
	public const int DEFAULT_SOUND_MEOW_WAR_BACKGROUND = 37;
	public const int DEFAULT_SOUND_UNBOX_GIFT_LAND = 38;
	public const int DEFAULT_SOUND_UNBOX_GIFT_REVEAL = 39;
	public const int DEFAULT_SOUND_LEVEL_UP_PAPER_GUN = 40;
    #endregion
    /// <summary>
    /// These two strings sit between the two sound groups but are not sound indices.
    /// </summary>
    public const string DEFAULT_KEY_HAS_USE_CAT_PAW = "HAS_USE_CAT_PAW";
	public const string LANG_CODE_KEY = "LANG_CODE";


    #region Simulation_SoundIndex
    /// <summary>
    /// Continues the shared sound numbering at 41. DEFAULT_SOUND_BUTTON, the loading music and the
    /// rock sounds sit inside this region without the SIMULATION prefix but still belong to the
    /// same sequence.
    /// </summary>
    public const int DEFAULT_SOUND_SIMULATION_BACKGROUND_MUSIC = 41;
	public const int DEFAULT_SOUND_SIMULATION_CAT_TALK_1 = 42;
	public const int DEFAULT_SOUND_SIMULATION_CAT_TALK_2 = 43;
	public const int DEFAULT_SOUND_SIMULATION_CHILLI_THEME = 44;
	public const int DEFAULT_SOUND_SIMULATION_CAT_DARE = 45;
	public const int DEFAULT_SOUND_SIMULATION_DOG_BARK = 46;
	public const int DEFAULT_SOUND_SIMULATION_ENVIROMENT_1 = 47;
	public const int DEFAULT_SOUND_SIMULATION_ENVIROMENT_2 = 48;
	public const int DEFAULT_SOUND_SIMULATION_ENVIROMENT_3 = 49;
	public const int DEFAULT_SOUND_SIMULATION_ENVIROMENT_4 = 50;
	public const int DEFAULT_SOUND_SIMULATION_FOOT_STEP_1 = 51;
	public const int DEFAULT_SOUND_SIMULATION_FOOT_STEP_2 = 52;
	public const int DEFAULT_SOUND_SIMULATION_BACKGROUND_MUSIC_SHOP = 53;
	public const int DEFAULT_SOUND_SIMULATION_BACKGROUND_MUSIC_BOX = 54;
	public const int DEFAULT_SOUND_SIMULATION_MOUSE = 55;
	public const int DEFAULT_SOUND_SIMULATION_TOUCH_CAT_LIE = 56;
	public const int DEFAULT_SOUND_SIMULATION_TURN_TO_SPECIAL = 57;
	public const int DEFAULT_SOUND_SIMULATION_TOUCH_CAT_WASH_FACE = 58;
	public const int DEFAULT_SOUND_SIMULATION_TOUCH_CAT_RUN_AWAY = 59;
	public const int DEFAULT_SOUND_SIMULATION_CAT_NOTICE = 60;
	public const int DEFAULT_SOUND_SIMULATION_CHILLI_REPEAT = 61;
	public const int DEFAULT_SOUND_BUTTON = 62;
	public const int DEFAULT_SOUND_SIMULATION_BUY_SUCCESS = 63;
	public const int DEFAULT_SOUND_SIMULATION_CAMERA = 64;
	public const int DEFAULT_SOUND_SIMULATION_COIN = 65;
	public const int DEFAULT_SOUND_SIMULATION_GIANTSTEP = 66;
	public const int DEFAULT_SOUND_SIMULATION_GRASS = 67;
	public const int DEFAULT_SOUND_SIMULATION_LEAF = 68;
	public const int DEFAULT_SOUND_SIMULATION_SNOW = 69;
	public const int DEFAULT_SOUND_SIMULATION_SHOP_OPEN = 70;
	public const int DEFAULT_SOUND_LOADING_BACKGROUND_MUSIC = 71;
	public const int DEFAULT_SOUND_ROCK_HIT = 72;
	public const int DEFAULT_SOUND_ROCK_BREAK = 73;
	#endregion
	#region CAT_ITEM
	public const string DEFAULT_CAT_ITEM_TAG = "catitem";
	public const string DEFAULT_CLOTH_ITEM_TAG = "clothitem";
	public const float DEFAULT_PANEL_ITEM_OFFSET = 40.0f;
	#endregion
	#region Homescreen
	public const string DEFAULT_NEW_ITEM_QUANTITY = "newitems";
	/// <summary>
	/// This capacity of 9 is a separate value from MaximumLoadGarden (8), and nothing here links
	/// the two.
	/// </summary>
	public const int DEFAULT_MAX_CAPACITY_OF_GARDEN = 9;
	public const float DEFAULT_MAX_TIME_REGENT_LOVE_MASTER = 15.0f;
	#endregion
	#region Shop
	public const string DEFAULT_SHOP_HAS_REFRESH_FEATURED = "refresh_featured_shop";
	public const string DEFAULT_SHOP_NEW_ITEM_UNLOCKED = "new_item_unlocked";
	#endregion
	#region Meow renderer
	/// <summary>
	/// These four paths end with a slash, unlike the single-prefab paths above, so callers append
	/// an asset name directly without adding a separator.
	/// </summary>
	public const string DEFAULT_MEOW_RENDERER_PREFAB_PATH = "prefabs/ai/meowrenderer/";
	public const string DEFAULT_MEOW_UI_PREFAB_PATH = "prefabs/ai/meowUI/";
	public const string DEFAULT_CLOTH_ATTACHER_PATH = "prefabs/ai/clothattachers/";
	public const string DEFAULT_OPENBOX_PATH = "prefabs/simulation/openbox/";

	public const int MAX_MEOW = 39;
	public const int MAX_LEVEL = 15;
	#endregion
	#region Firebase
	public const int FRIEND_SEND_FISH = 30;
	/// <summary>
	/// Like the renderer paths, this ends with a slash and is meant to have an item name appended.
	/// </summary>
	public const string DEFAULT_RESOURCES_ITEMS = "prefabs/simulation/ware/cloth/shop/item/";
	
	public const string SECOND_BACKUP = "SecondBackup";
	public const string TRANSFER_DATA = "TransferData";
	public const string FIREBASE_REF = "gs://YOUR_FIREBASE_PROJECT_ID.appspot.com";
	#endregion

	#region DDNA Event
	/// <summary>
	/// Event names are written in upper case, while the decision point names below use mixed case.
	/// </summary>
	public const string DEFAULT_UNBOX = "UNBOX";
	public const string DEFAULT_EARNCOINS = "EARNCOINS";
	public const string DEFAULT_TAPCAT = "TAPCAT";
	public const string DEFAULT_FEEDCATS = "FEEDCATS";
	public const string DEFAULT_FISHING = "FISHING";
	public const string DEFAULT_TOY = "TOY";
	public const string DEFAULT_COLLECT = "COLLECT";
	public const string DEFAULT_SPECIAL_TOY = "SPECIAL_TOY";
	#endregion

	#region Mechanic DDNA Offer
	/// <summary>
	/// The EVENT_ and LOCAL_ prefixes split the decision point names into two groups. Each value is
	/// an exact string, so it must be spelled identically wherever it is compared.
	/// </summary>
	public const string EVENT_OFFER_DECISION_POINT = "OfferDecisionPoint";
	public const string EVENT_OFFER_MATCH3_DECISION_POINT = "OfferMatch3DecisionPoint";
    public const string LOCAL_OFFER_OUT_OF_MOVE_DECISION_POINT = "OfferOutOfMoveDesicionPoint";
    public const string LOCAL_OFFER_LEVEL_UP_DECISION_POINT = "OfferLevelUpDecisionPoint";
    public const string LOCAL_OFFER_OUT_OF_CAT_ANGEL_DECISION_POINT = "OfferOutOfCatAngelDecisionPoint";
    public const string LOCAL_OFFER_UNLOCK_GARDEN_DECISION_POINT = "OfferUnlockGardenDecisionPoint";
    public const string LOCAL_OFFER_MISSION_DECISION_POINT = "OfferMissionDecisionPoint";

    /// <summary>
    /// Starts false and stays false until a caller sets it.
    /// </summary>
    public static bool IsJustLevelUp = false;

    /// <summary>
    /// Defaults to false because it has no initializer.
    /// </summary>
    public static bool IsOfferInMatch3Cached;

    /// <summary>
    /// Created when the class is first used and shared for the whole session. A List accepts the
    /// same name more than once, so any check against duplicates has to happen in the code that
    /// adds to it.
    /// </summary>
    public static List<string> UsedLocalOffer = new List<string>();

    /// <summary>
    /// Null until assigned, so readers must handle the null case.
    /// </summary>
    public static DDNAOffer TimeOffer;

    /// <summary>
    /// Like TimeOffer, this is null until some caller stores an offer in it.
    /// </summary>
    public static DDNAOffer CachedOffer;

	#endregion
}
