/*
 * Shop entry for one clothing item on sale. InitItem works out the full price, applies the sale
 * percentage, loads the item's icon object into the entry and shows the sale price. DoBuy passes
 * the item, both prices and a localized name to ShopManager's purchase detail.
 */
using ProtoDef;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SaleOFFItems : MonoBehaviour
{
    [Header("Setting")]
    public Text UIPrice;
    public Image UIIconCurrency;
    public Image UIIconItems;

    [Header("Sprite")]
    public Sprite UISpriteCoin;
    public Sprite UISpriteDiamonds;

    private ClothShopItem items;

    protected int cost;

    protected int valueSale;

    private bool IsCoin;
    protected GameObject IconList;
    protected Vector3 localScaleItem;
    public void InitItem(ClothShopItem item, int percenSale)
    {
        // The icon object from the previous InitItem is destroyed before a new one is loaded.
        if (this.IconList != null)
        {
            Destroy(this.IconList);
        }

        this.items = item;

        //min price when undetermined.
        if (item.mUnlockLevel > PlayerData.Current.Level)
        {
            // An item above the player's level is priced in diamonds: the level's table cost plus
            // 10 per rate step above 1. For example, a table value of 20 and rate 3 give 40.
            this.cost = GameModel.Instance.diamondCostByLevel[item.mUnlockLevel] + ((int)item.mRate - 1) * 10;

            this.UIIconCurrency.sprite = this.UISpriteDiamonds;

            this.IsCoin = false;
        }
        else
        {
            this.cost = item.mCost;

            this.UIIconCurrency.sprite = this.UISpriteCoin;

            this.IsCoin = true;
        }

        // Integer arithmetic rounds the discount down: cost 45 at 30 percent gives 45 - 1350/100 =
        // 45 - 13 = 32.
        this.valueSale = this.cost - (this.cost * percenSale) / 100;

        var IconList = Singleton<LoadSprite>.Instance.LoadItem(this.items.mID, this.items.mType);
        if (IconList != null)
        {
            this.UIIconItems.sprite = null;
            IconList.transform.SetParent(this.UIIconItems.transform);
            IconList.transform.localScale = Vector3.one;
            IconList.transform.localPosition = Vector3.zero;
            IconList.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 250);
            this.IconList = IconList;

        }

        this.UIPrice.text = this.valueSale.ToString();
    }

    public void DoBuy()
    {
        ShopManager.Instance.itemsClothes = this.items;

        string itemName = string.Empty;
        try
        {
            // The localized key is Shop<type>.<id>; a lookup that throws or returns empty falls
            // back to the item's own name.
            itemName = LanguageManager.Instance.GetTextValue(string.Format("Shop{0}.{1}", this.items.mType, this.items.mID));
        }
        catch
        {
            itemName = this.items.mName;
        }

        if (string.IsNullOrEmpty(itemName))
        {
            itemName = this.items.mName;
        }


        ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Clothes, this.items.mID,
            this.valueSale, this.IsCoin ? ShopDetails.Currency.Coins : ShopDetails.Currency.Diamonds, this.IconList, itemName, true, this.cost);


    }

    /// <summary>
    /// Finds the largest width or height among the child renderers, or the object's own renderer
    /// when it has at most one child, never less than 1. It then scales the object so that
    /// dimension becomes maxSize; for example, a largest side of 4 with maxSize 2 scales by 0.5.
    /// </summary>
    public void SetImage(GameObject go, float maxSize = 2f, float maxWingSize = 2f)
    {
        float _scale = 1f;

        if (go.transform.childCount > 1)
        {
            for (var i = 0; i < go.transform.childCount; i++)
            {
                var p = go.transform.GetChild(i).GetComponent<Renderer>();
                if (_scale < p.bounds.size.x)
                    _scale = p.bounds.size.x;
                if (_scale < p.bounds.size.y)
                    _scale = p.bounds.size.y;
            }
        }
        else
        {
            var p = go.transform.GetComponent<Renderer>();
            if (_scale < p.bounds.size.x)
                _scale = p.bounds.size.x;
            if (_scale < p.bounds.size.y)
                _scale = p.bounds.size.y;
        }

        var ratio = maxSize / _scale;

        go.transform.localScale = go.transform.localScale * ratio;
        this.localScaleItem = go.transform.localScale;
    }
}
