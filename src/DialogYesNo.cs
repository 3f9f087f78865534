/*
 * Show stores the yes, no and close callbacks and sets the four texts. Each button then passes its
 * stored callback to closeWithAction, so Show should run before any tap. The two sorting helpers
 * change the parent's Canvas so the box can be drawn above other UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Question box (AppManager.ShowYesNo / ShowYesNoSmall): Yes runs yes, No runs no, the close button
/// and the back key run close.
/// </summary>
public class DialogYesNo : Dialog
{
	public Text txtTitle;
	public Text txtDesc;
	public Text txtYes;
	public Text txtNo;
	public Button btnYes;
	public Button btnNo;
	public Button btnClose;

	private Action yesAction;
	private Action noAction;
	private Action closeAction;

	protected override void Awake()
	{
		base.Awake();
		// Listeners are added only for buttons assigned in the prefab; a missing button is
		// skipped.
		if (btnYes != null)
			btnYes.onClick.AddListener(OnTouchYesButton);
		if (btnNo != null)
			btnNo.onClick.AddListener(OnTouchNoButton);
		if (btnClose != null)
			btnClose.onClick.AddListener(OnTouchCloseButton);
	}

	public void Show(string title, string desc, Action yes, Action no, Action close, string yestxt, string notxt)
	{
		yesAction = yes;
		noAction = no;
		closeAction = close;
		AppManager.SafeSetText(txtTitle, title);
		AppManager.SafeSetText(txtDesc, desc);
		AppManager.SafeSetText(txtYes, yestxt);
		AppManager.SafeSetText(txtNo, notxt);
	}

	public void ChangeSortingOrder(int order)
	{
		// The Canvas is looked up on the parent, not on this object. With no parent, or no Canvas
		// there, nothing changes.
		Canvas canvas = transform.parent != null ? transform.parent.GetComponent<Canvas>() : null;
		if (canvas != null)
			canvas.sortingOrder = order;
	}

	public void ChangeSortingName(string layerName)
	{
		Canvas canvas = transform.parent != null ? transform.parent.GetComponent<Canvas>() : null;
		if (canvas != null)
			canvas.sortingLayerName = layerName;
	}

	public void OnTouchYesButton()
	{
		closeWithAction(yesAction);
	}

	public void OnTouchNoButton()
	{
		closeWithAction(noAction);
	}

	public override void OnTouchCloseButton()
	{
		closeWithAction(closeAction);
	}
}
