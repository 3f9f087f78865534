/*
 * Dialog that previews a bus's game mode and launches it. Show runs Init to set fonts and
 * localized labels, then InitPanel deserializes the JSON pack and passes it to the builder for
 * that mode, which activates the mode's panel and fills it; the first-time tutorial always uses
 * gift mode with the tutorial pack. The play button saves the fish bowl and hides the dialog. It
 * then either starts the mode through StartMode, which sets up GameModel and loads the State_Game
 * scene, or restores the simulation UI when the bus data is invalid. FindMapModeWithID maps the
 * first letter of a map id to a mode.
 */
using UnityEngine;
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine.UI;

public class BusInfo : Dialog
{
  public GameObject PanelGift;
  public GameObject PanelFeed;
  public GameObject PanelLocket;
  public GameObject PanelBaking;
  public Text txtTitle;
  public Text txtDesc;
  public Text FeedNumber;
  public Transform[] PanelGiftObject;
  public Transform[] PanelLocketObject;
  public Transform[] PanelBakingObject;
  public Button btnQuit;
  public List<Sprite> CakeSprite;
  /// <summary>
  /// Kept from Show so that OnTouchPlayButton can read the mode, the pack and the bus slot index.
  /// </summary>
  private BusProperties currentBusProperties;

  void OnDestroy()
  {
    // Releases the texture of the RawImage under child 3 when the dialog is destroyed, if that
    // child has one.
    RawImage image = AppManager.SafeGetChildComponent<RawImage>(transform, 3);
    if (image != null)
      Resources.UnloadAsset(image.texture);

  }

  protected override void Init()
  {
    base.Init();

    //Default Font
    txtTitle.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
    //Localized String
    Text titleText = AppManager.SafeGetChildComponent<Text>(transform, 3, 4);
    // Child path 3 then 4 is the header label and 4 then 0 is the play button label; both get the
    // same font as txtTitle.
    titleText.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
    AppManager.SafeSetText(titleText, GameText.Instance.TEXT_PREFAB_BUS_INFO_PANEL_TITLE);

    Text btnStartText = AppManager.SafeGetChildComponent<Text>(transform, 4, 0);
    btnStartText.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
    AppManager.SafeSetText(btnStartText, GameText.Instance.TEXT_PREFAB_BUS_INFO_PLAY);


  }

  public void Show(BusProperties properties)
  {
    Init();
    currentBusProperties = properties;
    if (currentBusProperties.mode == GameMode.MODE_PLAY_FEED)
    {
      // Feed mode shows the spawn count at first, but unless the tutorial branch builds the gift
      // panel instead, InitPanelFeed later replaces it with the pack's own total; every other mode
      // clears the number.
      FeedNumber.text = GameModel.Instance.NUM_OF_FISH_SPAWN.ToString();
    }
    else
    {
      FeedNumber.text = string.Empty;
    }
    if (SimulationInstanceBehaviour.Instance.IsInFirstTimesTutorial)
    {
      InitPanel(GameMode.MODE_PLAY_GIFT, Json.Deserialize(GameModel.Instance.getTutorialPack()));
      btnQuit.enabled = false;
    }
    else
    {
      InitPanel(currentBusProperties.mode, Json.Deserialize(currentBusProperties.pack));
    }
  }

  private void InitPanel(int mode, object pack)
  {
    // A pack that is not a JSON object gives null here; a mode outside the four known ones builds
    // no panel and leaves the previous panel state unchanged.
    Dictionary<string, object> dicpack = pack as Dictionary<string, object>;

    if (mode == GameMode.MODE_PLAY_FEED)
    {
      InitPanelFeed(dicpack);
    }
    else if (mode == GameMode.MODE_PLAY_GIFT)
    {
      InitPanelGift(dicpack);
    }
    else if (mode == GameMode.MODE_PLAY_LOCKET)
    {
      InitPanelLocket(dicpack);
    }
    else if (mode == GameMode.MODE_PLAY_BAKING)
    {
      InitPanelBaking(dicpack);
    }
  }

  private void InitPanelGift(Dictionary<string, object> dicpack)
  {
    txtTitle.text = GameText.Instance.TEXT_PREFAB_BUS_INFO_TITLE_PICKING;

    PanelGift.SetActive(true);
    PanelLocket.SetActive(false);
    PanelFeed.SetActive(false);
    PanelBaking.SetActive(false);

    for (int i = 0; i < PanelGiftObject.Length; i++)
    {
      PanelGiftObject[i].gameObject.SetActive(true);
      // Child 0 of each slot is kept; every later child, such as an animation added by an earlier
      // call, is destroyed.
      for (int j = 1; j < PanelGiftObject[i].childCount; j++)
      {
        GameObject.Destroy(PanelGiftObject[i].GetChild(j).gameObject);
      }
    }

    List<object> giftlist = dicpack["GiftList"] as List<object>;

    for (int i = 0; i < giftlist.Count; i++)
    {
      // GiftList holds 1-based indices into rewardanimlist: a value of 2 loads the prefab named by
      // rewardanimlist[1]. Gift i is placed in slot i.
      GameObject temp = Instantiate(Resources.Load("prefabs/simulation/openbox/" + GameModel.Instance.rewardanimlist[System.Convert.ToInt16(giftlist[i]) - 1]) as GameObject);
      temp.transform.SetParent(PanelGiftObject[i]);
      temp.transform.localScale = Vector3.one;
      temp.transform.localPosition = Vector3.zero;

      SpineAnimationBehaviour spine = temp.GetComponent<SpineAnimationBehaviour>();
      spine.Init();
      spine.changeSortingLayer("overlay", 3);

    }
    // Hides the slots that are left over: with 5 slots and 3 gifts, slots 3 and 4 are turned off.
    disableOtherPanelObject(giftlist.Count, PanelGiftObject);

  }

