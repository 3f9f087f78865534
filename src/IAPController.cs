using System;
using System.Collections.Generic;
using Billing;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Real-money purchases (the diamond packs) through the store's billing service. A paid pack adds
/// GameModel.diamondIAPList[pack] diamonds, saves and refreshes the counters; paid or not, the
/// screen that asked gets its answer (ShowResult). source names the screen that sent the player to
/// buy, for analytics.
/// </summary>
public class IAPController : MonoSingleton<IAPController>
{
	public static string source = "DIRECT";

	private List<string> prices = new List<string>();
	private bool pricesRequested;

	/// <summary>
	/// The store's localized price of each product, indexed by SHOP_ITEM; "Buy" until the store has
	/// answered.
	/// </summary>
	public List<string> localizedPrice
	{
		get
		{
			if (!pricesRequested)
				RequestPrices();
			return prices;
		}
	}

	public static string GetProductId(SHOP_ITEM item)
	{
		return GameConsts.DEFAULT_PACKAGE_NAME + "." + item.ToString().ToLower();
	}

	void RequestPrices()
	{
		pricesRequested = true;
		SHOP_ITEM[] items = (SHOP_ITEM[])Enum.GetValues(typeof(SHOP_ITEM));
		string[] ids = new string[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			ids[i] = GetProductId(items[i]);
			prices.Add(Singleton<GameText>.Instance.TEXT_DIALOG_BUY);
		}
		BillingService.QueryPrices(ids, result =>
		{
			prices.Clear();
			prices.AddRange(result);
		}, error => Debug.Log("IAP prices not available: " + error));
	}

	public void purchaseSmallDiamondPack()
	{
		Purchase(SHOP_ITEM.SmallDiamondPack);
	}

	public void purchaseMediumDiamondPack()
	{
		Purchase(SHOP_ITEM.MediumDiamondPack);
	}

	public void purchaseBigDiamondPack()
	{
		Purchase(SHOP_ITEM.BigDiamondPack);
	}

	void Purchase(SHOP_ITEM item)
	{
		BillingService.Purchase(GetProductId(item), paid => OnPurchaseSuccess(item, paid), error => OnPurchaseFailed(item, error));
	}

	void OnPurchaseSuccess(SHOP_ITEM item, StorePurchase paid)
	{
		int diamonds = GameModel.Instance.diamondIAPList[(int)item];
		PlayerData.Current.diamond += diamonds;
		PlayerData.Save();

		Singleton<AnalyticManager>.Instance.SetTransaction(item.ToString(), diamonds, string.Empty, 0, paid.TransactionId, paid.Receipt, paid.Signature);
		Singleton<AnalyticManager>.Instance.SetInAppPurchasedEvent(item.ToString(), PlayerData.Current.Level, source, "NONE");

		string scene = SceneManager.GetActiveScene().name;
		if (scene == "State_Simulation" || scene == "State_Simulation_Sky")
			MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
		else if (scene == "State_Game")
			MonoSingleton<GameInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
		if (ShopManager.Instance != null)
			ShopManager.Instance.UpdateCoinsAndDiamonds(true);

		ShowResult(true);
	}

	void OnPurchaseFailed(SHOP_ITEM item, string error)
	{
		Debug.Log("IAP " + item + " failed: " + error);
		ShowResult(false);
	}

	/// <summary>
	/// Gives the screen that started the purchase its answer: the old diamond dialog, when open,
	/// closes; the shop's diamond section gets its buttons back (they were locked at the start).
	/// </summary>
	void ShowResult(bool paid)
	{
		if (DialogDiamondShopBehaviour.Instance != null)
		{
			if (paid)
				DialogDiamondShopBehaviour.Instance.ShowDiamondFlyEffect();
			DialogDiamondShopBehaviour.Instance.EndDiamondShop();
		}
		else if (MoreDiamonds.Instance != null)
		{
			MoreDiamonds.Instance.CompleteAction();
			if (paid)
			{
				MoreDiamonds.Instance.ShowDiamondFlyEffect();
				MoreDiamonds.Instance.ShowThankYou();
			}
		}
	}
}
