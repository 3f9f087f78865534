using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gift for a player who came in through a shared link: a free cat, the skin named by the
/// link's "cat" metadata (a Munchkin when it names none). Claiming or closing puts the cat in the
/// inventory, since the link's reward is already recorded as given.
/// </summary>
public class DialogFreeCatBehaviour : Dialog
{
	[SerializeField]
	private Text txtCatName;
	[SerializeField]
	private Button btnClaim;

	private string skin = MeowSkin.Munchkin.ToString();
	private bool claimed;

	protected override void Awake()
	{
		base.Awake();
		if (btnClaim)
			btnClaim.onClick.AddListener(OnTouchClaimButton);
	}

	public void Setup(Dictionary<string, string> metadata)
	{
		string value;
		MeowSkin linkSkin;
		if (metadata != null && metadata.TryGetValue("cat", out value) && Enum.TryParse(value, true, out linkSkin))
			skin = linkSkin.ToString();
		if (txtCatName)
			txtCatName.text = skin;
	}

	public void OnTouchClaimButton()
	{
		// One claim only: a second tap while the dialog closes gives nothing.
		if (claimed)
			return;
		claimed = true;
		UnboxReward.SaveCatData(skin, 1);
		PlayerData.Save();
		closeToEndActionOrGarden();
	}

	public override void OnTouchCloseButton()
	{
		OnTouchClaimButton();
	}

	public override void OnTouchBackKey()
	{
		OnTouchClaimButton();
	}
}