  private void InitPanelFeed(Dictionary<string, object> dicpack)
  {
    txtTitle.text = GameText.Instance.TEXT_PREFAB_BUS_INFO_TITLE_FISHING;

    PanelGift.SetActive(false);
    PanelLocket.SetActive(false);
    PanelFeed.SetActive(true);
    PanelBaking.SetActive(false);

    // The total starts at NumOfFish and adds one for each tile of either feed type in the tiles
    // grid, which is a list of rows. For example, NumOfFish 5 with two feed tiles and one
    // feed-in-trap tile shows 8.
    int count = System.Convert.ToInt16(dicpack["NumOfFish"]);
    List<object> tilelist = dicpack["tiles"] as List<object>;

    //Count the fish in the tile.
    for (int i = 0; i < tilelist.Count; i++)
    {
      List<object> rowlist = tilelist[i] as List<object>;
      for (int j = 0; j < rowlist.Count; j++)
      {
        int type = System.Convert.ToInt16(rowlist[j]);
        if (type == GameModel.Instance.TILE_TYPE_FEED || type == GameModel.Instance.TILE_TYPE_FEED_IN_TRAP)
          count++;
      }

    }
    FeedNumber.text = count.ToString();
  }

  private void InitPanelLocket(Dictionary<string, object> dicpack)
  {
    txtTitle.text = GameText.Instance.TEXT_PREFAB_BUS_INFO_TITLE_CHOPPING;
    PanelGift.SetActive(false);
    PanelLocket.SetActive(true);
    PanelFeed.SetActive(false);
    PanelBaking.SetActive(false);

    List<object> otherlist = dicpack["LocketList"] as List<object>;

    for (int i = 0; i < PanelLocketObject.Length; i++)
    {
      PanelLocketObject[i].gameObject.SetActive(true);
      for (int j = 1; j < PanelLocketObject[i].childCount; j++)
      {
        GameObject.Destroy(PanelLocketObject[i].GetChild(j).gameObject);
      }
    }

    for (int i = 0; i < otherlist.Count; i++)
    {

      Dictionary<string, object> locketObj = otherlist[i] as Dictionary<string, object>;
      // Each LocketList entry is an object whose Type is a 1-based index into rewardanimlist, as
      // in the gift panel.
      GameObject locket = Instantiate(Resources.Load("prefabs/simulation/openbox/" + GameModel.Instance.rewardanimlist[System.Convert.ToInt16(locketObj["Type"]) - 1]) as GameObject);
      locket.transform.SetParent(PanelLocketObject[i]);
      locket.transform.localScale = Vector3.one;
      locket.transform.localPosition = Vector3.zero;

      SpineAnimationBehaviour spine = locket.GetComponent<SpineAnimationBehaviour>();
      spine.Init();
      spine.changeSortingLayer("overlay", 3);
    }

    disableOtherPanelObject(otherlist.Count, PanelLocketObject);

  }
  private void InitPanelBaking(Dictionary<string, object> dicpack)
  {
    txtTitle.text = GameText.Instance.BAKING_MODE;
    PanelGift.SetActive(false);
    PanelLocket.SetActive(false);
    PanelFeed.SetActive(false);
    PanelBaking.SetActive(true);
    GameModel.Instance.IsSetupBakingPack = true;
    
    string b = dicpack["Reward"] as string;
    // The Reward tier picks between two cakes at 50% each: Legendary uses sprites 5 or 4, Rare
    // uses 3 or 2, and any other value, including a non-string one, uses 1 or 0. The chosen cake
    // name is stored under the CachedCake key, and PlayerPrefs is saved after the switch.
    switch (b)
    {
      case "Legendary":
        if (GameUtils.randomPercent(50))
        {
          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[5];
          PlayerPrefs.SetString("CachedCake", "FruitPudding");
        }
        else
        {
          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[4];
          PlayerPrefs.SetString("CachedCake", "CakeRoll");
        }
        break;
      case "Rare":
        if (GameUtils.randomPercent(50))
        {

          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[3];
          PlayerPrefs.SetString("CachedCake", "ChocolatePudding");
        }
        else
        {
          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[2];
          PlayerPrefs.SetString("CachedCake", "HonneySandwich");
        }
        break;
      default:
        if (GameUtils.randomPercent(50))
        {
          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[1];
          PlayerPrefs.SetString("CachedCake", "BerryPudding");
        }
        else
        {
          PanelBakingObject[0].GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = CakeSprite[0];
          PlayerPrefs.SetString("CachedCake", "Choux");
        }
        break;
    }

    PlayerPrefs.Save();
  }

