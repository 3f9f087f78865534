using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every dialog. A dialog prefab is a Canvas root holding the dialog object (callers use
/// transform.parent as that canvas); a prefab built flat gets such a root in Awake. AppManager.
/// ShowDialog instantiates it and hands over the end action (setAction -> mEndAction). An enabled
/// dialog is AppManager.mCurrentActiveDialog, which the back key reaches: OnTouchBackKey does what
/// the close button does, and the close button of a dialog that does not override it only clicks.
/// Init runs once, at Start (a dialog may call it again itself).
/// </summary>
public class Dialog : MonoBehaviour
{
	private const float HIDE_TIME = 0.2f;

	protected Action mEndAction;

	private GameObject mRoot;
	private Vector3 mShownScale = Vector3.one;
	private bool mInited;
	private bool mHiding;
	private Coroutine mHideProcess;

	protected virtual void Awake()
	{
		if (transform.parent == null)
		{
			GameObject root = new GameObject(name + " Canvas");
			root.AddComponent<Canvas>();
			root.transform.position = transform.position;
			transform.SetParent(root.transform, true);
		}

		Transform parent = transform.parent;
		mRoot = parent.parent == null && parent.GetComponent<Canvas>() != null ? parent.gameObject : gameObject;
		mShownScale = transform.localScale;
	}

	protected virtual void Start()
	{
		if (!mInited)
		{
			mInited = true;
			Init();
		}
	}

	protected virtual void Init()
	{
		mInited = true;
	}

	protected virtual void OnEnable()
	{
		AppManager.mCurrentActiveDialog = this;
	}

	protected virtual void OnDisable()
	{
		if (AppManager.mCurrentActiveDialog == this)
		{
			AppManager.mCurrentActiveDialog = null;
		}
	}

	public void setAction(Action action)
	{
		mEndAction = action;
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public virtual void enable()
	{
		if (mHideProcess != null)
		{
			StopCoroutine(mHideProcess);
			mHideProcess = null;
		}
		mHiding = false;
		transform.localScale = mShownScale;
		if (mRoot != null && !mRoot.activeSelf)
		{
			mRoot.SetActive(true);
		}
		gameObject.SetActive(true);
	}

	public virtual void disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays the closing animation (the dialog shrinks away) and then runs action; taps while it
	/// closes are ignored.
	/// </summary>
	public virtual void hideWithAction(Action action)
	{
		if (mHiding)
		{
			return;
		}

		if (!gameObject.activeInHierarchy)
		{
			AppManager.SafeCall(action);
			return;
		}

		mHiding = true;
		mHideProcess = StartCoroutine(HideProcess(action));
	}

	private IEnumerator HideProcess(Action action)
	{
		float time = 0f;
		while (time < HIDE_TIME)
		{
			time += Time.deltaTime;
			transform.localScale = Vector3.Lerp(mShownScale, Vector3.zero, time / HIDE_TIME);
			yield return null;
		}

		mHiding = false;
		AppManager.SafeCall(action);
		transform.localScale = mShownScale;
	}

	/// <summary>
	/// Closes the dialog and keeps it for later (enable shows it again).
	/// </summary>
	public void Hide()
	{
		hideWithAction(disable);
	}

	/// <summary>
	/// Removes the dialog with its prefab's root (the dialog alone once it was moved out from under that root).
	/// </summary>
	public void destroy()
	{
		Destroy(mRoot != null && transform.IsChildOf(mRoot.transform) ? mRoot : gameObject);
	}

	/// <summary>
	/// The dialog's buttons stop taking taps (while a purchase is under way).
	/// </summary>
	protected void disableAllButton()
	{
		foreach (Button button in GetComponentsInChildren<Button>())
		{
			button.interactable = false;
		}
	}

	/// <summary>
	/// Clicks, closes and removes the dialog, then runs action and the end action.
	/// </summary>
	protected void closeWithAction(Action action)
	{
		if (mHiding)
		{
			return;
		}

		Singleton<SoundController>.Instance.playButtonSound();
		hideWithAction(() =>
		{
			destroy();
			AppManager.SafeCall(action);
			AppManager.SafeCall(mEndAction);
		});
	}

	/// <summary>
	/// Clicks, closes and removes the dialog, then runs the end action, or else brings the garden's
	/// UI back.
	/// </summary>
	protected void closeToEndActionOrGarden()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		hideWithAction(() =>
		{
			destroy();
			if (mEndAction != null)
				mEndAction();
			else
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
		});
	}

	public virtual void OnTouchCloseButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
	}

	public virtual void OnTouchBackKey()
	{
		OnTouchCloseButton();
	}
}
