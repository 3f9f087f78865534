/*
 * Runs a three-slot discount shop of clothing items (common, rare and legendary) that share one
 * discount percentage. Init rolls a new discount and new items, then stores each slot's type
 * string and item ID in PlayerPrefs. Reload, called from Awake, reads those keys back and rebuilds
 * the same slots without rolling again. Both paths collect the chosen items in DontgetItems, which
 * Init hands to each later random pick. UpdateLanguage redraws the discount label and shop title
 * when the object is enabled or the discount changes.
 */
using DG.Tweening;
using Firebase.Storage;
using SmartLocalization;
using System;
using System.Collections.Generic;
using System.Text;
using TickedPriorityQueue;
using UnityEngine;
using UnityEngine.UI;
using static DressingRoomBehaviour;

/// <summary>
/// Reached through the static Instance, which Awake sets, so the last instance to wake is the one
/// stored.
/// </summary>
public class SaleOFFShop : MonoBehaviour
{
    /// <summary>
    /// Display slots filled through InitItem with an item and the current discount; in Init the
    /// common, rare and legendary tiers pass GetValue Equal, Smaller and Bigger to the random
    /// picker.
    /// </summary>
    [Header("Items")]
    public SaleOFFItems CommonItems;
    public SaleOFFItems RareItems;
    public SaleOFFItems LegendItems;

    public static SaleOFFShop Instance;

    [Header("Config")]
    public Text UINameShop = null;

    public Text UILableSaleOFF = null;
    /// <summary>
    /// Possible discount percentages; Init picks one with equal odds, so the label shows 5%, 10% or
    /// 15%.
    /// </summary>
    protected int[] valueRandom = new int[] { 5, 10, 15 };
    /// <summary>
    /// Current discount percent, persisted under [SALEOFF]Value; it stays 0 until Init has run
    /// once, since GetInt returns 0 for a missing key.
    /// </summary>
    protected int saleOFF = 0;
    protected Dictionary<string, string> ItemsSave = new Dictionary<string, string>();
    /// <summary>
    /// Items already placed in a slot during the current Init or Reload; Init clears it first,
    /// while Reload only appends to it.
    /// </summary>
    private List<ClothShopItem> DontgetItems = new List<ClothShopItem>();

    private void Awake()
    {
        Instance = this;
        saleOFF = PlayerPrefs.GetInt("[SALEOFF]Value");
        Reload();
    }

    private void OnEnable()
    {
        UpdateLanguage();
    }

    public void UpdateLanguage()
    {
        // Example: a saleOFF of 10 gives the label "10%".
        UILableSaleOFF.text = string.Format("{0}%", saleOFF);
        UINameShop.text = Singleton<GameText>.Instance.TEXT_TITLE_SALEOFF;
    }

    public void Reload()
    {
        // Only the common type key is tested. Before the first Init nothing is saved, so Reload
        // leaves the slots as they are.
        if (!PlayerPrefs.HasKey("[CommonTypeClothes]Type")) return;

        ClothShopItem item = null;

        string type = PlayerPrefs.GetString("[CommonTypeClothes]Type");
        // position is not reset between the three lookups, so a stored type that matches no case
        // reuses the previous slot's position, or Head for the first slot.
        TypeItem position = TypeItem.Head;
        // Accepts the upper-case strings Init writes for random picks as well as capitalised
        // forms; priority picks store item.mType, which must be one of these to map correctly.
        switch (type)
        {
            case "HEAD":
            case "Head":
                position = TypeItem.Head;
                break;
            case "FACE":
            case "Face":
                position = TypeItem.Face;
                break;
            case "NECK":
            case "Neck":
                position = TypeItem.Neck;
                break;
            case "WING":
            case "Wings":
            case "Wing":
                position = TypeItem.Wings;
                break;
        }
        // The stored ID is looked up for that position. A null result skips the slot and leaves
        // its display as it was.
        item = Singleton<DressingRoomBehaviour>.Instance.GetItemWithID(PlayerPrefs.GetString("[CommonIDClothes]ID"), position);
        if (!ReferenceEquals(item, null))
        {
            DontgetItems.Add(item);
            CommonItems.InitItem(item, saleOFF);
        }

        // Rare slot: the same decoding as above, reading the rare keys.
        type = PlayerPrefs.GetString("[RareTypeClothes]Type");
        switch (type)
        {
            case "HEAD":
            case "Head":
                position = TypeItem.Head;
                break;
            case "FACE":
            case "Face":
                position = TypeItem.Face;
                break;
            case "NECK":
            case "Neck":
                position = TypeItem.Neck;
                break;
            case "WING":
            case "Wings":
            case "Wing":
                position = TypeItem.Wings;
                break;
        }
        item = Singleton<DressingRoomBehaviour>.Instance.GetItemWithID(PlayerPrefs.GetString("[RareIDClothes]ID"), position);
        if (!ReferenceEquals(item, null))
        {
            DontgetItems.Add(item);
            RareItems.InitItem(item, saleOFF);
        }

        // Legendary slot; the key names [LengedTypeClothes] and [LengendIDClothes] must stay
        // spelled exactly as in Init, or the saved slot is not found.
        type = PlayerPrefs.GetString("[LengedTypeClothes]Type");
        switch (type)
        {
            case "HEAD":
            case "Head":
                position = TypeItem.Head;
                break;
            case "FACE":
            case "Face":
                position = TypeItem.Face;
                break;
            case "NECK":
            case "Neck":
                position = TypeItem.Neck;
                break;
            case "WING":
            case "Wings":
            case "Wing":
                position = TypeItem.Wings;
                break;
        }
        item = Singleton<DressingRoomBehaviour>.Instance.GetItemWithID(PlayerPrefs.GetString("[LengendIDClothes]ID"), position);
        if (!ReferenceEquals(item, null))
        {
            DontgetItems.Add(item);
            LegendItems.InitItem(item, saleOFF);
        }
    }

