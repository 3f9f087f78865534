/*
 * Fills the toy shop grid with one Item_Slot for each featured shop config entry of type Toy and
 * keeps the shop title localized. Start registers the static Instance and builds the slots once,
 * while each OnEnable rewrites the title from GameText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToyShop : MonoBehaviour
{
    public static ToyShop Instance;
    [Header("UI")]
    [SerializeField] private GridLayoutGroup panelGrid;
    [SerializeField] private Item_Slot itemPrefab;

    [SerializeField] private Text ToyShopTitle;

    public List<Item_Slot> itemsSlot = new List<Item_Slot>();

    private void Start()
    {
        Instance = this;
        Init();
    }

    private void OnEnable()
    {
        // Runs on every activation, so the title follows language changes made while the shop was
        // hidden.
        UpdateLanguage();
    }

    void Init()
    {
        int i;
        for (i = 0; i < GameModel.Instance.GetFeaturedShopConfig().Length; i++)
        {
            ShopItemProperty itemCalled = GameModel.Instance.GetFeaturedShopConfig()[i].itemCalled;
            if (itemCalled.FeaturedType == FeaturedType.Toy)
            {
                ItemProperties item = new ItemProperties(itemCalled.Name, itemCalled.Id, itemCalled.Cost, itemCalled.UnlockLevel, FeaturedType.Toy);
                GameObject _slot = Instantiate(itemPrefab.gameObject);
                _slot.transform.SetParent(panelGrid.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one under the grid.
                _slot.transform.localScale = Vector3.one;
                Item_Slot itemSlot = _slot.GetComponent<Item_Slot>();
                // The prefab path ends with the config Id; for example, Id Ball loads the Ball
                // prefab in the featured folder.
                itemSlot.Init(item, string.Format("prefabs/simulation/ware/cloth/shop/featured/{0}", itemCalled.Id));
                itemsSlot.Add(itemSlot);
            }
        }
    }

    public void UpdateLanguage()
    {
        ToyShopTitle.text = Singleton<GameText>.Instance.TOYSHOP_TITLE;
    }
}
