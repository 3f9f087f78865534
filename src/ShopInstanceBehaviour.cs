/*
 * Drives the clothing shop screen and is reachable through Instance while it exists. Start reads
 * the player's coins, diamonds and level from PlayerData.Current and draws them at once. Later
 * balance changes can count up or down frame by frame, on coroutines run by AppManager's instance
 * rather than this one. Setting isStartFadingHUD makes Update fade every renderer in fadeHuds. On
 * destroy the instance is cleared, and two shop counters on the player record are reset and saved.
 */
using System;
using System.Collections;
using Common;
using UnityEngine;
using UnityEngine.UI;

public class ShopInstanceBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and nulled in OnDestroy, so Instance is null before the shop wakes and after it
    /// is destroyed.
    /// </summary>
    public static ShopInstanceBehaviour _instance;

    public BlackEffect blackEffect;
    public GraphicRaycaster shopRaycaster;
    public GraphicRaycaster tabRaycaster;
    public ClothShopPreview preview;
    public DialogClothShopBehaviour dialogClothShop;

    // hud
    public Sprite CoinSprite;
    public Sprite DiamondSprite;
    public Text txtCoin;
    public Text txtDiamond;
    public Text lvlnumber;
    public Transform lvlBarScale;
    public Button btnCoin;
    public Button btnDiamond;

    public bool isStartFadingHUD = false;
    public CanvasRenderer[] fadeHuds;

    private float alpha = 1;

    /// <summary>
    /// Read when the component is created; these are where the first counting animation starts, and
    /// each animation moves them to its target.
    /// </summary>
    private int oldUserCoin = PlayerData.Current.coin;
    private int oldUserDiamond = PlayerData.Current.diamond;
    private int userCoin;
    private int userDiamond;
    private int userLevel;


    public static ShopInstanceBehaviour Instance
    {
        get { return _instance; }
    }

    public void OnDestroy()
    {
        _instance = null;
        PlayerData.Current.numofnewitemunlocked = 0;
        PlayerData.Current.featuredshophasrefresh = 0;
        PlayerData.Save();
    }

    public void OnLevelWasLoaded(int level)
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void Init()
    {
         
        userCoin = PlayerData.Current.coin;
        userDiamond = PlayerData.Current.diamond;
        userLevel = PlayerData.Current.Level;

        UpdateCoinAndDiamond(false);
        lvlnumber.text = "lv. <size=130>" + userLevel + "</size>";
        Vector3 scale = lvlBarScale.localScale;


        // Bar fill is current experience over the requirement stored for this level, capped at 1;
        // level 3 reads levelConfig[2], so userLevel must be at least 1.
        float v = (float) PlayerData.Current.exp/GameModel.Instance.levelConfig[userLevel - 1];

        if (v > 1)
            v = 1;
        scale.x = v;

        lvlBarScale.localScale = scale;

    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        Init();
        preview.disable();
        SoundController.Instance.playBackgroundMusic(GameConsts.DEFAULT_SOUND_SIMULATION_BACKGROUND_MUSIC_SHOP, true);
        SoundController.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_SHOP_OPEN);

    }

    void Update()
    {
        if (isStartFadingHUD)
        {
            // Alpha drops by 2 per second, so the HUD clears in about half a second; once alpha is
            // below zero no further value is applied.
            alpha -=  2*Time.deltaTime;
            if(alpha>=0)
                 FadeTopHud(alpha);
        }
    }

    public void updateTextCoin(bool withAnim = true)
    {
        if (withAnim)
            AppManager.Instance.StartCoroutine(_updateTextCoin());
        else
            txtCoin.text = userCoin.ToString();
    }

    private IEnumerator _updateTextCoin()
    {
        int currentCoin = oldUserCoin;
        // Moved to the target before counting, so a later call starts from this value rather than
        // from a number shown mid-animation.
        oldUserCoin = userCoin;

        int distance = userCoin - currentCoin;
        int unit = 1;
        if (distance < 0)
        {
            unit = -1;
        }

        // Large changes use a step of distance/60, so the count takes about 60 frames; 100 to 400
        // gives steps of 5, while 100 to 150 counts one per frame.
        if (Math.Abs(distance) > 120)
        {
            unit = distance / 60;
        }

        while ((currentCoin <= userCoin && unit > 0) || (currentCoin >= userCoin && unit < 0))
        {
            currentCoin += unit;
            txtCoin.text = currentCoin.ToString();
            yield return new WaitForEndOfFrame();
        }

        // The loop can pass the target by one step (100 to 400 ends showing 405), so the exact
        // value is written last.
        txtCoin.text = userCoin.ToString();
    }

    public void updateTextDiamond(bool withAnim = true)
    {
        if (withAnim)
            AppManager.Instance.StartCoroutine(_updateTextDiamond());
        else
            txtDiamond.text = userDiamond.ToString();
    }

    private IEnumerator _updateTextDiamond()
    {
        int currentDiamond = oldUserDiamond;
        oldUserDiamond = userDiamond;
        int distance = userDiamond - currentDiamond;
        int unit = 1;
        if (distance < 0)
        {
            unit = -1;
        }

        if (Math.Abs(distance) > 120)
        {
            unit = distance / 60;
        }

        while ((currentDiamond <= userDiamond && unit > 0) || (currentDiamond >= userDiamond && unit < 0))
        {
            currentDiamond += unit;
            txtDiamond.text = currentDiamond.ToString();
            yield return new WaitForEndOfFrame();
        }

        txtDiamond.text = userDiamond.ToString();
    }

    public void updateCoin(bool withAnim = true)
    {
        userCoin = PlayerData.Current.coin;
        updateTextCoin(withAnim);
    }

    /// <summary>
    /// Changes only the shown balance, not PlayerData; the next updateCoin replaces it with the
    /// stored count.
    /// </summary>
    public void bonusCoin(int bonus)
    {
        userCoin += bonus;
        updateTextCoin();
    }

    public void updateDiamond(bool withAnim = true)
    {
        userDiamond = PlayerData.Current.diamond;
        updateTextDiamond(withAnim);
    }

    public void UpdateCoinAndDiamond(bool withAnim = true)
    {
        updateCoin(withAnim);
        updateDiamond(withAnim);
    }

    public void disableRaycast()
    {
        shopRaycaster.enabled = false;
        tabRaycaster.enabled = false;
    }

    public void enableRaycast()
    {
        shopRaycaster.enabled = true;
        tabRaycaster.enabled = true;
    }

    public void closePreview()
    {
        preview.hide(true);
    }

    public void diableHUD()
    {
        btnCoin.enabled = false;
        btnDiamond.enabled = false;
    }

    public void enableHUD()
    {
        btnCoin.enabled = true;
        btnDiamond.enabled = true;
    }

    public void FadeTopHud(float a)
    {
        for (int i=0; i<fadeHuds.Length;i++)
             fadeHuds[i].SetAlpha(a);
    }

    /// <summary>
    /// An open preview is closed first; only when none is showing does the back key close the shop
    /// dialog.
    /// </summary>
    public void OnTouchBackKey()
    {

        if (ClothShopPreview.isShowing)
            preview.hide(true);
        else
            dialogClothShop.OnTouchCloseButton();
    }
}
