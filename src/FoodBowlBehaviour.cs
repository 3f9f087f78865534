using UnityEngine;

/// <summary>
/// The food bowl beside the inventory, holding the player's fish (foods is PlayerData.fish).
/// Dragged onto an unlocked garden it sets down a bowl of up to FISH_PER_BOWL fish
/// (prefabs/ai/food/Fishbowl) that hungry cats come to eat from; a bowl sent back returns its fish
/// here (FishBowlBehavior.ReturnInventory). With no fish it offers more (DialogMoreFood).
/// </summary>
public class FoodBowlBehaviour : MonoBehaviour
{
	public const string FISH_BOWL_PREFAB = "prefabs/ai/food/Fishbowl";
	public const int FISH_PER_BOWL = 10;

	public TextMesh txtFoods;

	private Vector3 homePosition;
	private bool isDragging;

	public int foods
	{
		get { return PlayerData.Current.fish; }
		set { PlayerData.Current.fish = value; }
	}

	void OnEnable()
	{
		UpdateFoodNumber(foods);
	}

	public void UpdateFoodNumber(int number)
	{
		txtFoods.text = number.ToString();
	}

	void OnMouseDown()
	{
		if (foods <= 0)
		{
			SimulationInstanceBehaviour.Instance.hideUI();
			AppManager.ShowDialog(GameConsts.DEFAULT_PREFAB_DIALOG_MORE_FOOD);
			return;
		}
		homePosition = transform.position;
		isDragging = true;
	}

	void OnMouseDrag()
	{
		if (isDragging)
		{
			Vector3 position = MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(Camera.main);
			position.z = homePosition.z;
			transform.position = position;
		}
	}

	void OnMouseUp()
	{
		if (!isDragging)
		{
			return;
		}
		isDragging = false;
		Vector3 drop = transform.position;
		transform.position = homePosition;
		PlaceBowl(drop);
	}

	/// <summary>
	/// Sets a bowl of fish down at position in the garden shown, unless position is below the
	/// garden's ground (back on the panel).
	/// </summary>
	public void PlaceBowl(Vector3 position)
	{
		GardenBehaviour garden = SimulationInstanceBehaviour.Instance.currentGarden;
		if (garden == null || !garden.mInfo.isUnblock || foods <= 0 || position.y < garden.bound.GetChild(3).position.y)
		{
			return;
		}

		int fish = Mathf.Min(FISH_PER_BOWL, foods);
		GameObject bowl = AppManager.SafeInstantiate(FISH_BOWL_PREFAB);
		bowl.transform.SetParent(garden.transform);
		bowl.GetComponent<FishBowlBehavior>().Load(new FishBowlProp { NumOfFood = fish, PosX = position.x, PosY = position.y, GardenIndex = garden.mIndex });
		foods -= fish;
		UpdateFoodNumber(foods);
		PlayerData.Current.numOfTimesToFeed++;
		EventDispatcher.Instance.PostEvent(EventID.OnFeedCats, 1);
		Singleton<SoundController>.Instance.playButtonSound();
		PlayerData.Save();
	}
}
