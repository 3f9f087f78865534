using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the match-3 scene State_Game: it builds the board for the map GameModel.setUpMode
/// chose (the tutorial map when none was), shows the HUD (turns, goals left, score, coins and
/// diamonds), opens the puzzle's shop and leads back to the garden. The state is RUN while the
/// board may play and EFFECT while a combo effect runs.
/// </summary>
public class GameInstanceBehaviour : MonoSingleton<GameInstanceBehaviour>
{
	public enum State
	{
		RUN,
		EFFECT
	}

	public GameObject resourceHUD;
	public BlackEffect black;
	public Transform diamondTransform;
	public Transform fishTransform;
	public Transform gift1Transform;
	public Transform gift2Transform;
	public Transform gift3Transform;
	public Camera GamePlayCamera;
	public Camera ShopCamera;
	/// <summary>
	/// Trail materials by candy colour, and by gift size (1x1, 2x2, 3x3).
	/// </summary>
	public Material[] materialList;
	public Material[] giftMaterialList;
	public ShopManager ShopController;
	public Text txtTurn;
	public Text txtReward;
	public Text txtScore;
	public Text txtCoin;
	public Text txtDiamond;

	private State state = State.RUN;
	private bool isLeaving;

	protected override void Awake()
	{
		base.Awake();
		BoardObject.isPauseGame = false;
		if (materialList == null || materialList.Length == 0)
		{
			materialList = LoadMaterials("candy", BoardBehaviours.CandySkins.Length);
		}
		if (giftMaterialList == null || giftMaterialList.Length == 0)
		{
			giftMaterialList = LoadMaterials("gift", 3);
		}
		if (GamePlayCamera == null)
		{
			GamePlayCamera = Camera.main;
		}
		if (ShopCamera == null || ShopCamera == GamePlayCamera)
		{
			ShopCamera = new GameObject("ShopCamera").AddComponent<Camera>();
			ShopCamera.enabled = false;
		}
	}

	private static Material[] LoadMaterials(string prefix, int count)
	{
		Material[] materials = new Material[count];
		for (int i = 0; i < count; i++)
		{
			materials[i] = Resources.Load<Material>("puzzle/materials/" + prefix + i);
		}
		return materials;
	}

	void Start()
	{
		if (GameModel.Instance.currentPack == null)
		{
			GameModel.Instance.setUpMode(GameMode.MODE_PLAY_GIFT, Json.Deserialize(GameModel.Instance.getTutorialPack()) as Dictionary<string, object>);
		}
		resourceHUD.SetActive(false);
		black.turnOff();
		UpdateCoinAndDiamond(false);
		BoardBehaviours.Create(GameModel.Instance.currentMode).InitBoard();
	}

	public bool IsRunState()
	{
		return state == State.RUN;
	}

	public void switchToRunState()
	{
		state = State.RUN;
	}

	public void switchToEffectState()
	{
		state = State.EFFECT;
	}

	public void UpdateCoinAndDiamond(bool withAnim)
	{
		txtCoin.text = PlayerData.Current.coin.ToString();
		txtDiamond.text = PlayerData.Current.diamond.ToString();
		ShopController.UpdateCoinsAndDiamonds(withAnim);
	}

	public void updateDiamond(bool withAnim)
	{
		UpdateCoinAndDiamond(withAnim);
	}

	/// <summary>
	/// Opens the shop (at the section asked) over the paused, veiled board with the coin and
	/// diamond HUD; closing it undoes that and runs OnCompletedCloseShop.
	/// </summary>
	public void OpenShop(OpenShopTo shopMovingTo = OpenShopTo.None, Action OnCompletedCloseShop = null, Action OnCompletedOpenShop = null)
	{
		BoardBehaviours.Instance.disableBoardTouch();
		BoardObject.isPauseGame = true;
		black.turnOn();
		resourceHUD.SetActive(true);
		GamePlayCamera.enabled = false;
		ShopCamera.enabled = true;
		ShopController.OpenShop(shopMovingTo, OnCompletedOpenShop, () =>
		{
			BoardObject.isPauseGame = false;
			black.turnOff();
			resourceHUD.SetActive(false);
			BoardBehaviours.Instance.enableBoardTouch();
			if (OnCompletedCloseShop != null)
			{
				OnCompletedCloseShop();
			}
		});
	}

	/// <summary>
	/// The back key gives the level up: the rewards collected so far are kept.
	/// </summary>
	public void OnTouchBackKey()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		if (BoardBehaviours.Instance != null)
		{
			BoardBehaviours.Instance.EndLevel(false);
		}
		else
		{
			BackToGarden(0f);
		}
	}

	/// <summary>
	/// Loads the player's garden scene after delay seconds.
	/// </summary>
	public void BackToGarden(float delay)
	{
		if (!isLeaving)
		{
			isLeaving = true;
			// Leaving the first-time tutorial's level ends its puzzle phase: the garden goes on with phase three.
			if (GameModel.Instance.FirstTimesTutorialPhaseNumber == 2)
			{
				GameModel.Instance.FirstTimesTutorialPhaseNumber++;
			}
			StartCoroutine(BackToGardenProcess(delay));
		}
	}

	private IEnumerator BackToGardenProcess(float delay)
	{
		yield return new WaitForSeconds(delay);
		Singleton<NewLoadingScreenBehaviour>.Instance.LoadScene(PlayerData.Current.GardenTypeId == 1 ? "State_Simulation_Sky" : "State_Simulation");
	}
}
