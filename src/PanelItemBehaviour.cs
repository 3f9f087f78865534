using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The inventory panel: the player's cats (PlayerData.cats), clothes (cloths by type and id, in
/// clothsList order) and toys (effects, in effectsList order) that are not in a garden. Items come
/// in through the return... methods, which store them in PlayerData and show them in the list
/// (scrollRect), newest first; an item returned as new is marked so until the panel is closed.
/// Everything held takes room: cats count one each, clothes and toys by their number. The room is
/// PlayerData.capacity (five more per storage upgrade) unless unlimited storage was bought. The
/// Cat tab lists cats, the Suit tab clothes and toys. A cat leaves the panel for the garden on
/// screen (PlaceCat).
/// </summary>
public class PanelItemBehaviour : Panel
{
	public const string CLOTH_ITEM_PREFAB = "prefabs/simulation/ware/cloth/ClothItem";
	public const string TOY_PREFAB = "prefabs/ai/toy/";
	public const string CAT_TYPE = "Cat";
	public const string TOY_TYPE = "Toy";

	public enum Tab
	{
		Cat,
		Suit,
	}

	/// <summary>
	/// One entry of the list. Tapping a cat puts it into the garden on screen, unless the donate box
	/// is open. Dragged and let go, it goes where it was let go (Drop): over the donate box, the box
	/// takes it (DonateBehaviour.OnDrop).
	/// </summary>
	public class Item : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum Kind
		{
			Cat,
			Cloth,
			Toy,
		}

		public Kind kind;
		public string type;
		public string id;
		public int count;
		public bool isNew;
		public MeowProperties cat;
		public Text label;

