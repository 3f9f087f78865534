using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using ArabicSupport;

/// <summary>
/// The options dialog: shows the language in use and leads to the language choice, the credits
/// and the data transfer. Each of those closes this dialog first; the language dialog opens it
/// again when it closes.
/// </summary>
public class DialogOptionBehaviour : Dialog
{
	[SerializeField]
	private Text txtLanguage;
	[SerializeField]
	private Button btnLanguage;
	[SerializeField]
	private Button btnCredit;
	[SerializeField]
	private Button btnTransferData;
	[SerializeField]
	private Button btnClose;

	protected override void Awake()
	{
		base.Awake();
		if (btnLanguage)
			btnLanguage.onClick.AddListener(OnTouchLanguageButton);
		if (btnCredit)
			btnCredit.onClick.AddListener(OnTouchCreditButton);
		if (btnTransferData)
			btnTransferData.onClick.AddListener(OnTouchTransferDataButton);
		if (btnClose)
			btnClose.onClick.AddListener(OnTouchCloseButton);
	}

	/// <summary>
	/// Shows the loaded language by its own name, as the language dialog lists it.
	/// </summary>
	public void Refresh()
	{
		SmartCultureInfo culture = LanguageManager.Instance.CurrentlyLoadedCulture;
		if (!txtLanguage || culture == null)
			return;
		string name = GameUtils.UppercaseFirst(culture.nativeName);
		txtLanguage.text = culture.languageCode == "ar" ? ArabicFixer.Fix(name) : name;
	}

	public void OnTouchLanguageButton()
	{
		CloseAndOpen(GameConsts.DEFAULT_PREFAB_DIALOG_LANGUAGE_SELECT);
	}

	public void OnTouchCreditButton()
	{
		CloseAndOpen(GameConsts.DEFAULT_PREFAB_DIALOG_CREDIT);
	}

	public void OnTouchTransferDataButton()
	{
		CloseAndOpen(GameConsts.DEFAULT_PREFAB_DIALOG_TRANSFER_DATA);
	}

	public override void OnTouchCloseButton()
	{
		closeToEndActionOrGarden();
	}

	public override void OnTouchBackKey()
	{
		OnTouchCloseButton();
	}

	private void CloseAndOpen(string prefabPath)
	{
		Singleton<SoundController>.Instance.playButtonSound();
		hideWithAction(() =>
		{
			destroy();
			AppManager.ShowDialog(prefabPath);
		});
	}
}
