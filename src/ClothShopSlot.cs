/*
 * Drives one shop slot for a clothing item. Init binds a ClothShopItem, shows its cost or unlock
 * level, marks the item new until it is clicked, and hooks OnClick to the button. The item counts
 * as owned if it says so or if the matching GetOldCloth entry holds its ID, and then an owned
 * label replaces the price. Price text turns red when the player's gold or diamonds are below the
 * cost. Clicks call the ClothShopPanelLoader given to Init, so that panel must be set before the
 * slot is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClothShopSlot : MonoBehaviour
{
	public Image image;
	public Text cost;
	public Text level;
	public GameObject icon;
	public GameObject notice;
	public Image selectedImg;
	public Text owned;
	public const string CURRENCY_GOLD = "gold";
	public const string CURRENCY_DIAMOND = "diamond";

	[HideInInspector]
	public ClothShopItem mChild;

	private Button button;

	private ClothShopPanelLoader shopPanel;

	void Awake()
	{
		// Found in Awake, so Init has to run after Awake to register the click.
		button = GetComponent<Button>();
	}

	public bool IsOwned()
	{
		// Types map to GetOldCloth entries as Face 0, Head 1, Wings 2 and Neck 3; any other type,
		// or a null list, counts as not worn.
		bool isWearing = false;
		if (Singleton<DressingRoomBehaviour>.Instance.GetOldCloth() != null)
		{
			switch (mChild.mType)
			{
				case "Face":
					isWearing = Singleton<DressingRoomBehaviour>.Instance.GetOldCloth()[0].value == mChild.mID;
					break;
				case "Head":
					isWearing = Singleton<DressingRoomBehaviour>.Instance.GetOldCloth()[1].value == mChild.mID;
					break;
				case "Neck":
					isWearing = Singleton<DressingRoomBehaviour>.Instance.GetOldCloth()[3].value == mChild.mID;
					break;
				case "Wings":
					isWearing = Singleton<DressingRoomBehaviour>.Instance.GetOldCloth()[2].value == mChild.mID;
					break;
			}
		}

		return mChild.IsOwned ? true : isWearing;
	}

	public void UpdateOwned(bool isWearing = false)
	{
		// isWearing lets a caller force the owned look. Owned hides the price image and the level
		// label; otherwise the cost is shown and UpdatePrice picks price or level.
		if (IsOwned() || isWearing)
		{
			cost.text = string.Empty;
			owned.text = Singleton<GameText>.Instance.TEXT_DRESSING_ROOM_OWNED;
			owned.gameObject.SetActive(true);
			image.enabled = false;
			level.gameObject.SetActive(false);
		}
		else
		{
			cost.text = mChild.mCost.ToString();
			owned.gameObject.SetActive(false);
			image.enabled = true;
			UpdatePrice();
		}
	}

	void UpdatePrice()
	{
		// Below the unlock level only the level label shows. Any currency other than gold is
		// checked against diamonds; for example, cost 500 with 300 coins gives red text.
		if (PlayerData.Current.Level >= mChild.mUnlockLevel)
		{
			image.gameObject.SetActive(true);
			cost.gameObject.SetActive(true);
			level.gameObject.SetActive(false);
			if (mChild.mCurrency == CURRENCY_GOLD)
			{
				if (PlayerData.Current.coin < mChild.mCost)
				{
					cost.color = Color.red;
				}
				else
				{
					cost.color = Color.white;
				}
			}
			else
			{
				if (PlayerData.Current.diamond < mChild.mCost)
				{
					cost.color = Color.red;
				}
				else
				{
					cost.color = Color.white;
				}
			}	
		}
		else
		{
			image.gameObject.SetActive(false);
			cost.gameObject.SetActive(false);
			level.gameObject.SetActive(true);
		}
	}

	public void Init(ClothShopItem item, GameObject clothImage = null, ClothShopPanelLoader shopPanel = null)
	{
		// UpdateOwned runs after UpdatePrice, so an owned item ends up showing the owned label.
		// Each call adds one more click listener.
		mChild = item;
		this.shopPanel = shopPanel;
		
		cost.text = item.mCost.ToString();
		level.text = "Lv." + item.mUnlockLevel;
		UpdatePrice();
		UpdateOwned();
		if (clothImage != null)
		{
			clothImage.transform.SetParent(icon.transform);
			clothImage.transform.localPosition = Vector3.zero;
			clothImage.transform.localScale = Vector3.one;
		}
		notice.SetActive(false);
		// The notice marks an unlocked item whose type+ID key is not yet in listShopItemChecked.
		if (item.mUnlockLevel <= PlayerData.Current.Level && !PlayerData.Current.listShopItemChecked.Contains(item.mType + item.mID))
		{
			notice.SetActive(true);
		}

		button.onClick.AddListener(OnClick);
	}

	public void UpdateTextColor()
	{
		// Applies the same colour rule as UpdatePrice without changing what is visible.
		if (mChild.mCurrency == CURRENCY_GOLD)
		{
			if (PlayerData.Current.coin < mChild.mCost)
			{
				cost.color = Color.red;
			}
			else
			{
				cost.color = Color.white;
			}
		}
		else
		{
			if (PlayerData.Current.diamond < mChild.mCost)
			{
				cost.color = Color.red;
			}
			else
			{
				cost.color = Color.white;
			}
		}
	}

	public bool Selected
	{
		get
		{
			// Backed by the highlight image's enabled flag; the setter writes only when the value
			// changes.
			return selectedImg.enabled;
		}
		set
		{
			if (selectedImg.enabled != value)
			{
				selectedImg.enabled = value;
			}
		}
	}

	public void OnClick()
	{
		System.Text.StringBuilder keyString = new System.Text.StringBuilder("Shop").Append(mChild.mType).Append(".").Append(mChild.mID);
		// The key has the form Shop<type>.<ID>. IndexOf returns -1 when the key is absent, so
		// adding 1 gives 0 and no event is sent.
		int analyticIndex = GameModel.Instance.analyticClothesID.IndexOf(keyString.ToString()) + 1;
		if (analyticIndex != 0)
		{
			Singleton<AnalyticManager>.Instance.SendTryClothes(keyString.ToString());
		}
		shopPanel.ShowItem(this);
		shopPanel.SelectItem(this);
		// Only the first click records the type+ID key and hides the notice.
		if (!PlayerData.Current.listShopItemChecked.Contains(mChild.mType + mChild.mID))
		{
			notice.SetActive(false);
			PlayerData.Current.listShopItemChecked.Add(mChild.mType + mChild.mID);
		}
	}

	public void ShowItem()
	{
		// Works like OnClick but calls the panel's ShowItems and sends no analytics.
		shopPanel.ShowItems(this);
		shopPanel.SelectItem(this);
		if (!PlayerData.Current.listShopItemChecked.Contains(mChild.mType + mChild.mID))
		{
			notice.SetActive(false);
			PlayerData.Current.listShopItemChecked.Add(mChild.mType + mChild.mID);
		}
	}
}
