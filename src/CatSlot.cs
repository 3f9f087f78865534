/*
 * Shows one cat of a given tier with its price, and opens the shop's purchase detail when its
 * button is pressed. CatShop passes in the loaded cat prefab, and Init takes its sprite and name
 * and reads the tier's price from GameModel.
 */
using ProtoDef;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class CatSlot : MonoBehaviour
{
    [Header("UI")]
    [SerializeField]
    private Button buy;
    [SerializeField]
    private Text price;
    [SerializeField]
    private Image catIcon;

    #region TypeShop
    public enum TypeCats
    {
        common = 1,
        rare = 2,
        legend = 3
    }
    /// <summary>
    /// Chooses which shop config Init reads: meow_common, meow_rare or meow_legend.
    /// </summary>
    [SerializeField]
    private TypeCats typeCatSlot;
    #endregion

    protected int cost;

    protected bool IsReadyToBuy;

    #region Init
    private ShopItemProperty items;
    protected string catName;

    //Default value will display when init
    public void Init(Image catAvatar)
    {
        this.catIcon.sprite = catAvatar.sprite;

        switch (this.typeCatSlot)
        {
            case TypeCats.common:
                this.items = GameModel.Instance.GetItemFeatureShop("meow_common");
                break;
            case TypeCats.rare:
                this.items = GameModel.Instance.GetItemFeatureShop("meow_rare");
                break;
            case TypeCats.legend:
                this.items = GameModel.Instance.GetItemFeatureShop("meow_legend");
                break;
        }

        // The price is taken only when the config's Rare value is 1, 2 or 3; any other value
        // leaves the cost at 0.
        this.cost = 0;
        switch (this.items.Rare)
        {
            case ((int)TypeCats.common):
                this.cost = this.items.Cost;
                break;
            case ((int)TypeCats.rare):
                this.cost = this.items.Cost;
                break;
            case ((int)TypeCats.legend):
                this.cost = this.items.Cost;
                break;
        }
        this.price.text = this.cost.ToString();
        // The loaded asset's name serves as both item id and display name in DoBuyItem.
        this.catName = catAvatar.name;
    }
    #endregion

    #region Clock For Listener
    void Start()
    {
        if (this.buy)
        {
            this.buy.onClick.AddListener(() => this.DoBuyItem());
        }
    }
    #endregion

    #region on buy Cat
    private void DoBuyItem()
    {
        ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Cats, this.catName, this.cost, ShopDetails.Currency.Coins, this.catIcon.sprite, this.catName);
    }
    #endregion
}