  private void disableOtherPanelObject(int startindex, Transform[] panel)
  {
    for (int i = startindex; i < panel.Length; i++)
    {
      panel[i].gameObject.SetActive(false);
    }
  }

  public override void OnTouchCloseButton()
  {
    // The sound plays at once, while the cleanup runs in the callback passed to hideWithAction.
    // That callback restores touches on all buses, and in the tutorial it re-arms the hand hint
    // instead of showing the UI.
    this.hideWithAction(() =>
    {
      disable();
      SimulationInstanceBehaviour.Instance.enableTouchAllBus();
      if (SimulationInstanceBehaviour.Instance.IsInFirstTimesTutorial)
      {
        SimulationInstanceBehaviour.Instance.IsResetFirstTimesTutorialHandTouch = true;
      }
      else
      {
        SimulationInstanceBehaviour.Instance.showUI(true);
      }
    });
    Singleton<SoundController>.Instance.playButtonSound();
  }

  public void OnTouchPlayButton()
  {
    // The fish bowl is saved and the music faded before hiding; the scene change itself happens
    // inside the hideWithAction callback.
    SimulationInstanceBehaviour.Instance.saveFishBowl();
    Singleton<SoundController>.Instance.playButtonSound();
    Singleton<SoundController>.Instance.fadeOutAllBM(0.0f);
    this.hideWithAction(() =>
    {
      destroy();
      PlayerData.Current.timesLoadMatchThreeGame++;
      LoadingScreenBehaviour.canShowImagesTut = true;
      if (SimulationInstanceBehaviour.Instance.IsInFirstTimesTutorial)
      {
        Singleton<AnalyticManager>.Instance.SetTutorialEvent();
        SimulationInstanceBehaviour.Instance.FinishFirstTimeTutorialPart();
        GameModel.Instance.FirstTimesTutorialPhaseNumber++;
        // The tutorial passes false, so its pack is not recorded through InsertMapPlay.
        StartMode(GameMode.MODE_PLAY_GIFT, GameModel.Instance.getTutorialPack(), false);
      }
      else if (currentBusProperties.pack == string.Empty || currentBusProperties.mode < 0 || currentBusProperties.mode > 3)
      {
        // Reached for an empty pack or a mode outside 0 to 3; the dialog is already destroyed, so
        // only the bus touches and the UI are restored.
        ResetMode();
      }
      else
      {
        if (!GameModel.Instance.HaveModeToRefresh())
        {
          // With no mode waiting to refresh, a refresh is scheduled by passing 0 to
          // setNextTimeRefreshMode.
          GameModel.Instance.setNextTimeRefreshMode(0);
        }
        // Removes this bus from the saved bus list and saves before the game scene starts.
        PlayerData.Current.buspro[currentBusProperties.index] = null;
        PlayerData.Save();
        Singleton<AchievementController>.Instance.CheckAchievementInSimulation();
        StartMode(currentBusProperties.mode, currentBusProperties.pack);
      }
    });
  }

  private void ResetMode()
  {
    SimulationInstanceBehaviour.Instance.enableTouchAllBus();
    SimulationInstanceBehaviour.Instance.showUI(true);
  }

  private void StartMode(int mode, string packstr, bool isUpdatePlayMap = true)
  {
    // The pack must deserialize to an object; when isUpdatePlayMap is true, its ID entry is
    // recorded as a played map.
    Dictionary<string, object> dicmap = Json.Deserialize(packstr) as Dictionary<string, object>;
    GameModel.Instance.setUpMode(mode, dicmap);

    if (isUpdatePlayMap)
      GameModel.Instance.InsertMapPlay(dicmap["ID"].ToString());

    Singleton<SoundController>.Instance.pauseBackgroundMusic();
    Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene("State_Game");
  }

  public static int FindMapModeWithID(string mapid)
  {
    int mode = -1;
    // Only the first character decides, and it must be an uppercase G, F, L or B: F7 gives feed
    // mode, and an id starting with any other character returns -1.
    if (mapid.StartsWith("G"))
      mode = GameMode.MODE_PLAY_GIFT;
    else if (mapid.StartsWith("F"))
      mode = GameMode.MODE_PLAY_FEED;
    else if (mapid.StartsWith("L"))
      mode = GameMode.MODE_PLAY_LOCKET;
    else if (mapid.StartsWith("B"))
      mode = GameMode.MODE_PLAY_BAKING;

    return mode;
  }
}
