/*
 * One gift box slot in the shop. It shows its price and, when its button is pressed, opens
 * ShopManager's purchase detail for its box type. GiftShop sets its cost and currency through
 * Init(cost, currency).
 */
using ProtoDef;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GiftSlot : MonoBehaviour
{
    [Header("UI")]
    [SerializeField]
    private Button buy;
    [SerializeField]
    private Text price;
    #region TypeShop
    public enum GiftType
    {
        Common,
        Rare,
        Legend
    }
    [SerializeField]
    private GiftSlot.GiftType giftType;
    #endregion
    public GiftSlot.GiftType GiftTypes
    {
        get { return this.giftType; }
    }

    public int Cost { get; protected set; }
    public bool IsReadyToBuy { get; protected set; }

    [SerializeField]
    private Image GitfIcon;
    [SerializeField]
    private EnumCurrency currency;

    #region Init
    /// <summary>
    /// Each call adds one more click listener to the button, and Init(cost, currency) calls it
    /// every time it runs.
    /// </summary>
    public void Init()
    {
        if (this.buy)
        {
            this.buy.onClick.AddListener(() => this.BuyTheBox());
        }
    }

    private void OnEnable()
    {
    }

    #endregion

    /// <summary>
    /// True when the given type equals this slot's serialized box type.
    /// </summary>
    public bool IsThisMyBox(GiftType gift)
    {
        return gift.Equals(this.GiftTypes);
    }
    /// <summary>
    /// Currency defaults to Gold when none is passed.
    /// </summary>
    public void Init(int cost, EnumCurrency currency = EnumCurrency.Gold)
    {
        this.price.text = cost.ToString();
        this.Cost = cost;
        //Update Currency
        this.currency = currency;
        Init();
    }

    /// <summary>
    /// Each box type sends its own fixed item id and localized name. Gold is paid in coins and any
    /// other currency in diamonds.
    /// </summary>
    private void BuyTheBox()
    {
        switch (this.GiftTypes)
        {
            case (GiftType.Common):
                {
                    ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Gift, "7",
                    this.Cost, currency == EnumCurrency.Gold ? ShopDetails.Currency.Coins : ShopDetails.Currency.Diamonds, this.GitfIcon.sprite, Singleton<GameText>.Instance.TEXT_COMMON_BOX);
            }
                break;
            case (GiftType.Legend):
                {
                    ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Gift, "9",
                    this.Cost, currency == EnumCurrency.Gold ? ShopDetails.Currency.Coins : ShopDetails.Currency.Diamonds, this.GitfIcon.sprite, Singleton<GameText>.Instance.TEXT_LENGEDARY_BOX);
            }
                break;
            case (GiftType.Rare):
                {
                    ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Gift, "8",
                    this.Cost, currency == EnumCurrency.Gold ? ShopDetails.Currency.Coins : ShopDetails.Currency.Diamonds, this.GitfIcon.sprite, Singleton<GameText>.Instance.TEXT_RARE_BOX);
                }
                break;
        }
    }
}
