/*
 * Fills the three tiers of the cat shop (common, rare, legendary) with one cat each and keeps that
 * choice across sessions. InitMoewSlot picks each tier's cat. It prefers a configured priority cat
 * the player does not own, and otherwise draws one at random from GameModel's list for that tier.
 * It then loads the cat's UI prefab from Resources, hands it to the tier's CatSlot and stores the
 * chosen names in PlayerPrefs. ReLoad runs in Awake and restores those stored names, so the shop
 * shows the same cats until InitMoewSlot runs again.
 */
using DigitalRuby.PyroParticles;
using ProtoDef;
using SmartLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CatShop : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only after ReLoad has run, so it is still unassigned while the first ReLoad
    /// executes.
    /// </summary>
    public static CatShop Instance;

    [Header("UI")]
    [SerializeField]
    private CatSlot commonCatSlot;
    [SerializeField]
    private CatSlot rareCatSlot;
    [SerializeField]
    private CatSlot legendCatSlot;

    [SerializeField]
    private Text TileName;

    protected List<string> catsItem;

    #region on start or enable or awake
    private void OnEnable()
    {
        // Refreshes the title each time the panel is shown, so a language change made while it was
        // hidden takes effect.
        this.UpdateLanguage();
    }
    private void Awake()
    {
        this.ReLoad();
        Instance = this;
    }
    #endregion

    #region shop Init
    /// <summary>
    /// Each tier is resolved the same way: a random index is drawn only when GetPriorityCat returns
    /// null or empty. Random.Range with int bounds excludes the upper bound, so any index of the
    /// tier array can come out.
    /// </summary>
    public void InitMoewSlot()
    {
        string commonCatsType = "";
        string priority_common = GetPriorityCat("meow_common");
        if (String.IsNullOrEmpty(priority_common))
        {
            commonCatsType = GameModel.Instance.normalCats[UnityEngine.Random.Range(0, GameModel.Instance.normalCats.Length)];
        }
        else
        {
            commonCatsType = priority_common;
        }

        string rareCatsType = "";
        string priority_rare = GetPriorityCat("meow_rare");
        if (String.IsNullOrEmpty(priority_rare))
        {
            rareCatsType = GameModel.Instance.rareCats[UnityEngine.Random.Range(0, GameModel.Instance.rareCats.Length)];
        }
        else
        {
            rareCatsType = priority_rare;
        }

        string legendsCatsType = "";
        string priority_legend = GetPriorityCat("meow_legend");
        if (String.IsNullOrEmpty(priority_legend))
        {
            legendsCatsType = GameModel.Instance.legendaryCats[UnityEngine.Random.Range(0, GameModel.Instance.legendaryCats.Length)];
        }
        else
        {
            legendsCatsType = priority_legend;
        }

        Image image = null;

        //init cat
        image = Resources.Load<Image>("prefabs/ai/meowUI/" + commonCatsType);
        commonCatSlot.Init(image);

        image = Resources.Load<Image>("prefabs/ai/meowUI/" + rareCatsType);
        rareCatSlot.Init(image);

        image = Resources.Load<Image>("prefabs/ai/meowUI/" + legendsCatsType);
        legendCatSlot.Init(image);

        //save it
        PlayerPrefs.SetString("[CommonCat]", commonCatsType);
        PlayerPrefs.SetString("[RareCat]", rareCatsType);
        PlayerPrefs.SetString("[LegendCat]", legendsCatsType);

        //destroy them to reduce memory
        Resources.UnloadUnusedAssets();
        GC.Collect();

    }

    /// <summary>
    /// Returns the tier's priority cat name only when IsCatValidToPrioritize accepts it and the
    /// player's AllCatsInData list does not already hold that skin. Otherwise it returns null,
    /// which makes InitMoewSlot pick at random. Any exception also yields null, for example a
    /// PriorityItem that is not a MeowSkin name or a stored date that is not a number.
    /// </summary>
    private string GetPriorityCat(string catType)
    {
        try
        {
            ShopItemProperty catItem = GameModel.Instance.GetItemFeatureShop(catType);

            //If cat is valid to priority, return it
            if (IsCatValidToPrioritize(catItem, catType))
            {
                List<MeowSkin> allCats = MonoSingleton<SimulationInstanceBehaviour>.Instance.AllCatsInData();
                MeowSkin skinType = (MeowSkin)Enum.Parse(typeof(MeowSkin), catItem.PriorityItem);

                //Doesn't have this cat, then priority it
                if (!allCats.Contains(skinType))
                {
                    return catItem.PriorityItem;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }
        catch (Exception e)
        {
            return null;
        }

    }

    /// <summary>
    /// Decides whether the tier's configured priority cat is still inside its priority window, and
    /// starts a new window when the configured cat changes. Example with PriorityDays 3: the first
    /// call for a new PriorityItem stores it with the current UTC time and returns true. A call 2
    /// days later returns true. From 3 days on, calls return false, and they keep doing so until
    /// the configured PriorityItem changes.
    /// </summary>
    private bool IsCatValidToPrioritize(ShopItemProperty item, string catType)
    {
        if (String.IsNullOrEmpty(item.PriorityItem))
        {
            return false;
        }

        string priorityItem = string.Empty;
        DateTime priorityDate = DateTime.MinValue;

        switch (catType)
        {
            case "meow_common":
                priorityItem = PlayerPrefs.GetString("CommonPriorityCat", "None");
                // A missing date key reads as "0", which becomes 0 ticks, i.e. DateTime.MinValue.
                priorityDate = new DateTime(Int64.Parse(PlayerPrefs.GetString("CommonPriorityCatDate", "0")));
                break;
            case "meow_rare":
                priorityItem = PlayerPrefs.GetString("RarePriorityCat", "None");
                priorityDate = new DateTime(Int64.Parse(PlayerPrefs.GetString("RarePriorityCatDate", "0")));
                break;
            case "meow_legend":
                priorityItem = PlayerPrefs.GetString("LegendPriorityCat", "None");
                priorityDate = new DateTime(Int64.Parse(PlayerPrefs.GetString("LegendPriorityCatDate", "0")));
                break;
        }

        //Cat is existed in priority prefs but it's time to remove (expired)
        if (item.PriorityItem == priorityItem)
        {
            if ((DateTime.UtcNow - priorityDate).TotalDays >= item.PriorityDays)
            {
                return false;
            }
        }

        // A catType outside the three cases leaves priorityItem empty, so it lands here, stores
        // nothing and returns true.
        if (item.PriorityItem != priorityItem)
        {
            priorityItem = item.PriorityItem;
            priorityDate = DateTime.UtcNow;
            switch (catType)
            {
                case "meow_common":
                    PlayerPrefs.SetString("CommonPriorityCat", priorityItem);
                    PlayerPrefs.SetString("CommonPriorityCatDate", priorityDate.Ticks.ToString());
                    break;
                case "meow_rare":
                    PlayerPrefs.SetString("RarePriorityCat", priorityItem);
                    PlayerPrefs.SetString("RarePriorityCatDate", priorityDate.Ticks.ToString());
                    break;
                case "meow_legend":
                    PlayerPrefs.SetString("LegendPriorityCat", priorityItem);
                    PlayerPrefs.SetString("LegendPriorityCatDate", priorityDate.Ticks.ToString());
                    break;
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// Restores the slots from the names InitMoewSlot saved. A missing key reads as an empty string
    /// and leaves that slot unchanged. Each tier has its own try, so a failed load or Init in one
    /// tier does not stop the others.
    /// </summary>
    public void ReLoad()
    {
        var commonCatsType = PlayerPrefs.GetString("[CommonCat]");
        var rareCatsType = PlayerPrefs.GetString("[RareCat]");
        var legendsCatsType = PlayerPrefs.GetString("[LegendCat]");

        Image image = null;

        try
        {
            if (commonCatsType.Length > 0)
            {
                //init cat
                image = Resources.Load<Image>("prefabs/ai/meowUI/" + commonCatsType);
                commonCatSlot.Init(image);
            }

        }
        catch { }


        try
        {
            if (rareCatsType.Length > 0)
            {
                //init cat
                image = Resources.Load<Image>("prefabs/ai/meowUI/" + rareCatsType);
                rareCatSlot.Init(image);
            }

        }
        catch { }


        try
        {
            if (legendsCatsType.Length > 0)
            {
                //init cat
                image = Resources.Load<Image>("prefabs/ai/meowUI/" + legendsCatsType);
                legendCatSlot.Init(image);
            }

        }
        catch { }

    }

    public void UpdateLanguage()
    {
        TileName.text = Singleton<GameText>.Instance.CATSHOP_TITLE;
    }
    #endregion
}
