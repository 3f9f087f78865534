using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the dressing room's four cloth slots (head, face, neck, wings). It shows the item being
/// tried on and, while that item is not owned, its price; a priced slot counts as checked for the
/// purchase.
/// </summary>
public class ButtonSlotBehaviour : MonoBehaviour
{
	public GameObject itemHolder;
	public GameObject priceTag;
	public Text txtPrice;
	public Image imgCurrency;
	public Sprite coinSprite;
	public Sprite diamondSprite;
	public GameObject lightEffect;

	[HideInInspector] public string itemId = string.Empty;
	[HideInInspector] public string itemType = string.Empty;
	[HideInInspector] public int coinCost;
	[HideInInspector] public int diamondCost;

	private GameObject itemIcon;

	void Awake()
	{
		Button button = GetComponent<Button>();
		if (button != null)
			button.onClick.AddListener(OnClickSlot);
	}

	/// <summary>
	/// Opens this slot's tab of the clothes list; the slot's place in DressingRoomBehaviour.slots is
	/// its ShopType.
	/// </summary>
	public void OnClickSlot()
	{
		int index = System.Array.IndexOf(Singleton<DressingRoomBehaviour>.Instance.slots, this);
		if (index >= 0)
			Singleton<DressingRoomBehaviour>.Instance.SelectSlotItem((ShopType)index);
	}

	/// <summary>
	/// Shows the item's icon in the slot; the price is set separately by SetPriceTag.
	/// </summary>
	public void SetItem(string id, string type)
	{
		ClearIcon();
		itemId = id;
		itemType = type;
		itemIcon = Singleton<LoadSprite>.Instance.LoadItem(id, type);
		if (itemIcon != null && itemHolder != null)
		{
			itemIcon.transform.SetParent(itemHolder.transform);
			itemIcon.transform.localPosition = Vector3.zero;
			itemIcon.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Empties the slot and drops its price.
	/// </summary>
	public void ClearItem()
	{
		ClearIcon();
		itemId = string.Empty;
		ClearPrice();
	}

	public void SetPriceTag(int price, bool useDiamond)
	{
		coinCost = useDiamond ? 0 : price;
		diamondCost = useDiamond ? price : 0;
		if (txtPrice != null)
			txtPrice.text = price.ToString();
		if (imgCurrency != null)
			imgCurrency.sprite = useDiamond ? diamondSprite : coinSprite;
		if (priceTag != null)
			priceTag.SetActive(true);
	}

	public void ClearPrice()
	{
		coinCost = 0;
		diamondCost = 0;
		if (priceTag != null)
			priceTag.SetActive(false);
	}

	/// <summary>
	/// True while the slot holds an item still to be paid for.
	/// </summary>
	public bool HasChecked()
	{
		return coinCost > 0 || diamondCost > 0;
	}

	/// <summary>
	/// Flashes the slot's light after delay seconds, once its item is bought (the paid price tag
	/// goes away with it).
	/// </summary>
	public void PlayLightAnimDelay(float delay)
	{
		StartCoroutine(PlayLight(delay));
	}

	IEnumerator PlayLight(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (priceTag != null)
			priceTag.SetActive(false);
		// Re-activating restarts the light's animation.
		if (lightEffect != null)
		{
			lightEffect.SetActive(false);
			lightEffect.SetActive(true);
		}
	}

	void ClearIcon()
	{
		if (itemIcon != null)
			Destroy(itemIcon);
		itemIcon = null;
	}
}