		public void Refresh()
		{
			string title = kind == Kind.Cat ? (string.IsNullOrEmpty(cat.name) ? cat.skin.ToString() : cat.name)
				: kind == Kind.Cloth ? type + " " + id : id;
			label.text = title + (kind == Kind.Cat ? string.Empty : " x" + count) + (isNew ? " (new)" : string.Empty);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (kind == Kind.Cat && MonoSingleton<SimulationInstanceBehaviour>.Instance.DonateBox == null)
			{
				Instance.PlaceCat(this);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			Instance.currentDraggingObject = this;
			SimulationInstanceBehaviour simulation = MonoSingleton<SimulationInstanceBehaviour>.Instance;
			simulation.IsFirstTimesTutorialStartDragCat = simulation.IsInFirstTimesTutorial;
		}

		/// <summary>
		/// The event system drags only what takes the drag; the entry stays in the list until let go.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Instance.Drop(this, Camera.main.ScreenToWorldPoint(eventData.position));
		}
	}

	/// <summary>
	/// The scrolling list of items shown by the panel.
	/// </summary>
	public class ItemScroll
	{
		private PanelItemBehaviour panel;
		private List<Item> items = new List<Item>();
		private List<string> filter;

		public ItemScroll(PanelItemBehaviour panel)
		{
			this.panel = panel;
		}

		public void RefreshAll()
		{
			clearAllItemInList();
			PlayerData data = PlayerData.Current;
			for (int i = data.effectsList.Count - 1; i >= 0; i--)
			{
				SetItem(Item.Kind.Toy, TOY_TYPE, data.effectsList[i], false);
			}
			for (int i = data.clothsList.Count - 1; i >= 0; i--)
			{
				SetItem(Item.Kind.Cloth, data.clothsList[i][0], data.clothsList[i][1], false);
			}
			for (int i = data.cats.Count - 1; i >= 0; i--)
			{
				SetCat(data.cats[i], false);
			}
			reactiveAll();
		}

		public void clearAllItemInList()
		{
			foreach (Item item in items)
			{
				if (item != null)
				{
					Destroy(item.gameObject);
				}
			}
			items.Clear();
		}

		/// <summary>
		/// Only the first cat is listed (the first-time tutorial).
		/// </summary>
		public void setUpItemListWithFirstCatItem()
		{
			clearAllItemInList();
			if (PlayerData.Current.cats.Count > 0)
			{
				SetCat(PlayerData.Current.cats[0], false);
			}
			reactiveAll();
		}

		/// <summary>
		/// Only the first cloth is listed (the first-time tutorial).
		/// </summary>
		public void setUpItemListWithFirstClothItem()
		{
			clearAllItemInList();
			foreach (string[] cloth in PlayerData.Current.clothsList)
			{
				if (ClothCount(cloth[0], cloth[1]) > 0)
				{
					SetItem(Item.Kind.Cloth, cloth[0], cloth[1], false);
					break;
				}
			}
			reactiveAll();
		}

		/// <summary>
		/// Lists only the items of these types ("Cat", "Toy", a cloth type or an item id) until the
		/// tab changes.
		/// </summary>
		public void showListItemByType(List<string> types)
		{
			filter = types;
			reactiveAll();
		}

		public void ClearFilter()
		{
			filter = null;
		}

		public void ClearNew()
		{
			foreach (Item item in items)
			{
				if (item != null && item.isNew)
				{
					item.isNew = false;
					item.Refresh();
				}
			}
		}

		public bool HasNew(Item.Kind kind)
		{
			return items.Exists(item => item != null && item.kind == kind && item.isNew);
		}

		/// <summary>
		/// Shows again every listed item of the current tab that the player still has.
		/// </summary>
		public void reactiveAll()
		{
			items.RemoveAll(item => item == null);
			foreach (Item item in items)
			{
				bool shown = item.count > 0 && (filter != null
					? filter.Contains(item.type) || filter.Contains(item.id)
					: (item.kind == Item.Kind.Cat) == (panel.currentTab == Tab.Cat));
				item.gameObject.SetActive(shown);
			}
		}

		/// <summary>
		/// Brings the listed items' numbers up to date with PlayerData and drops those the player
		/// no longer has.
		/// </summary>
		public void updateNumOfItem()
		{
			items.RemoveAll(item => item == null);
			foreach (Item item in items.ToArray())
			{
				int count = CountOf(item.kind, item.type, item.id, item.cat);
				if (count <= 0)
				{
					items.Remove(item);
					Destroy(item.gameObject);
				}
				else if (count != item.count)
				{
					ShowCount(item, count);
				}
			}
			reactiveAll();
			panel.updateCurrentNumOfItemText();
		}

		/// <summary>
		/// The index-th item shown in the list, or null.
		/// </summary>
		public Item getItem(int index)
		{
			foreach (Item item in items)
			{
				if (item != null && item.gameObject.activeSelf && index-- == 0)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// The list's entry for an item the player has (a cloth's is its ClothItemBehaviour); it is
		/// listed if it was not. Null when the player has none.
		/// </summary>
		public MonoBehaviour GetItem(string type, string id)
		{
			Item.Kind kind = type == CAT_TYPE ? Item.Kind.Cat : type == TOY_TYPE ? Item.Kind.Toy : Item.Kind.Cloth;
			Item item = Find(kind, type, id);
			if (item == null)
			{
				if (kind == Item.Kind.Cat || CountOf(kind, type, id, null) <= 0)
				{
					return null;
				}
				item = SetItem(kind, type, id, false);
				reactiveAll();
			}

			ClothItemBehaviour cloth = item.GetComponent<ClothItemBehaviour>();
			return cloth != null ? (MonoBehaviour)cloth : item;
		}

		public Item SetCat(MeowProperties cat, bool isNew)
		{
			Item item = Find(Item.Kind.Cat, CAT_TYPE, cat.id.ToString());
			if (item == null)
			{
				item = NewItem(Item.Kind.Cat, CAT_TYPE, cat.id.ToString());
				item.cat = cat;
			}
			item.isNew |= isNew;
			ShowCount(item, 1);
			return item;
		}

		/// <summary>
		/// Lists a cloth or toy with the number the player has, or brings its entry up to date.
		/// </summary>
		public Item SetItem(Item.Kind kind, string type, string id, bool isNew)
		{
			Item item = Find(kind, type, id);
			if (item == null)
			{
				item = NewItem(kind, type, id);
			}
			item.isNew |= isNew;
			ShowCount(item, CountOf(kind, type, id, null));
			return item;
		}

		private Item Find(Item.Kind kind, string type, string id)
		{
			return items.Find(item => item != null && item.kind == kind && item.type == type && item.id == id);
		}

		private Item NewItem(Item.Kind kind, string type, string id)
		{
			GameObject view = null;
			if (kind == Item.Kind.Cloth)
			{
				GameObject prefab = Resources.Load<GameObject>(CLOTH_ITEM_PREFAB);
				view = prefab != null ? Instantiate(prefab) : null;
			}
			if (view == null)
			{
				view = new GameObject();
			}
			view.name = type + "." + id;
			view.transform.SetParent(panel.content != null ? panel.content : panel.transform, false);
			view.transform.SetAsFirstSibling();

			Item item = view.AddComponent<Item>();
			item.kind = kind;
			item.type = type;
			item.id = id;
			GameObject label = new GameObject("label");
			label.transform.SetParent(view.transform, false);
			item.label = label.AddComponent<Text>();
			items.Insert(0, item);
			return item;
		}

		private void ShowCount(Item item, int count)
		{
			item.count = count;
			if (item.kind == Item.Kind.Cloth)
			{
				ShopItemProperty property = ClothProperty(item.type, item.id);
				ClothItemBehaviour cloth = item.GetComponent<ClothItemBehaviour>();
				if (cloth == null && property != null)
				{
					cloth = item.gameObject.AddComponent<ClothItemBehaviour>();
					cloth.iconHolder = item.transform;
				}
				if (cloth != null && property != null)
				{
					cloth.Init(count, property);
					cloth.mID = item.id;
				}
			}
			item.Refresh();
		}

		private static ShopItemProperty ClothProperty(string type, string id)
		{
			Dictionary<string, ShopItemProperty> ofType;
			ShopItemProperty property;
			if (GameModel.Instance.shopItemConfig != null
				&& GameModel.Instance.shopItemConfig.TryGetValue(type, out ofType)
				&& ofType.TryGetValue(id.Split('#')[0], out property))
			{
				return property;
			}
			return null;
		}

		private static int CountOf(Item.Kind kind, string type, string id, MeowProperties cat)
		{
			int count;
			switch (kind)
			{
				case Item.Kind.Cat:
					return PlayerData.Current.cats.Contains(cat) ? 1 : 0;
				case Item.Kind.Toy:
					return PlayerData.Current.effects.TryGetValue(id, out count) ? count : 0;
				default:
					return ClothCount(type, id);
			}
		}

		private static int ClothCount(string type, string id)
		{
			Dictionary<string, int> ofType;
			int count;
			return PlayerData.Current.cloths.TryGetValue(type, out ofType) && ofType.TryGetValue(id, out count) ? count : 0;
		}
	}

	private static PanelItemBehaviour instance;

	public Transform content;
	public Transform Holder;
	public Text txtNumOfItem;
	public GameObject noticeCat;
	public GameObject noticeSuit;

	[System.NonSerialized]
	public MonoBehaviour currentDraggingObject;
	[HideInInspector]
	public Tab currentTab = Tab.Suit;

	private ItemScroll mScrollRect;

	public static PanelItemBehaviour Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<PanelItemBehaviour>();
			}
			if (instance == null)
			{
				instance = new GameObject("PanelItemBehaviour").AddComponent<PanelItemBehaviour>();
			}
			return instance;
		}
	}

	public ItemScroll scrollRect
	{
		get
		{
			if (mScrollRect == null)
			{
				mScrollRect = new ItemScroll(this);
			}
			return mScrollRect;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (Holder == null)
		{
			Holder = transform;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Lists everything the player has; the panel starts closed on the Suit tab.
	/// </summary>
	public void Init()
	{
		currentTab = Tab.Suit;
		scrollRect.ClearFilter();
		scrollRect.RefreshAll();
		updateMaxNum();
		updateNotice();
		base.disappear();
	}

	public override void appear()
	{
		base.appear();
		scrollRect.reactiveAll();
		updateCurrentNumOfItemText();
	}

	/// <summary>
	/// Closes the panel; what it showed is no longer new.
	/// </summary>
	public override void disappear()
	{
		bool wasOpen = state == State.APPEAR;
		base.disappear();
		if (!wasOpen)
		{
			return;
		}

		PlayerData.Current.listClothNotice.Clear();
		PlayerData.Current.listEffectNotice.Clear();
		scrollRect.ClearNew();
		updateNotice();
	}

	public void ResetTab()
	{
		OpenTabCloth();
	}

	public void OpenTabCat()
	{
		currentTab = Tab.Cat;
		scrollRect.ClearFilter();
		scrollRect.reactiveAll();
	}

	public void OpenTabCloth()
	{
		currentTab = Tab.Suit;
		scrollRect.ClearFilter();
		scrollRect.reactiveAll();
	}

	public void OnClickTabCat()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		OpenTabCat();
	}

	public void OnClickTabSuit()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		OpenTabCloth();
	}

	public int returnTotal()
	{
		PlayerData data = PlayerData.Current;
		int total = data.cats.Count;
		foreach (Dictionary<string, int> ofType in data.cloths.Values)
		{
			foreach (int count in ofType.Values)
			{
				total += count;
			}
		}
		foreach (int count in data.effects.Values)
		{
			total += count;
		}
		return total;
	}

	/// <summary>
	/// Whether holding total items would go beyond the room the player has.
	/// </summary>
	public bool IsMaxInventory(int total)
	{
		return !PlayerData.Current.HavePurchasedUnlimitStorage && total > PlayerData.Current.capacity;
	}

	/// <summary>
	/// Whether there is no room for one more item.
	/// </summary>
	public bool IsInventoryFull()
	{
		return IsMaxInventory(returnTotal() + 1);
	}

	public void returnCatToPanel(MeowProperties meow, bool makeNewItem)
	{
		if (!PlayerData.Current.cats.Contains(meow))
		{
			PlayerData.Current.cats.Insert(0, meow);
		}
		scrollRect.SetCat(meow, makeNewItem);
		scrollRect.reactiveAll();
		updateCurrentNumOfItemText();
	}

	public void returnClothToPanel(string type, string id, bool makeNewItem)
	{
		PlayerData data = PlayerData.Current;
		Dictionary<string, int> ofType;
		if (!data.cloths.TryGetValue(type, out ofType))
		{
			ofType = new Dictionary<string, int>();
			data.cloths[type] = ofType;
		}
		int count;
		ofType.TryGetValue(id, out count);
		ofType[id] = count + 1;
		data.clothsList.RemoveAll(c => c[0] == type && c[1] == id);
		data.clothsList.Insert(0, new string[] { type, id });

		scrollRect.SetItem(Item.Kind.Cloth, type, id, makeNewItem);
		scrollRect.reactiveAll();
		updateCurrentNumOfItemText();
	}

	public void returnEffectToPanel(string id, int num)
	{
		PlayerData data = PlayerData.Current;
		int count;
		data.effects.TryGetValue(id, out count);
		data.effects[id] = count + num;
		data.effectsList.Remove(id);
		data.effectsList.Insert(0, id);

		scrollRect.SetItem(Item.Kind.Toy, TOY_TYPE, id, true);
		scrollRect.reactiveAll();
		updateCurrentNumOfItemText();
	}

	/// <summary>
	/// A bought toy (or a cake) goes into the inventory.
	/// </summary>
	public void UpdateBoughtItem(string id, int num)
	{
		returnEffectToPanel(id, num);
	}

	/// <summary>
	/// Lists the toys the player has with their numbers.
	/// </summary>
	public void UpdareFeatureItems()
	{
		foreach (string id in PlayerData.Current.effectsList)
		{
			scrollRect.SetItem(Item.Kind.Toy, TOY_TYPE, id, false);
		}
		scrollRect.updateNumOfItem();
	}

	/// <summary>
	/// The tabs' badges show while there are new items the player has not seen.
	/// </summary>
	public void updateNotice()
	{
		bool newSuit = PlayerData.Current.listEffectNotice.Count > 0;
		foreach (Dictionary<string, int> ofType in PlayerData.Current.listClothNotice.Values)
		{
			newSuit |= ofType.Count > 0;
		}
		if (noticeSuit != null)
		{
			noticeSuit.SetActive(newSuit);
		}
		if (noticeCat != null)
		{
			noticeCat.SetActive(scrollRect.HasNew(Item.Kind.Cat));
		}
	}

	public void updateMaxNum()
	{
		updateCurrentNumOfItemText();
	}

	/// <summary>
	/// "held/room", or just the number held with unlimited storage.
	/// </summary>
	public void updateCurrentNumOfItemText()
	{
		if (txtNumOfItem == null)
		{
			return;
		}
		txtNumOfItem.text = PlayerData.Current.HavePurchasedUnlimitStorage
			? returnTotal().ToString()
			: returnTotal() + "/" + PlayerData.Current.capacity;
	}

	/// <summary>
	/// Puts a listed cat into the garden on screen; a garden already full offers more room
	/// (DialogExtendPopulation) instead.
	/// </summary>
	public void PlaceCat(Item item)
	{
		SimulationInstanceBehaviour simulation = MonoSingleton<SimulationInstanceBehaviour>.Instance;
		GardenBehaviour garden = simulation.currentGarden;
		if (garden == null || item.cat == null || !PlayerData.Current.cats.Contains(item.cat))
		{
			return;
		}

		if (garden.meowList.Count >= garden.Capacity)
		{
			simulation.closePanelItem();
			simulation.hideUI();
			AppManager.ShowDialog(AppManager.PREFAB_PATH_SIMULATION + "DialogExtendPopulation");
			return;
		}

		PlayerData.Current.cats.Remove(item.cat);
		garden.AddMeow(item.cat, garden.RandomPoint());
		scrollRect.updateNumOfItem();
		PlayerData.Save();
		if (simulation.IsInFirstTimesTutorial)
		{
			simulation.FinishFirstTimeTutorialPart();
		}
	}

	/// <summary>
	/// A dragged entry let go at a point of the world: a cat goes into the garden on screen, a cloth
	/// onto the cat under the point, a toy into the garden there. Let go over the inventory bar (or a
	/// cloth beside every cat), it stays in the list and the tutorial shows its hint again. Nothing
	/// happens when the donate box has taken it already.
	/// </summary>
	public void Drop(Item item, Vector2 point)
	{
		if (currentDraggingObject != item)
		{
			return;
		}
		MeowBehaviour cat = null;
		bool onInventory = false;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(point, Vector2.zero))
		{
			onInventory |= hit.transform.CompareTag("inventoryUI") || hit.transform.CompareTag("panelitem");
			if (cat == null && hit.transform.CompareTag("cat"))
			{
				cat = hit.transform.GetComponent<MeowBehaviour>();
			}
		}
		currentDraggingObject = null;
		if (item.kind == Item.Kind.Cloth && cat != null)
		{
			DressCat(item, cat);
		}
		else if (item.kind == Item.Kind.Cat && !onInventory)
		{
			PlaceCat(item);
		}
		else if (item.kind == Item.Kind.Toy && !onInventory)
		{
			PlaceToy(item, point);
		}
		else
		{
			goback();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.IsResetFirstTimesTutorialDragCat = true;
		}
	}

	/// <summary>
	/// Puts a listed cloth on a cat of the garden; what the cat wore in that slot goes back into the
	/// list.
	/// </summary>
	public void DressCat(Item item, MeowBehaviour meow)
	{
		MeowProperties cat = meow.meowProperties;
		string worn = item.type == "Head" ? cat.clothHead : item.type == "Face" ? cat.clothFace : item.type == "Neck" ? cat.clothNeck : cat.clothWings;
		TakeOne(item);
		if (!string.IsNullOrEmpty(worn))
		{
			returnClothToPanel(item.type, worn, true);
		}
		switch (item.type)
		{
			case "Head":
				cat.clothHead = item.id;
				break;
			case "Face":
				cat.clothFace = item.id;
				break;
			case "Neck":
				cat.clothNeck = item.id;
				break;
			default:
				cat.clothWings = item.id;
				meow.DisableWing();
				break;
		}
		meow.SetCloth(item.type, item.id);
		meow.SaveCatData();
		PlayerData.Save();
		scrollRect.updateNumOfItem();
		SimulationInstanceBehaviour simulation = MonoSingleton<SimulationInstanceBehaviour>.Instance;
		if (simulation.IsInFirstTimesTutorial)
		{
			simulation.FinishFirstTimeTutorialPart();
		}
	}

	/// <summary>
	/// Puts a listed toy (its prefab TOY_PREFAB + id) into the garden on screen at point, and tells
	/// the missions which toy was used.
	/// </summary>
	public void PlaceToy(Item item, Vector2 point)
	{
		GardenBehaviour garden = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden;
		GameObject prefab = Resources.Load<GameObject>(TOY_PREFAB + item.id);
		if (garden == null || prefab == null)
		{
			goback();
			return;
		}
		GameObject toy = Instantiate(prefab);
		toy.name = item.id;
		toy.transform.SetParent(garden.transform);
		toy.transform.position = point;
		TakeOne(item);
		PlayerData.Save();
		scrollRect.updateNumOfItem();
		foreach (MissionValue.ToyType type in System.Enum.GetValues(typeof(MissionValue.ToyType)))
		{
			if (MissionData.ParseToyTypeToToyID(type) == item.id)
			{
				EventDispatcher.Instance.PostEvent(EventID.OnToy, type);
			}
		}
	}

	/// <summary>
	/// One of the entry's items leaves the player's inventory (given away, worn or played with).
	/// </summary>
	public void TakeOne(Item item)
	{
		PlayerData data = PlayerData.Current;
		switch (item.kind)
		{
			case Item.Kind.Cat:
				data.cats.Remove(item.cat);
				break;
			case Item.Kind.Cloth:
				Dictionary<string, int> ofType = data.cloths[item.type];
				if (--ofType[item.id] <= 0)
				{
					ofType.Remove(item.id);
					data.clothsList.RemoveAll(c => c[0] == item.type && c[1] == item.id);
				}
				break;
			default:
				if (--data.effects[item.id] <= 0)
				{
					data.effects.Remove(item.id);
					data.effectsList.Remove(item.id);
				}
				break;
		}
	}

	/// <summary>
	/// A drag that did not end anywhere: the dragged item goes back into the list.
	/// </summary>
	public void goback()
	{
		if (currentDraggingObject != null && currentDraggingObject.GetComponent<Item>() == null)
		{
			Destroy(currentDraggingObject.gameObject);
		}
		currentDraggingObject = null;
		scrollRect.updateNumOfItem();
	}
}