    public void Init()
    {
        // Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2; for
        // example, 1 selects 10.
        saleOFF = valueRandom[UnityEngine.Random.Range(0, valueRandom.Length)];
        PlayerPrefs.SetInt("[SALEOFF]Value", saleOFF);
        UpdateLanguage();

        var isSuperSale = (PlayerData.Current.Level >= 12);
        // The level passed to the random picker is capped at 12: a level 20 player is passed 12,
        // and a level 7 player is passed 7.
        var level = Mathf.Clamp(PlayerData.Current.Level, 0, 12);

        // Cleared so that items from an earlier roll are not carried into this one.
        DontgetItems.Clear();
        ClothShopItem item = null;
        int typeIndex = 0;
        // A priority cloth for the tier takes precedence over a random pick, and its own mType is
        // stored as the slot type.
        item = Singleton<DressingRoomBehaviour>.Instance.GetPriorityCloth(ShopItemRare.common);
        if (item != null)
            PlayerPrefs.SetString("[CommonTypeClothes]Type", item.mType);
        else
        {
            // Otherwise one of four positions is chosen with equal odds: 0 is Head, 1 is Face, 2
            // is Neck and 3 falls to default as Wings.
            typeIndex = UnityEngine.Random.Range(0, 4);
            switch (typeIndex)
            {
                case 0:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Head, DressingRoomBehaviour.GetValue.Equal, DontgetItems);
                    PlayerPrefs.SetString("[CommonTypeClothes]Type", "HEAD");
                    break;
                case 1:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Face, DressingRoomBehaviour.GetValue.Equal, DontgetItems);
                    PlayerPrefs.SetString("[CommonTypeClothes]Type", "FACE");
                    break;
                case 2:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Neck, DressingRoomBehaviour.GetValue.Equal, DontgetItems);
                    PlayerPrefs.SetString("[CommonTypeClothes]Type", "NECK");
                    break;
                default:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Wings, DressingRoomBehaviour.GetValue.Equal, DontgetItems);
                    PlayerPrefs.SetString("[CommonTypeClothes]Type", "WING");
                    break;
            }
        }
        // Only a found item writes the ID key, joins DontgetItems and fills the display; the type
        // key above is written either way.
        if (!ReferenceEquals(item, null))
        {
            PlayerPrefs.SetString("[CommonIDClothes]ID", item.mID);
            DontgetItems.Add(item);
            CommonItems.InitItem(item, saleOFF);
        }
        // The rare tier repeats the pattern with GetValue.Smaller, and DontgetItems now holds the
        // common item, if one was found.
        item = Singleton<DressingRoomBehaviour>.Instance.GetPriorityCloth(ShopItemRare.rare);
        if (item != null)
            PlayerPrefs.SetString("[RareTypeClothes]Type", item.mType);
        else
        {
            typeIndex = UnityEngine.Random.Range(0, 4);
            switch (typeIndex)
            {
                case 0:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Head, DressingRoomBehaviour.GetValue.Smaller, DontgetItems);
                    PlayerPrefs.SetString("[RareTypeClothes]Type", "HEAD");
                    break;
                case 1:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Face, DressingRoomBehaviour.GetValue.Smaller, DontgetItems);
                    PlayerPrefs.SetString("[RareTypeClothes]Type", "FACE");
                    break;
                case 2:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Neck, DressingRoomBehaviour.GetValue.Smaller, DontgetItems);
                    PlayerPrefs.SetString("[RareTypeClothes]Type", "NECK");
                    break;
                default:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Wings, DressingRoomBehaviour.GetValue.Smaller, DontgetItems);
                    PlayerPrefs.SetString("[RareTypeClothes]Type", "WING");
                    break;
            }
        }
        if (!ReferenceEquals(item, null))
        {
            PlayerPrefs.SetString("[RareIDClothes]ID", item.mID);
            DontgetItems.Add(item);
            RareItems.InitItem(item, saleOFF);
        }
        // The legendary tier uses GetValue.Bigger and passes both earlier items in DontgetItems.
        item = Singleton<DressingRoomBehaviour>.Instance.GetPriorityCloth(ShopItemRare.legendary);
        if (item != null)
            PlayerPrefs.SetString("[LengedTypeClothes]Type", item.mType);
        else
        {
            typeIndex = UnityEngine.Random.Range(0, 4);
            switch (typeIndex)
            {
                case 0:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Head, DressingRoomBehaviour.GetValue.Bigger, DontgetItems);
                    PlayerPrefs.SetString("[LengedTypeClothes]Type", "HEAD");
                    break;
                case 1:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Face, DressingRoomBehaviour.GetValue.Bigger, DontgetItems);
                    PlayerPrefs.SetString("[LengedTypeClothes]Type", "FACE");
                    break;
                case 2:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Neck, DressingRoomBehaviour.GetValue.Bigger, DontgetItems);
                    PlayerPrefs.SetString("[LengedTypeClothes]Type", "NECK");
                    break;
                default:
                    item = Singleton<DressingRoomBehaviour>.Instance.GetRandomItem(level, DressingRoomBehaviour.TypeItem.Wings, DressingRoomBehaviour.GetValue.Bigger, DontgetItems);
                    PlayerPrefs.SetString("[LengedTypeClothes]Type", "WING");
                    break;
            }
        }
        if (!ReferenceEquals(item, null))
        {
            // This ID and the type key above are what Reload reads back on the next Awake.
            PlayerPrefs.SetString("[LengendIDClothes]ID", item.mID);
            DontgetItems.Add(item);
            LegendItems.InitItem(item, saleOFF);
        }
    }
}
