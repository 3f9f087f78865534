/*
 * Runs a purchase-confirmation dialog for a shop. A public Init overload fills either the toy
 * board (when a description is given) or the normal board with the item's name, price, currency
 * icon and owned count. It then plays the open animation, stores the item id, type, cost and
 * currency, and registers itself as the active dialog. DoBuy reads the affordability flag that
 * UpdateMoney last set. If the player can't pay, it closes and raises a not-enough-currency
 * warning; otherwise it deducts the price and runs the purchase routine for the stored TypeItems.
 * CloseTheDetailShop animates the visible board away and deactivates the object, after which
 * OnDisable hands the active-dialog slot back to the shop manager.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using SmartLocalization;
using System.Linq;
using System.Xml.Serialization;

public class ShopDetails : Dialog
{
	/// <summary>
	/// Chooses which purchase routine DoBuy runs once the price has been taken.
	/// </summary>
	public enum TypeItems
    {
        Cats, Gift , Toys, Clothes,
    }
    
    [Header("Configs")]
    public Transform BoardToys;
    public Transform BoardNormal;
    public Image UIIconItems;
    public Text UINameItems;
    public Text UIStatusPurchased;
    public Text UIValueOnPurchased;
    public Text UIOriginPrices;
    public Image UIIconCurrency;
    public Sprite UIIconCoin;
    public Sprite UIIconDiamonds;
    public Transform UIDialogDetail;
    public Image UILine;
    public Image UIFade;

    [Header("Config Sale")]
    public Text UISellPrices;
    public Text UISellOriginPrice;

    /// <summary>
    /// IdItem, typeItems, Cost and currency are written by Init and read later by DoBuy and
    /// UpdateMoney, so Init must run before either.
    /// </summary>
    protected string IdItem;
    protected TypeItems typeItems;
    protected int Cost;
    protected Currency currency;
    /// <summary>
    /// Written only by UpdateMoney; while it is false, DoBuy takes no money and shows a warning
    /// instead.
    /// </summary>
    protected bool IsReadyToBuy;

    /// <summary>
    /// Guards CloseTheDetailShop against running twice; InitEffect clears it so a reopened dialog
    /// can close again.
    /// </summary>
    protected bool IsShopClose = false;
    
    public enum Currency
    {
        Coins,Diamonds,
    }

    /// <summary>
    /// Shared length of the fade and scale tweens, both in and out.
    /// </summary>
    protected float Duration_Animation = 0.4f;

    /// <summary>
    /// Icon clones parented under UIIconItems; each Init hides all of them before showing the one
    /// it needs.
    /// </summary>
    protected List<GameObject> listCreate = new List<GameObject>();
    // The object each clone in listCreate was made from, at the same index.
    protected List<GameObject> listSource = new List<GameObject>();

    /// <summary>
    /// Checks which board is active, so Init calls it only after choosing the board. The fade goes
    /// to 0.6 alpha, and the normal board grows from zero with an overshoot before the price line
    /// fills over 0.5 seconds.
    /// </summary>
    private void InitEffect()
    {
        transform.gameObject.SetActive(true);
        UIFade.DOFade(0.6f,Duration_Animation);
        if(BoardNormal.gameObject.activeSelf)
        {
            UIDialogDetail.localScale = Vector3.zero;
            UIDialogDetail.DOScale(Vector3.one, Duration_Animation).SetEase(Ease.OutBack).OnComplete(() =>
            {
                UILine.DOFillAmount(1, 0.5f);

            });

        }
        if(BoardToys.gameObject.activeSelf)
        {
            BoardToys.localScale = Vector3.zero;
            BoardToys.DOScale(Vector3.one, Duration_Animation).SetEase(Ease.OutBack);
        }
        // Reopening resets the close guard so the next close is not skipped.
        IsShopClose = false;
    }
    
    /// <summary>
    /// Sprite icon overload; passes null for the object icon.
    /// </summary>
    public void Init(int valuePurchased, TypeItems typeItems, string idItem, int sellPrice, Currency currency, Sprite iconItems, string nameItems,  bool IsSale = false, int originPrice = 0, string description = "")
    {
        Init(valuePurchased, typeItems, idItem, sellPrice, currency, iconItems, null, nameItems, IsSale, originPrice, description);
    }

    /// <summary>
    /// Prefab icon overload; passes null for the sprite icon.
    /// </summary>
    public void Init(int valuePurchased, TypeItems typeItems, string idItem, int sellPrice, Currency currency, GameObject iconItems, string nameItems, bool IsSale = false, int originPrice = 0, string description = "")
    {
        Init(valuePurchased, typeItems, idItem, sellPrice, currency, null, iconItems, nameItems, IsSale, originPrice, description);
    }

    /// <summary>
    /// Shared setup behind both overloads; exactly one of iconItems and iconItemObject is expected
    /// to be set.
    /// </summary>
    private void Init(int valuePurchased, TypeItems typeItems, string idItem, int sellPrice, Currency currency, Sprite iconItems , GameObject iconItemObject, string nameItems, bool IsSale = false , int originPrice = 0, string description = "")
    {
        UIIconItems.color = Color.white;
        // Hides clones left from earlier openings, so only this item's clone becomes visible again
        // below.
        for (int i = 0; i < listCreate.Count; i++)
        {
            listCreate[i].gameObject.SetActive(false);
        }
        // A non-empty description selects the toy board; the overloads default it to "", which
        // selects the normal board.
        if(description.Length > 0)
        {
            UIToyDescription.text = description;
            BoardToys.gameObject.SetActive(true);
            BoardNormal.gameObject.SetActive(false);
        }
        else
        {
            BoardToys.gameObject.SetActive(false);
            BoardNormal.gameObject.SetActive(true);
        }
        // Runs after the board choice because InitEffect animates whichever board is active.
        InitEffect();
        // On sale, both the original and sale prices are shown and the original gets a line;
        // otherwise one price label shows sellPrice.
        if (IsSale)
        {
            UISellOriginPrice.gameObject.SetActive(true);
            UISellPrices.gameObject.SetActive(true);
            UIOriginPrices.gameObject.SetActive(false);

            UISellOriginPrice.text = originPrice.ToString();
            UISellPrices.text = sellPrice.ToString();
            UIToyPrice.text = sellPrice.ToString();
            // Reset here so the fill tween started by InitEffect's scale completion draws the line
            // from empty.
            UILine.fillAmount = 0;
            // The line is 40 units wide per digit of the original price, so 1500 gives a width of
            // 160, and its height is kept.
            UILine.rectTransform.sizeDelta = new Vector2(originPrice.ToString().Length* 40, UILine.rectTransform.sizeDelta.y) ;
        }
        else
        {
            UISellOriginPrice.gameObject.SetActive(false);
            UISellPrices.gameObject.SetActive(false);
            UIOriginPrices.gameObject.SetActive(true);
            UIOriginPrices.text = sellPrice.ToString();
            UIToyPrice.text = sellPrice.ToString();
        }
        
        // Both boards' currency icons are set together, so either board shows the right currency.
        switch (currency)
        {
            case Currency.Coins:
                UIIconCurrency.sprite = UIIconCoin;
                UIToyIconCurrency.sprite = UIIconCoin;
                break;
            case Currency.Diamonds:
                UIIconCurrency.sprite = UIIconDiamonds;
                UIToyIconCurrency.sprite = UIIconDiamonds;
                break;
        }

        // The cast to object compares the reference itself, bypassing UnityEngine.Object's
        // overloaded == that treats destroyed objects as null.
        if((object)iconItemObject != null)
        {
            // An object is cloned the first time only; later Inits show its clone again.
            if (!listSource.Contains(iconItemObject))
            {
                GameObject tempt = Instantiate(iconItemObject);
                tempt.transform.SetParent(UIIconItems.transform);
                tempt.transform.localScale = Vector3.one;
                tempt.transform.localPosition = Vector3.zero;
                listCreate.Add(tempt);
                listSource.Add(iconItemObject);
            }
            else
            {
                // The index into listSource matches the index into listCreate because both lists
                // are appended together.
                GameObject tempt = listCreate[listSource.IndexOf(iconItemObject)];
                tempt.transform.SetParent(UIIconItems.transform);
                tempt.transform.localScale = Vector3.one;
                tempt.transform.localPosition = Vector3.zero;
                tempt.gameObject.SetActive(true);
            }
            // A near-zero alpha hides the base image while the clone under it shows; the next Init
            // resets the color to white.
            UIIconItems.color = new Color(1, 1, 1, 0.0001f);
        }

        // With no sprite given, UIIconItems keeps whatever sprite it had before.
        if ((object)iconItems != null)
        {
            UIIconItems.sprite = iconItems;
            UIToyIconItems.sprite = iconItems;
        }

        UINameItems.text = nameItems;
        UIToyLableItems.text = nameItems;
        UIValueOnPurchased.text = valuePurchased.ToString();
        UIToyNumberPurchase.text = valuePurchased.ToString();
        UIStatusPurchased.text = Singleton<GameText>.Instance.GETSOCIAL_PURCHASE_CONFIRM_TEXT;
        UIToyStatusPurchase.text = Singleton<GameText>.Instance.GETSOCIAL_PURCHASE_CONFIRM_TEXT;
		IdItem = idItem;
        this.typeItems = typeItems;
        Cost = sellPrice;
        this.currency = currency;

        // Must follow the Cost and currency assignments, since UpdateMoney compares the balance
        // against them.
        UpdateMoney();
        
        // CloseTheDetailShop clears this slot and OnDisable hands it back to the shop manager.
        AppManager.mCurrentActiveDialog = this;
    }

    /// <summary>
    /// Without enough funds the dialog closes first, then ShopManager shows the warning for the
    /// matching currency.
    /// </summary>
    public void DoBuy()
    {
        Singleton<SoundController>.Instance.playButtonSound();
        if (IsReadyToBuy == false)
        {
            switch (currency)
            {
                case Currency.Coins:
                    CloseTheDetailShop();
                    ShopManager.Instance.WarnNotEnoughCoin("top", OpenShopTo.Coin);
                    break;
                case Currency.Diamonds:
                    CloseTheDetailShop();
                    ShopManager.Instance.WarnNotEnoughDiamond("top", OpenShopTo.Diamond);
                    break;
            }
            return;
        }

        // Deducting and then calling UpdateMoney re-evaluates the flag. With 100 coins and Cost
        // 60, the balance drops to 40 and the price turns red. The next tap then goes to the
        // warning path.
        switch (currency)
        {
            case Currency.Coins:
                PlayerData.Current.coin -= Cost;
                break;
            case Currency.Diamonds:
                PlayerData.Current.diamond -= Cost;
                break;
        }
        UpdateMoney();

        // The dialog stays open after a successful buy; only the failure path closes it.
        switch (typeItems)
        {
            case TypeItems.Cats:
                DoBuyCatsItem();
                break;

            case TypeItems.Gift:
                DoBuyGiftItem();
                break;

            case TypeItems.Toys:
                DoBuyToys();
                break;

            case TypeItems.Clothes:
                DoBuyClothes();
                break;
        }
    }

    /// <summary>
    /// Records the purchase, refreshes the owned count and reports the spend to analytics as either
    /// a coin or a diamond amount. It then builds an analytics key from ShopManager's current
    /// clothes item, not from IdItem.
    /// </summary>
    private void DoBuyClothes()
    {
        ShopManager.Instance.AddPurchase(IdItem);

        UIValueOnPurchased.text = ShopManager.Instance.PurchasedValue(IdItem).ToString();
        switch (currency)
        {
            case Currency.Coins:
                Singleton<AnalyticManager>.Instance.SendReceiptCash(Cost, 0);
                break;
            case Currency.Diamonds:
                Singleton<AnalyticManager>.Instance.SendReceiptCash(0,Cost);
                break;
        }

        System.Text.StringBuilder analyID = new System.Text.StringBuilder();
        int value = -1;
        analyID.Append("Shop").Append(ShopManager.Instance.itemsClothes.mType).Append(".").Append(ShopManager.Instance.itemsClothes.mID);
        // A key missing from the list gives -1 + 1 = 0; the first entry gives 1.
        value = GameModel.Instance.analyticClothesID.IndexOf(analyID.ToString()) + 1;
        Singleton<AnalyticManager>.Instance.SendBuyClothes(value.ToString());

        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        PanelItemBehaviour.Instance.returnClothToPanel(ShopManager.Instance.itemsClothes.mType, ShopManager.Instance.itemsClothes.mID, true);
        PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();

        // GetComponentsInChildren returns only active objects and includes UIIconItems' own Image,
        // which the check skips. Each other image, such as those in the shown clone, flies up.
        Image[] imgParticle = UIIconItems.GetComponentsInChildren<Image>();
        for(int i = 0; i < imgParticle.Length; i++)
        {
            if(imgParticle[i].transform != UIIconItems.transform)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.DoItemFadeFly(imgParticle[i].transform.position, imgParticle[i].sprite, imgParticle[i].transform.localScale , imgParticle[i].transform.localEulerAngles, 1.5f, FlyAndFade.Direction.Up, 2);
            }
        }
        // Saves the player data after the purchase, once the coin or diamond count has changed.
        PlayerData.Save();
        Singleton<SoundController>.Instance.playSound(36);
    }

    /// <summary>
    /// Updates the owned count on both boards, adds the item to the inventory and notice effects,
    /// and refreshes the panel.
    /// </summary>
    private void DoBuyToys()
    {
        ShopManager.Instance.AddPurchase(IdItem);

        UIValueOnPurchased.text = ShopManager.Instance.PurchasedValue(IdItem).ToString();
        UIToyNumberPurchase.text = ShopManager.Instance.PurchasedValue(IdItem).ToString();

        PlayerData.Current.numOfClothesHasBought++;
        PanelItemBehaviour.Instance.UpdateBoughtItem(IdItem, 1);
        GameModel.AddNewItemToInventory(1);

        GameModel.addListEffectNotice(IdItem);

        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

        PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
        PanelItemBehaviour.Instance.UpdareFeatureItems();

        Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
        // Dividing by 100 and then 0.6 divides the scale by 60, so a value of 60 becomes 1.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.DoItemFadeFly(UIToyIconItems.transform.position, UIToyIconItems.sprite, ShopManager.Instance.localItemScale / 100 / 0.6f, UIToyIconItems.transform.localEulerAngles, 0.8f, FlyAndFade.Direction.Up, 2);

        Singleton<AnalyticManager>.Instance.SetBuyOnToyShop(UINameItems.text);
    }

    /// <summary>
    /// Creates the reward list if it is missing so the Add calls below cannot hit null.
    /// </summary>
    private void DoBuyGiftItem()
    {
        if(PlayerData.Current.rewardAcquired == null)
        {
            PlayerData.Current.rewardAcquired = new List<int>();
        }
        ShopManager.Instance.AddPurchase(IdItem);

        UIValueOnPurchased.text = ShopManager.Instance.PurchasedValue(IdItem).ToString();
        // Ids "7", "8" and "9" each add their number to rewardAcquired, send a tier label to
        // analytics and post OnCollect with a payload such as "7.0". Any other id records the
        // purchase but adds no reward and posts no event.
        if (IdItem == 7.ToString())
        {
            PlayerData.Current.rewardAcquired.Add(7);
            Singleton<AnalyticManager>.Instance.SetBuyOnGiftShop("COMMON");
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, 7+".0");
        }

        else if (IdItem == 8.ToString())
        {
            PlayerData.Current.rewardAcquired.Add(8);
            Singleton<AnalyticManager>.Instance.SetBuyOnGiftShop("RARE");
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, 8+".0");
        }

        else if (IdItem == 9.ToString())
        {
            PlayerData.Current.rewardAcquired.Add(9);
            Singleton<AnalyticManager>.Instance.SetBuyOnGiftShop("LEGENDARY");
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, 9+".0");
        }
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.DoItemFadeFly(UIIconItems.transform.position, UIIconItems.sprite, Vector3.one * 3, UIIconItems.transform.localEulerAngles, 0.8f, FlyAndFade.Direction.Up, 2);
    }

    /// <summary>
    /// The cat's properties are built from the displayed name, so the name passed to Init is what
    /// identifies the cat here.
    /// </summary>
    private void DoBuyCatsItem()
    {
        ShopManager.Instance.AddPurchase(IdItem);

        UIValueOnPurchased.text = ShopManager.Instance.PurchasedValue(IdItem).ToString();

        MeowProperties property = new MeowProperties(UINameItems.text);
        PanelItemBehaviour.Instance.returnCatToPanel(property, false);
        PanelItemBehaviour.Instance.UpdareFeatureItems();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ReloadCatbook();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);

        GameModel.AddNewItemToInventory(1);

        Singleton<AchievementController>.Instance.SetCollectMeowEvent();

        Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_SIMULATION_BUY_SUCCESS);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.DoItemFadeFly(UIIconItems.transform.position, UIIconItems.sprite, Vector3.one * 1.2f, UIIconItems.transform.localEulerAngles, 0.8f, FlyAndFade.Direction.Up, 2);

        Singleton<AnalyticManager>.Instance.SetBuyOnCatShop(UINameItems.text);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ReloadCatbook();
    }

    /// <summary>
    /// Stops the running tweens before starting the close ones, so a close during the open
    /// animation doesn't fight it. Each active board shrinks with InBack and deactivates the object
    /// when the tween ends.
    /// </summary>
    public void CloseTheDetailShop()
    {
        if (IsShopClose == true)
            return;
        // Releases the active-dialog slot only if this dialog still owns it, leaving another
        // dialog's claim intact.
        if (AppManager.mCurrentActiveDialog == this)
        {
            AppManager.mCurrentActiveDialog = null;
        }
        IsShopClose = true;
        UIFade.DOKill(false);
        UIDialogDetail.DOKill(false);
        if(BoardToys.gameObject.activeSelf)
        {
            BoardToys.DOKill(false);
            BoardToys.DOScale(Vector3.zero, Duration_Animation).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }


        UIFade.DOFade(0, Duration_Animation);

        if(BoardNormal.gameObject.activeSelf)
        {
            UIDialogDetail.DOScale(Vector3.zero, Duration_Animation).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        
    }

    /// <summary>
    /// The back key closes through the same guarded path as the close button.
    /// </summary>
    public override void OnTouchBackKey()
    {
        base.OnTouchBackKey();
        CloseTheDetailShop();
    }
    
    /// <summary>
    /// The close path has already set the slot to null when the object deactivates, so this
    /// normally restores ShopManager. A slot held by another dialog is left alone.
    /// </summary>
    protected override  void OnDisable()
    {
        if(AppManager.mCurrentActiveDialog == this || AppManager.mCurrentActiveDialog == null)
            AppManager.mCurrentActiveDialog = ShopManager.Instance;
    }
    
    /// <summary>
    /// A balance equal to the cost counts as affordable: 50 coins with Cost 50 sets the flag true
    /// and turns all three price labels white.
    /// </summary>
    public void UpdateMoney()
    {
        switch (currency)
        {
            case Currency.Coins:
                if (PlayerData.Current.coin < Cost)
                {
                    IsReadyToBuy = false;
                    UIOriginPrices.color = Color.red;
                    UISellPrices.color = Color.red;
                    UIToyPrice.color = Color.red;
                }
                else
                {
                    IsReadyToBuy = true;
                    UISellPrices.color = Color.white;
                    UIOriginPrices.color = Color.white;
                    UIToyPrice.color = Color.white;
                }
                break;
            case Currency.Diamonds:
                if (PlayerData.Current.diamond < Cost)
                {
                    IsReadyToBuy = false;
                    UIOriginPrices.color = Color.red;
                    UISellPrices.color = Color.red;
                    UIToyPrice.color = Color.red;
                }
                else
                {
                    IsReadyToBuy = true;
                    UISellPrices.color = Color.white;
                    UIOriginPrices.color = Color.white;
                    UIToyPrice.color = Color.white;
                }
                break;
        }
    }

    #region Toys Config

    /// <summary>
    /// Toy-board counterparts of the normal labels, filled by Init in parallel with them.
    /// </summary>
    [Header("Toy Config")]
    public Image UIToyIconItems;
    public Image UIToyIconCurrency;
    public Text UIToyPrice;

    public Text UIToyDescription;
    public Text UIToyLableItems;
    public Text UIToyNumberPurchase;
    public Text UIToyStatusPurchase;
    #endregion
}
