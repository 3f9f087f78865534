/*
 * Builds one featured-shop slot and passes its data to the shop detail view. Init fills the slot
 * from an ItemProperties, loads the item prefab from Resources under the icon, scales it through
 * SetImage, copies its sprite and wires the buy button to BuyingTheItem. BuyingTheItem marks the
 * item as seen in PlayerData, then hands the stored scale, a localized name and a description to
 * ShopManager. Both methods use the same seen-marker key: the item type string joined to the item
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Item_Slot : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private Text UI_Cost;
    [SerializeField] private Text UI_Level;
    [SerializeField] private Image UI_Icon_Item;
    [SerializeField] private Image UI_Notice;
    [SerializeField] private Image UI_Icon_Cost;
    [SerializeField] private Button UI_Buy;
    //END UI
    //item
    public ItemProperties item;
    /// <summary>
    /// Cleared by Init when the player's level is below the item's unlock level.
    /// </summary>
    protected bool IsReadyToBuy;
    protected Sprite itemIcon;
    /// <summary>
    /// The scale SetImage leaves on the measured instance; BuyingTheItem forwards it to
    /// ShopManager.
    /// </summary>
    protected Vector3 localScaleItem;

    /// <summary>
    /// pathItem is a Resources path to a prefab with a Renderer. Init must run before the button is
    /// pressed because it sets item and adds the listener, and each call adds one more click
    /// listener.
    /// </summary>
    public void Init(ItemProperties item, string pathItem)
    {
        IsReadyToBuy = true;
        this.item = item;

        UI_Cost.text = item.Cost.ToString();
        UI_Level.text = "Lv." + item.Level.ToString();
        // Unlocked items show their price, while locked ones hide it and show the required level
        // instead.
        if (PlayerData.Current.Level >= item.Level)
        {
            UI_Icon_Cost.gameObject.SetActive(true);
            UI_Cost.gameObject.SetActive(true);
            UI_Level.gameObject.SetActive(false);
        }
        else
        {
            UI_Icon_Cost.gameObject.SetActive(false);
            UI_Cost.gameObject.SetActive(false);
            UI_Level.gameObject.SetActive(true);
            IsReadyToBuy = false;
        }
        GameObject objResource = Instantiate(Resources.Load<GameObject>(pathItem));
        objResource.transform.SetParent(UI_Icon_Item.transform);
        objResource.transform.localScale = Vector3.zero;
        objResource.transform.localPosition = Vector3.zero;
        // 80 = 100 * 0.8; SetImage then divides this by the measured size.
        objResource.transform.localScale = Vector3.one * 100 * 0.8f;

        // The instance is kept only to measure and to take its sprite, so it is hidden under the
        // icon once measured: an inactive renderer reports empty bounds.
        SetImage(objResource, 2, 2);
        objResource.SetActive(false);

        // If the prefab has no SpriteRenderer, the exception is swallowed and itemIcon keeps its
        // prior value, which is null on a fresh slot.
        try
        {
            itemIcon = objResource.GetComponent<SpriteRenderer>().sprite;
        }
        catch { }

        UI_Icon_Item.sprite = itemIcon;

        // For locked items the notice keeps whatever state the prefab had.
        if (item.Level <= PlayerData.Current.Level)
        {
            //check new featured to display notice button
            if (!PlayerData.Current.listShopItemChecked.Contains(item.ItemType.ToString() + item.Name))
            {
                UI_Notice.enabled = true;
            }
            else
            {
                UI_Notice.enabled = false;
            }
        }
        //end

        UI_Buy.onClick.AddListener(BuyingTheItem);
    }

    /// <summary>
    /// Scales go so that its largest renderer extent becomes maxSize. Because val starts at 1,
    /// extents below 1 never enlarge it. With more than one child, each child needs a Renderer;
    /// otherwise the root needs one. Example: bounds of 4 by 2 give val 4 and scale 2 / 4 = 0.5, so
    /// a local scale of 80 becomes 40.
    /// </summary>
    public void SetImage(GameObject go, float maxSize = 2f, float maxWingSize = 2f)
    {
        float val = 1;

        if (go.transform.childCount > 1)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Renderer childRender = go.transform.GetChild(i).GetComponent<Renderer>();
                if (val < childRender.bounds.size.x)
                    val = childRender.bounds.size.x;
                if (val < childRender.bounds.size.y)
                    val = childRender.bounds.size.y;
            }
        }
        else
        {
            Renderer render = go.transform.GetComponent<Renderer>();
            if (val < render.bounds.size.x)
                val = render.bounds.size.x;
            if (val < render.bounds.size.y)
                val = render.bounds.size.y;
        }

        float scale = maxSize / val;
        go.transform.localScale = go.transform.localScale * scale;

        localScaleItem = go.transform.localScale;
    }

    /// <summary>
    /// Runs on each click of the buy button once Init has wired it.
    /// </summary>
    public void BuyingTheItem()
    {
        //check new featured to display notice button
        if (!PlayerData.Current.listShopItemChecked.Contains(item.ItemType.ToString() + item.Name))
        {
            PlayerData.Current.listShopItemChecked.Add(item.ItemType.ToString() + item.Name);
            UI_Notice.enabled = false;
        }
        //end
        ShopManager.Instance.localItemScale = localScaleItem;

        string description = string.Empty;
        // IDs not listed here leave the description empty.
        switch (item.ID)
        {
            case "chili":
                description = Singleton<GameText>.Instance.TEXT_CHILLI_DESC;
                break;
            case "BigPotion":
                description = Singleton<GameText>.Instance.TEXT_GIANT_DONUT_DESC;
                break;
            case "MachineMouse":
                description = Singleton<GameText>.Instance.TEXT_ROBO_MOUSE_DESC;
                break;
            case "ExoticPotion":
                description = Singleton<GameText>.Instance.TEXT_LOVE_CHOCOLATE_DESC;
                break;
            case "SpringPotion":
                description = Singleton<GameText>.Instance.TEXT_SPRING_CUPCAKE_DESC;
                break;
            case "DogPotion":
                description = Singleton<GameText>.Instance.TEXT_BONE_DESC;
                break;
            case "musicBox":
                description = Singleton<GameText>.Instance.TEXT_MUSICBOX_DESC;
                break;
            case "BeachBall":
                description = Singleton<GameText>.Instance.TEXT_BALL_DESC;
                break;
            case "Candy":
                description = "(=♡ ᆺ ♡=) ";
                break;
            case "Firework":
                description = "(๑✪ᆺ✪๑) ";
                break;
            case "Carrot":
                description = Singleton<GameText>.Instance.TOY_CARROT_DESC;
                break;
        }
        string name = string.Empty;
        // Looks up the name under "ShopFeatured." plus the ID; a throwing lookup or an empty
        // result falls back to item.Name.
        try
        {
            name = LanguageManager.Instance.GetTextValue("ShopFeatured." + item.ID);
        }
        catch
        {
            name = item.Name;
        }
        if (string.IsNullOrEmpty(name))
        {
            name = item.Name;
        }
        // Opens the detail as a toy priced in coins, using the sprite Init put on the icon.
        ShopManager.Instance.InitDetail(ShopDetails.TypeItems.Toys, item.ID, item.Cost, ShopDetails.Currency.Coins, UI_Icon_Item.sprite, name, false, 0, description);
    }

    /// <summary>
    /// Adds one of id to the player's effects and moves id to the front of effectsList, removing
    /// every earlier copy; for example, [a, b, a] with id a becomes [a, b]. A new id gets count 1
    /// and is inserted at the front without a duplicate check.
    /// </summary>
    void AddToy(string id)
    {
        if (PlayerData.Current.effects.ContainsKey(id))
        {
            PlayerData.Current.effects[id]++;
            if (PlayerData.Current.effectsList.Count > 0)
            {
                for (int i = PlayerData.Current.effectsList.Count - 1; i >= 0; --i)
                {
                    string name = PlayerData.Current.effectsList[i];
                    if (name == id) PlayerData.Current.effectsList.RemoveAt(i);
                }
                PlayerData.Current.effectsList.Insert(0, id);
            }
            else
            {
                PlayerData.Current.effectsList.Insert(0, id);
            }
        }
        else
        {
            PlayerData.Current.effects[id] = 1;
            PlayerData.Current.effectsList.Insert(0, id);
        }
    }
}

/// <summary>
/// Read-only item description whose fields are all set once by the constructor, which takes name
/// before id.
/// </summary>
[Serializable]
public class ItemProperties
{
    protected string id;
    protected string name;
    protected int cost;
    protected int level;
    protected EnumCurrency currency;
    protected FeaturedType itemType;

    public ItemProperties(string name, string id, int cost, int level, FeaturedType itemType = FeaturedType.Toy, EnumCurrency currency = EnumCurrency.Gold)
    {
        this.id = id;
        this.name = name;
        this.cost = cost;
        this.level = level;
        this.currency = currency;
        this.itemType = itemType;
    }

    public int Cost
    {
        get
        {
            return cost;
        }
    }
    public int Level
    {
        get
        {
            return level;
        }
    }
    public EnumCurrency Currency
    {
        get
        {
            return currency;
        }
    }
    public FeaturedType ItemType
    {
        get
        {
            return itemType;
        }
    }
    public string Name
    {
        get
        {
            return name;
        }
    }
    public string ID
    {
        get
        {
            return id;
        }
    }
}
