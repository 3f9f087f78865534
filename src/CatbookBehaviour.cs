using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cat book: the breeds the player owns, in a garden or the inventory, out of the
/// GameConsts.MAX_MEOW (catEntries holds one picture per breed, MeowSkin value - 1; one not owned
/// shows as a shadow).
/// </summary>
public class CatbookBehaviour : Dialog
{
	public Text txtStatus;
	public Image[] catEntries;

	protected override void Init()
	{
		base.Init();
		SetupText();
	}

	public override void enable()
	{
		base.enable();
		UpdateCatBook();
	}

	/// <summary>
	/// Gives the texts the font of the current language.
	/// </summary>
	public void SetupText()
	{
		txtStatus.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
	}

	public void UpdateCatBook()
	{
		SimulationInstanceBehaviour simulation = SimulationInstanceBehaviour.Instance;
		List<MeowSkin> owned = simulation.AllCatsInData();
		for (int i = 0; i < catEntries.Length; i++)
		{
			catEntries[i].color = owned.Contains((MeowSkin)(i + 1)) ? Color.white : Color.black;
		}
		int count = simulation.GetNumberOfCatTypeOwned();
		txtStatus.text = count + "/" + GameConsts.MAX_MEOW;
		simulation.SetCatbookStatus(count);
	}

	public override void OnTouchCloseButton()
	{
		base.OnTouchCloseButton();
		hideWithAction(() =>
		{
			disable();
			SimulationInstanceBehaviour.Instance.showUI();
		});
	}
}
