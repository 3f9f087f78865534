using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update announcement (AppManager.ShowForceUpdate): the update button runs ok; close runs close.
/// A forced update (a type containing "FORCE") cannot be closed, not even with the back key.
/// </summary>
public class DialogForceUpdate : Dialog
{
	public Text txtTitle;
	public Text txtDesc;
	public Text txtUpdate;
	public Button btnUpdate;
	public Button btnClose;

	private Action okAction;
	private Action closeAction;
	private bool isForced;

	protected override void Awake()
	{
		base.Awake();
		if (btnUpdate != null)
			btnUpdate.onClick.AddListener(OnTouchUpdateButton);
		if (btnClose != null)
			btnClose.onClick.AddListener(OnTouchCloseButton);
	}

	public void Show(string title, string desc, string type, Action ok, Action close)
	{
		okAction = ok;
		closeAction = close;
		isForced = type != null && type.ToUpperInvariant().Contains("FORCE");
		AppManager.SafeSetText(txtTitle, title);
		AppManager.SafeSetText(txtDesc, desc);
		AppManager.SafeSetText(txtUpdate, Singleton<GameText>.Instance.TEXT_DIALOG_OK);
		if (btnClose != null)
			btnClose.gameObject.SetActive(!isForced);
	}

	/// <summary>
	/// Runs ok; a forced update stays on screen afterwards.
	/// </summary>
	public void OnTouchUpdateButton()
	{
		if (isForced)
		{
			Singleton<SoundController>.Instance.playButtonSound();
			AppManager.SafeCall(okAction);
			return;
		}
		closeWithAction(okAction);
	}

	public override void OnTouchCloseButton()
	{
		if (!isForced)
			closeWithAction(closeAction);
	}
}
