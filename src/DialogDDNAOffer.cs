using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an offer deltaDNA engaged: its picture, name, price, the items it gives and, for a timed
/// offer, the time left. The offer string reads "name|price|dd/MM/yyyy|hours|ITEM:n,ITEM:n": hours
/// of 0 or less make a one-time offer; a timed offer runs for that many hours and must start that
/// many hours before the date. Items are COIN, DIAMOND, FISH, PAW, GALLOP, ANGEL (amounts), CAT
/// (a skin name) and BOX (7, 8 or 9). A plain-number price is paid in diamonds; a money price needs
/// the store, which this build does not reach.
/// </summary>
public class DialogDDNAOffer : Dialog
{
	[SerializeField]
	private RawImage offerImage;
	[SerializeField]
	private Text txtName;
	[SerializeField]
	private Text txtPrice;
	[SerializeField]
	private Text txtTime;
	[SerializeField]
	private Button btnBuy;
	[SerializeField]
	private Button btnClose;

	private DDNAOffer offer;
	private string itemName = string.Empty;
	private string price = string.Empty;
	private string dateString = string.Empty;
	private int duration;
	private List<string> itemList = new List<string>();
	private bool isInMatch3;

	protected override void Awake()
	{
		base.Awake();
		if (btnBuy)
			btnBuy.onClick.AddListener(OnTouchBuyButton);
		if (btnClose)
			btnClose.onClick.AddListener(OnTouchCloseButton);
	}

	public static void DeSerializeOffer(string offer, out string itemName, out string price, out string dateString, out int duration, out List<string> itemList)
	{
		string[] parts = (offer ?? string.Empty).Split('|');
		itemName = parts[0].Trim();
		price = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		dateString = parts.Length > 2 ? parts[2].Trim() : string.Empty;
		if (parts.Length < 4 || !int.TryParse(parts[3].Trim(), out duration))
			duration = 0;
		itemList = new List<string>();
		if (parts.Length > 4)
		{
			foreach (string item in parts[4].Split(','))
			{
				if (item.Trim().Length > 0)
					itemList.Add(item.Trim());
			}
		}
	}

	/// <summary>
	/// isNewOffer starts a timed offer's countdown now; the offer button reopens a running offer
	/// with false. isInMatch3 marks an offer shown over the puzzle board.
	/// </summary>
	public void SetDialogData(DDNAOffer offer, bool isNewOffer, bool isInMatch3)
	{
		this.offer = offer;
		this.isInMatch3 = isInMatch3;
		DeSerializeOffer(offer.OfferString, out itemName, out price, out dateString, out duration, out itemList);
		if (isNewOffer && duration > 0)
		{
			offer.EndDate = DateTime.UtcNow.AddHours(duration);
			SaveTimeOffer();
		}
		if (offerImage)
			offerImage.texture = offer.Image;
		if (txtName)
			txtName.text = itemName;
		if (txtPrice)
			txtPrice.text = price;
		UpdateTime();
		if (!IsOneTimeOffer())
			InvokeRepeating("UpdateTime", 1f, 1f);
	}

	/// <summary>
	/// The running timed offer is kept where the next start reads it (GameUtils.LoadOffer
	/// "TimeOffer"): base64 of the binary-serialized offer, without its picture.
	/// </summary>
	private void SaveTimeOffer()
	{
		if (offer != GameConsts.TimeOffer)
			return;
		PlayerPrefs.SetString("TimeOffer", Convert.ToBase64String(GameUtils.ObjectToByteArray(offer)));
		PlayerPrefs.Save();
	}

	public bool IsOneTimeOffer()
	{
		return duration <= 0;
	}

	private void UpdateTime()
	{
		if (!txtTime || offer == null)
			return;
		if (IsOneTimeOffer())
		{
			txtTime.text = string.Empty;
			return;
		}
		string hours = string.Empty, minutes = string.Empty, seconds = string.Empty;
		GameUtils.formatTimeHHMM((long)Math.Max(0, (offer.EndDate - DateTime.UtcNow).TotalSeconds), ref hours, ref minutes, ref seconds);
		txtTime.text = string.Format("{0}:{1}:{2}", hours, minutes, seconds);
	}

