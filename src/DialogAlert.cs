using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box with one button (AppManager.ShowAlert): OK runs ok, the close button and the back
/// key run close.
/// </summary>
public class DialogAlert : Dialog
{
	public Text txtTitle;
	public Text txtDesc;
	public Text txtOk;
	public Button btnOk;
	public Button btnClose;

	private Action okAction;
	private Action closeAction;

	protected override void Awake()
	{
		base.Awake();
		if (btnOk != null)
			btnOk.onClick.AddListener(OnTouchOkButton);
		if (btnClose != null)
			btnClose.onClick.AddListener(OnTouchCloseButton);
	}

	public void Show(string title, string desc, Action ok, Action close, string oktxt)
	{
		okAction = ok;
		closeAction = close;
		AppManager.SafeSetText(txtTitle, title);
		AppManager.SafeSetText(txtDesc, desc);
		AppManager.SafeSetText(txtOk, oktxt);
	}

	public void OnTouchOkButton()
	{
		closeWithAction(okAction);
	}

	public override void OnTouchCloseButton()
	{
		closeWithAction(closeAction);
	}
}
