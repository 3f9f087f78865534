using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The donate box over the open inventory: an item dropped in it (a cat, a cloth or a toy of the
/// list) is given away for good, to make room; the action given to enable then runs (e.g. the
/// unbox that was waiting for room), else the garden's UI comes back. cancelDonate closes the box
/// without giving anything.
/// </summary>
public class DonateBehaviour : Dialog, IDropHandler
{
	public void enable(Action action)
	{
		setAction(action);
		enable();
	}

	public void OnDrop(PointerEventData eventData)
	{
		MonoBehaviour dragged = PanelItemBehaviour.Instance.currentDraggingObject;
		PanelItemBehaviour.Item item = dragged != null ? dragged.GetComponent<PanelItemBehaviour.Item>() : null;
		if (item != null)
		{
			Donate(item);
		}
	}

	public void Donate(PanelItemBehaviour.Item item)
	{
		PanelItemBehaviour.Instance.TakeOne(item);
		PlayerData.Save();
		PanelItemBehaviour.Instance.currentDraggingObject = null;
		PanelItemBehaviour.Instance.scrollRect.RefreshAll();
		PanelItemBehaviour.Instance.updateCurrentNumOfItemText();

		Action donated = mEndAction;
		Close(null);
		SimulationInstanceBehaviour.Instance.closePanelItem();
		if (donated != null)
		{
			donated();
		}
		else
		{
			SimulationInstanceBehaviour.Instance.showUI();
		}
	}

	/// <summary>
	/// The garden's UI comes back once the box has gone, after the item panel it came with
	/// (closePanelItem).
	/// </summary>
	public void cancelDonate()
	{
		Close(() => SimulationInstanceBehaviour.Instance.showUI());
	}

	private void Close(Action closed)
	{
		mEndAction = null;
		SimulationInstanceBehaviour.Instance.DonateBox = null;
		hideWithAction(() =>
		{
			destroy();
			AppManager.SafeCall(closed);
		});
	}
}
