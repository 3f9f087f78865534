using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cloth in the inventory panel (prefab prefabs/simulation/ware/cloth/ClothItem, tag
/// "clothitem"): its icon and how many the player has. Dragged onto a cat it is worn; a proxy made
/// from a worn cloth is marked isEquiped.
/// </summary>
public class ClothItemBehaviour : MonoBehaviour
{
	public Transform iconHolder;
	public Text txtQuantity;

	[HideInInspector] public string mID;
	[HideInInspector] public string mType;
	[HideInInspector] public int quantity;
	[HideInInspector] public bool isEquiped;

	private GameObject icon;

	void Awake()
	{
		gameObject.tag = "clothitem";
	}

	/// <summary>
	/// Shows the item of a shop config row with the given count.
	/// </summary>
	public void Init(int quantity, ShopItemProperty property)
	{
		mID = property.Id;
		mType = property.Type.ToString();
		this.quantity = quantity;
		isEquiped = false;
		if (icon != null)
			Destroy(icon);
		icon = Singleton<LoadSprite>.Instance.LoadItem(mID, mType);
		if (icon != null && iconHolder != null)
		{
			icon.transform.SetParent(iconHolder);
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
		}
		UpdateQuantity();
	}

	/// <summary>
	/// Takes num of this cloth out of the inventory (PlayerData.cloths too), e.g. when a cat puts
	/// one on; the item hides when none are left.
	/// </summary>
	public void substractQuatity(int num)
	{
		quantity = Mathf.Max(0, quantity - num);
		Dictionary<string, int> owned;
		if (PlayerData.Current.cloths.TryGetValue(mType, out owned) && owned.ContainsKey(mID))
			owned[mID] = Mathf.Max(0, owned[mID] - num);
		UpdateQuantity();
		if (quantity == 0)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Lets pointer events pass through while the item is dragged, so the drop target gets them.
	/// </summary>
	public void disableBlockRayCast()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (group == null)
			group = gameObject.AddComponent<CanvasGroup>();
		group.blocksRaycasts = false;
	}

	void UpdateQuantity()
	{
		if (txtQuantity != null)
			txtQuantity.text = "x" + quantity;
	}
}
