/*
 * Fills the shop's gift box slots from GameModel's featured shop config at start. Each featured
 * Box item is matched to the first slot whose box type fits its rarity (1 common, 2 rare, 3
 * legend). That slot is then given the item's cost and currency.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GiftShop : MonoBehaviour
{
    public static GiftShop Instance;

    [Header("UI")]
    [SerializeField]
    private GiftSlot[] gitfSlots;
    private int currentSlot;

    [SerializeField]
    private Text GiftShopTitle;

    #region on start or enable or awake
    //Reset shop Instance
    private void Start()
    {
        Instance = this;
        Init();
    }
    private void OnEnable()
    {
        this.UpdateLanguage();
    }
    #endregion

    #region Init
    /// <summary>
    /// Example with three slots and boxes of rarity 1, 1, 2, 3: the second rarity-1 box re-inits
    /// the common slot with its own cost without raising the count. After the rarity-3 box the
    /// count reaches 3 and the loop stops. Items of another FeaturedType or rarity fill nothing.
    /// </summary>
    private void Init()
    {
        this.currentSlot = 0;
        var filled = new bool[this.gitfSlots.Length];

        var count = GameModel.Instance.GetFeaturedShopConfig().Length;
        for (int i = 0; i < count; i++)
        {
            var item = GameModel.Instance.GetFeaturedShopConfig()[i].itemCalled;
            if (item.FeaturedType == FeaturedType.Box && this.gitfSlots.Length > 0)
            {
                // Any currency string other than "gold" is treated as DiamondsAds.
                EnumCurrency currency = item.Currency == "gold" ? EnumCurrency.Gold : EnumCurrency.DiamondsAds;
                for (int j = 0; j < this.gitfSlots.Length; j++)
                {
                    switch (item.Rare)
                    {
                        case 1:
                            if (this.gitfSlots[j].IsThisMyBox(GiftSlot.GiftType.Common))
                            {
                                this.gitfSlots[j].Init(item.Cost, currency);
                                if (!filled[j]) { filled[j] = true; currentSlot++; }
                                // Moving j past the end stops the slot search after the first
                                // match; the continue in each case continues this for loop, not
                                // the switch.
                                j = this.gitfSlots.Length;
                            }
                            continue;
                        case 2:
                            if (this.gitfSlots[j].IsThisMyBox(GiftSlot.GiftType.Rare))
                            {
                                this.gitfSlots[j].Init(item.Cost, currency);
                                if (!filled[j]) { filled[j] = true; currentSlot++; }
                                j = this.gitfSlots.Length;
                            }
                            continue;
                        case 3:
                            if (this.gitfSlots[j].IsThisMyBox(GiftSlot.GiftType.Legend))
                            {
                                this.gitfSlots[j].Init(item.Cost, currency);
                                if (!filled[j]) { filled[j] = true; currentSlot++; }
                                j = this.gitfSlots.Length;
                            }
                            continue;
                        default:
                            continue;
                    }
                }

                // Stops once as many boxes have been placed as there are slots; a slot filled again
                // by a duplicate rarity counts only once.
                if (this.currentSlot >= this.gitfSlots.Length)
                {
                    break;
                }
            }
        }
    }

    public void UpdateLanguage()
    {
        this.GiftShopTitle.text = Singleton<GameText>.Instance.GIFTSHOP_TITLE;
    }
    #endregion
}
