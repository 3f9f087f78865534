using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

//				LoadSprite from spritehelper

public class  LoadSpriteFromSpriteHelper : Singleton<LoadSpriteFromSpriteHelper>
{
    /// <summary>
    /// Read by position: 0 serves Face, 1 Head and 2 Neck, so at least three entries are needed for
    /// those types.
    /// </summary>
    public AtlasAsset[] atlases;
    /// <summary>
    /// Searched in order for wing regions; LoadSpriteWingV2_2 reads entry 2 directly and
    /// LoadSpriteWingX the last entry.
    /// </summary>
    public AtlasAsset[] atlasWings;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        // Clears the shared singleton reference once this object is destroyed.
        _instance = null;
    }

    /// <summary>
    /// Calls GetAtlas on every atlas in both arrays, so each one is loaded before the first lookup.
    /// </summary>
    public void Setup()
    {
        for (int i = 0; i < atlases.Length; i++)
        {
            atlases[i].GetAtlas();
        }
        for (int i = 0; i < atlasWings.Length; i++)
        {
            atlasWings[i].GetAtlas();
        }
    }

    /// <summary>
    /// Face, Head and Neck ignore name and return a fixed index; any other type returns the first
    /// wing atlas that has a region called name, or null if none has, and the callers then return
    /// without changing anything.
    /// </summary>
    AtlasAsset GetAtlasFromType(string name, string type)
    {
        if (type == "Face")
        {
            return atlases[0];
        }
        else if (type == "Head")
        {
            return atlases[1];
        }
        else if (type == "Neck")
        {
            return atlases[2];
        }
        else
        {
            for (int i = 0; i < atlasWings.Length; i++)
            {
                if (atlasWings[i].GetAtlas().FindRegion(name) != null)
                {
                    return atlasWings[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Puts the named region into image and scales it uniformly; it returns without changing the
    /// image if the atlas or the region is not found.
    /// </summary>
    public void LoadSprite(Image image, string name, string type, int maxW = 200, int maxH = 250)
    {
        AtlasAsset atlas = GetAtlasFromType(name, type);
        if (atlas == null)
        {
            return;
        }

        SpriteHelper s = atlas.GenerateSprite(name, 1f);
        if (s == null)
        {
            return;
        }

        image.sprite = s.sprite;
        // SetNativeSize makes sizeDelta the sprite's pixel size, which the scale math below reads.
        image.SetNativeSize();


        float scale;
        float maxWidth = maxW;
        float maxHeight = maxH;
        if (s.rotate)
        {
            // After turning -90 degrees the visible width is sizeDelta.y, so the axes are swapped
            // in the two ratios below.
            image.rectTransform.Rotate(0.0f, 0.0f, -90.0f);

            scale = maxWidth / image.rectTransform.sizeDelta.y;
            float scale2 = maxHeight / image.rectTransform.sizeDelta.x;

            //													limit scale to max

            scale = scale > 2f ? 2f : scale;
            scale2 = scale2 > 1.5f ? 1.5f : scale2;

            // The larger of the capped width fit and capped height fit is kept. For example, a
            // 100x400 sprite with limits 200 and 250 gives 2 and 0.625, so the scale is 2.
            scale = scale < scale2 ? scale2 : scale;

            image.rectTransform.localScale = Vector2.one * scale;

        }
        else
        {
            scale = maxWidth / image.rectTransform.sizeDelta.x;
            float scale2 = maxHeight / image.rectTransform.sizeDelta.y;

            //													limit scale to max

            scale = scale > 2f ? 2f : scale;
            scale2 = scale2 > 1.5f ? 1.5f : scale2;

            scale = scale < scale2 ? scale2 : scale;

            image.rectTransform.localScale = Vector2.one * scale;
        }
    }

    /// <summary>
    /// Shows one sprite on both images, scales them together and moves their parents apart
    /// horizontally from image1's parent position.
    /// </summary>
    void LoadSpriteWingV(Image image1, Image image2, string name, string type = "Wings", int maxW = 300, int maxH = 250)
    {
        AtlasAsset atlas = GetAtlasFromType(name, type);
        if (atlas == null)
        {
            return;
        }

        SpriteHelper s = atlas.GenerateSprite(name, 1f);
        if (s == null)
        {
            return;
        }

        image1.sprite = s.sprite;
        image1.SetNativeSize();
        image2.sprite = s.sprite;
        image2.SetNativeSize();


        float scale;
        float maxWidth = maxW;
        float maxHeight = maxH;
        if (s.rotate)
        {
            float scale2;
            image1.rectTransform.Rotate(0.0f, 0.0f, -90.0f);
            image2.rectTransform.Rotate(0.0f, 0.0f, -90.0f);

            // The width limit is split between two copies, so each copy fits half of maxWidth,
            // capped at 1 instead of 2.
            scale = maxWidth / (image1.rectTransform.sizeDelta.y * 2);
            scale2 = maxHeight / image1.rectTransform.sizeDelta.x;

            //													limit scale to max

            scale = scale > 1f ? 1f : scale;
            scale2 = scale2 > 1.5f ? 1.5f : scale2;

            scale = scale < scale2 ? scale2 : scale;

            image1.rectTransform.localScale = Vector2.one * scale;
            image2.rectTransform.localScale = Vector2.one * scale;

            // Both parents start from image1's parent position and move half a scaled width left
            // and right. For example, a 150x200 sprite with limits 300 and 250 gives scale 1.25
            // and an offset of 93.75.
            Vector2 pos = image1.transform.parent.GetComponent<RectTransform>().anchoredPosition;

            image1.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos - new Vector2(image1.rectTransform.sizeDelta.y * scale * 0.5f, 0f);
            image2.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(image1.rectTransform.sizeDelta.y * scale * 0.5f, 0f);

        }
        else
        {
            scale = maxWidth / (image1.rectTransform.sizeDelta.x * 2);
            float scale2 = maxHeight / image1.rectTransform.sizeDelta.y;

            //													limit scale to max

            scale = scale > 1f ? 1f : scale;
            scale2 = scale2 > 1.5f ? 1.5f : scale2;

            scale = scale < scale2 ? scale2 : scale;

            image1.rectTransform.localScale = Vector2.one * scale;
            image2.rectTransform.localScale = Vector2.one * scale;

            Vector2 pos = image1.transform.parent.GetComponent<RectTransform>().anchoredPosition;

            image1.transform.parent.GetComponent<RectTransform>().anchoredPosition     = pos - new Vector2(image1.rectTransform.sizeDelta.x * scale * 0.5f, 0f);
            image2.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(image1.rectTransform.sizeDelta.x * scale * 0.5f, 0f);
        }
    }

    /// <summary>
    /// Loads two separate regions, name plus 1 and name plus 2, from the last wing atlas, and sizes
    /// both by the first one's width.
    /// </summary>
    void LoadSpriteWingX(Image image1, Image image2, string name, string type = "Wings", int maxW = 300, int maxH = 250)
    {
        AtlasAsset atlas = atlasWings[atlasWings.Length - 1];


        // Both regions are generated before either is checked; if either is missing, neither image
        // is changed.
        SpriteHelper s1 = atlas.GenerateSprite(name + "1", 1f);
        SpriteHelper s2 = atlas.GenerateSprite(name + "2", 1f);

        if (s1 == null)
        {
            return;
        }

        if (s2 == null)
        {
            return;
        }

        image1.sprite = s1.sprite;
        image1.SetNativeSize();
        image2.sprite = s2.sprite;
        image2.SetNativeSize();

        float scale;
        float maxWidth = maxW;

        if (s1.rotate)
        {
            image1.rectTransform.Rotate(0.0f, 0.0f, -90.0f);

            scale = maxWidth / (image1.rectTransform.sizeDelta.y * 2);
        }
        else
        {
            scale = maxWidth / (image1.rectTransform.sizeDelta.x * 2);
        }

        if (s2.rotate)
        {
            image2.rectTransform.Rotate(0.0f, 0.0f, -90.0f);
        }

        // Only the width fit is used here, capped at 1, and image2 takes the same scale as image1.
        scale = scale > 1f ? 1f : scale;

        image1.rectTransform.localScale = Vector2.one * scale;
        image2.rectTransform.localScale = Vector2.one * scale;

        // The parents turn 20 degrees in opposite directions; Rotate adds to any rotation they
        // already have.
        image1.transform.parent.Rotate (0, 0, -20);
        image2.transform.parent.Rotate (0, 0, 20);
    }

    /// <summary>
    /// Like LoadSpriteWingX but reads atlasWings entry 2 and also moves the parents apart like
    /// LoadSpriteWingV.
    /// </summary>
    void LoadSpriteWingV2_2(Image image1, Image image2, string name, string type = "Wings", int maxW = 300)
    {
        AtlasAsset atlas = atlasWings[2];

        SpriteHelper s1 = atlas.GenerateSprite(name + "1", 1f);
        SpriteHelper s2 = atlas.GenerateSprite(name + "2", 1f);

        if (s1 == null)
        {
            return;
        }

        if (s2 == null)
        {
            return;
        }

        image1.sprite = s1.sprite;
        image1.SetNativeSize();
        image2.sprite = s2.sprite;
        image2.SetNativeSize();
        float maxWidth = maxW;

        float scale;
        if (s1.rotate)
        {
            image1.rectTransform.Rotate(0.0f, 0.0f, -90.0f);

            scale = maxWidth / (image1.rectTransform.sizeDelta.y * 2);
        }
        else
        {
            scale = maxWidth / (image1.rectTransform.sizeDelta.x * 2);
        }

        if (s2.rotate)
        {
            image2.rectTransform.Rotate(0.0f, 0.0f, -90.0f);

        }

        scale = scale > 1f ? 1f : scale;

        image1.rectTransform.localScale = Vector2.one * scale;
        image2.rectTransform.localScale = Vector2.one * scale;

        Vector2 pos = image1.transform.parent.GetComponent<RectTransform>().anchoredPosition;

        // Both offsets use image1's sizeDelta; each sprite's rotate flag only chooses which axis
        // of it is read.
        if (s1.rotate)
        {
            image1.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos - new Vector2(image1.rectTransform.sizeDelta.y * scale * 0.5f, 0f);
        }
        else
        {
            image1.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos - new Vector2(image1.rectTransform.sizeDelta.x * scale * 0.5f, 0f);
        }

        if (s2.rotate)
        {
            image2.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(image1.rectTransform.sizeDelta.y * scale * 0.5f, 0f);
        }
        else
        {
            image2.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(image1.rectTransform.sizeDelta.x * scale * 0.5f, 0f);
        }
    }

    void Start()
    {

    }

    #region type Normal

    /// <summary>
    /// Returns a new, unparented GameObject, or null when a Wings id has no known wing type; the
    /// caller must place it in the hierarchy.
    /// </summary>
    public GameObject GenerateImage(string id, string type, int maxW = 200, int maxH = 250)
    {
        if (type == "Wings")
        {
            string wingType = GetWingType(id);

            // V2 ids other than the four listed below use the same layout as V.
            if (wingType == "V" || (wingType == "V2" && id != "Android" && id != "cupid" && id != "robohand" && id != "moneytree"))
            {
                return GenerateImageWingV(id, type);
            }
            else if (wingType == "V2")
            {
                if (id == "Android" || id == "cupid" || id == "robohand" || id == "moneytree")
                {
                    return GenerateImageWingV2_2(id, type);
                }
            }
            else if (wingType == "I" || wingType == "H")
            {
                return GenerateImageNormal(id, type, 200, 250);
            }
            else if (wingType == "X")
            {
                return GenerateImageWingX(id, type);
            }
            // Reached for an empty or unknown wing type, including an id with no shop item.
            return null;
        }
        else
        {
            return GenerateImageNormal(id, type, maxW, maxH);
        }
    }

    public GameObject GenerateImageNormal(string id, string type, int maxW = 200, int maxH = 250)
    {
        // The prefab is loaded from Resources on every call and filled through the first Image
        // among its children.
        GameObject imageItem = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/item/ClothImage")) as GameObject;

        this.LoadSprite(imageItem.GetComponentInChildren<Image>(), id, type, maxW, maxH);

        return imageItem;
    }

    public GameObject GenerateImageWingV(string id, string type)
    {
        GameObject imageItem = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/item/ClothWingV_Image")) as GameObject;

        Image image1 = imageItem.transform.GetChild(0).GetComponentInChildren<Image>();
        Image image2 = imageItem.transform.GetChild(1).GetComponentInChildren<Image>();

        LoadSpriteWingV(image1, image2, id, type, 300, 250);

        return imageItem;
    }

    /// <summary>
    /// Uses the two-wing prefab but shows one image: indexwings 0 hides child 1, and any other
    /// value hides child 0 and fills child indexwings, so only 0 and 1 fit this prefab.
    /// </summary>
    public GameObject GenerateImageOneWing(string id, string type, int indexwings = 0)
    {
        GameObject imageItem = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/item/ClothWingV_Image")) as GameObject;

        imageItem.transform.GetChild(indexwings == 0 ? 1 : 0).GetComponentInChildren<Image>().enabled = false;

        this.LoadSprite(imageItem.transform.GetChild(indexwings).GetComponentInChildren<Image>(), id, type, 200, 250);

        return imageItem;
    }

    public GameObject GenerateImageWingX(string id, string type)
    {
        GameObject imageItem = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/item/ClothWingV_Image")) as GameObject;

        Image image1 = imageItem.transform.GetChild(0).GetComponentInChildren<Image>();
        Image image2 = imageItem.transform.GetChild(1).GetComponentInChildren<Image>();

        LoadSpriteWingX(image1, image2, id, type, 300, 250);

        return imageItem;
    }

    public GameObject GenerateImageWingV2_2(string id, string type)
    {
        GameObject imageItem = Instantiate(Resources.Load("prefabs/simulation/ware/cloth/shop/item/ClothWingV_Image")) as GameObject;

        Image image1 = imageItem.transform.GetChild(0).GetComponentInChildren<Image>();
        Image image2 = imageItem.transform.GetChild(1).GetComponentInChildren<Image>();

        LoadSpriteWingV2_2(image1, image2, id, type, 300);

        return imageItem;
    }



    #endregion


    /// <summary>
    /// Reads the WingType of the shop item under id in the Wings category, or returns an empty
    /// string when there is none.
    /// </summary>
    public string GetWingType(string id)
    {
        var item = GameModel.Instance.getShopItemWithId(id, "Wings");
        // ReferenceEquals checks for a true null reference without using any == operator the
        // item's type may define.
        if (!System.Object.ReferenceEquals(item, null))
        {
            return item.WingType;
        }
        return string.Empty;
    }

}
