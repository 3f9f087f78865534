using UnityEngine.UI;

/// <summary>
/// The board over a locked garden: from the player level in unlockLevel the garden can be
/// unlocked for the coins in unlockCoin (both by PlayerData.gardens index). The garden's preview
/// cat stays in it, and the garden's cats and screen become the player's.
/// </summary>
public class DialogUnblockGardenBehaviour : Dialog
{
	public int[] unlockLevel = { 1, 3, 5, 7, 9, 1, 4, 8 };
	public int[] unlockCoin = { 0, 1000, 3000, 6000, 10000, 0, 2000, 5000 };

	public Text txtLevel;
	public Text txtPrice;
	public Button btnUnlock;

	protected override void Init()
	{
		base.Init();
		btnUnlock.onClick.AddListener(OnTouchUnlockButton);
	}

	public override void enable()
	{
		base.enable();
		GardenBehaviour garden = SimulationInstanceBehaviour.Instance.currentGarden;
		if (garden == null)
		{
			return;
		}
		txtLevel.text = unlockLevel[garden.mIndex].ToString();
		txtPrice.text = unlockCoin[garden.mIndex].ToString();
		btnUnlock.interactable = PlayerData.Current.Level >= unlockLevel[garden.mIndex];
	}

	public void OnTouchUnlockButton()
	{
		SimulationInstanceBehaviour simulation = SimulationInstanceBehaviour.Instance;
		GardenBehaviour garden = simulation.currentGarden;
		if (garden == null || garden.mInfo.isUnblock || PlayerData.Current.Level < unlockLevel[garden.mIndex])
		{
			return;
		}
		if (PlayerData.Current.coin < unlockCoin[garden.mIndex])
		{
			simulation.WarningNotEnoughCoin();
			return;
		}

		Singleton<SoundController>.Instance.playButtonSound();
		PlayerData.Current.coin -= unlockCoin[garden.mIndex];
		garden.mInfo.isUnblock = true;
		simulation.gardenList.Add(garden);
		simulation.gardenList.Sort((a, b) => a.mIndex.CompareTo(b.mIndex));
		EventDispatcher.Instance.PostEvent(EventID.OnUnlockGadern, garden.mInfo.mID);
		PlayerData.Current.totalcats = simulation.AllCatsInData().Count;
		PlayerData.Save();
		simulation.UpdateCoinAndDiamond();
		simulation.ReloadCatbook();
		disable();
		simulation.warehouseUI.SetActive(true);
	}
}