	/// <summary>
	/// A timed offer is checked with deltaDNA again before it is sold: the answer comes back as
	/// BuyOffer or ShowOfferNotAvailable.
	/// </summary>
	public void OnTouchBuyButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		if (offer == null)
			return;
		if (IsOneTimeOffer())
			BuyOffer();
		else
			Singleton<AnalyticManager>.Instance.EngageOffer(offer.DecisionPoint, this);
	}

	public void BuyOffer()
	{
		int diamonds;
		if (!int.TryParse(price, out diamonds) || diamonds < 0)
		{
			Debug.Log("[DialogDDNAOffer] the store is not available, offer \"" + itemName + "\" costs " + price);
			Close(() => AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC, ShowSimulationUI, ShowSimulationUI));
			return;
		}
		if (PlayerData.Current.diamond < diamonds)
		{
			Close(() => AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC, ShowSimulationUI, ShowSimulationUI));
			return;
		}
		PlayerData.Current.diamond -= diamonds;
		bool hasBox = GiveItems();
		offer.IsBought = true;
		if (IsOneTimeOffer())
		{
			GameConsts.UsedLocalOffer.Add(offer.OfferString);
			GameUtils.SaveUsedOffer();
		}
		SaveTimeOffer();
		PlayerData.Save();
		Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(diamonds, "DDNA_OFFER", offer.DecisionPoint);
		Close(() => AppManager.ShowAlert(Singleton<GameText>.Instance.BUY_SUCCESS_TITLE, string.Format(Singleton<GameText>.Instance.BUY_SUCCESS_DESC, itemName), () => AfterBuy(hasBox), () => AfterBuy(hasBox)));
	}

	/// <summary>
	/// Gives every item of the offer; true when it holds gift boxes, which are unboxed afterwards.
	/// </summary>
	private bool GiveItems()
	{
		bool hasBox = false;
		foreach (string item in itemList)
		{
			string[] pair = item.Split(':');
			string value = pair.Length > 1 ? pair[1].Trim() : string.Empty;
			int amount;
			int.TryParse(value, out amount);
			switch (pair[0].Trim().ToUpper())
			{
				case "COIN": PlayerData.Current.coin += amount; break;
				case "DIAMOND": PlayerData.Current.diamond += amount; break;
				case "FISH": PlayerData.Current.fish += amount; break;
				case "PAW": PlayerData.Current.powerupbreak += amount; break;
				case "GALLOP": PlayerData.Current.powerupclear += amount; break;
				case "ANGEL": PlayerData.Current.powerupdestroy += amount; break;
				case "CAT": UnboxReward.SaveCatData(value, 1); break;
				case "BOX":
					if (PlayerData.Current.rewardAcquired == null)
						PlayerData.Current.rewardAcquired = new List<int>();
					PlayerData.Current.rewardAcquired.Add(amount);
					hasBox = true;
					break;
			}
		}
		return hasBox;
	}

	private void AfterBuy(bool hasBox)
	{
		if (isInMatch3)
			return;
		MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
		if (hasBox)
			MonoSingleton<SimulationInstanceBehaviour>.Instance.CheckUnboxReward();
		else
			ShowSimulationUI();
	}

	public void ShowOfferNotAvailable()
	{
		Close(() => AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_FAILED_TITLE, Singleton<GameText>.Instance.TEXT_REWARD_FAILED_DESC, ShowSimulationUI, ShowSimulationUI));
	}

	public override void OnTouchCloseButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		Close(() =>
		{
			if (mEndAction != null)
				mEndAction();
			else
				ShowSimulationUI();
		});
	}

	public override void OnTouchBackKey()
	{
		OnTouchCloseButton();
	}

	private void Close(Action then)
	{
		CancelInvoke();
		OfferButtonBehaviour button = FindObjectOfType<OfferButtonBehaviour>();
		if (button != null)
			button.IsEngaging = false;
		hideWithAction(() =>
		{
			destroy();
			then();
		});
	}

	private void ShowSimulationUI()
	{
		if (!isInMatch3 && GameUtils.IsInSimulationScene())
			MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
	}
}
