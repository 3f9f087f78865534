using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event bus that lives across scenes. A listener is a callback (sender, param) registered for an
/// event in one of two slots: the regular one, or the second one (isSlotB, used for special
/// missions). RemoveListener drops the given callback, or, when that exact delegate is not
/// registered (a new lambda), the callbacks of the same listener object in that slot.
/// </summary>
public class EventDispatcher : MonoSingleton<EventDispatcher>
{
	private class Listener
	{
		public Action<object, object> callback;
		public bool isSlotB;
	}

	private Dictionary<EventID, List<Listener>> listeners = new Dictionary<EventID, List<Listener>>();

	protected override void Awake()
	{
		base.Awake();
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	public void RegisterListener(EventID eventID, Action<object, object> callback, bool isSlotB = false)
	{
		if (callback == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(eventID, out list))
		{
			list = new List<Listener>();
			listeners.Add(eventID, list);
		}
		list.Add(new Listener() { callback = callback, isSlotB = isSlotB });
	}

	public void RemoveListener(EventID eventID, Action<object, object> callback, bool isSlotB = false)
	{
		List<Listener> list;
		if (callback == null || !listeners.TryGetValue(eventID, out list))
		{
			return;
		}

		if (list.RemoveAll(l => l.isSlotB == isSlotB && l.callback.Equals(callback)) > 0)
		{
			return;
		}

		list.RemoveAll(l => l.isSlotB == isSlotB && l.callback.Target == callback.Target);
	}

	/// <summary>
	/// Calls every listener of the event with this dispatcher as sender; a listener that throws is
	/// logged and the others still run.
	/// </summary>
	public void PostEvent(EventID eventID, object param = null)
	{
		List<Listener> list;
		if (!listeners.TryGetValue(eventID, out list) || list.Count == 0)
		{
			return;
		}

		foreach (Listener listener in list.ToArray())
		{
			try
			{
				listener.callback(this, param);
			}
			catch (Exception e)
			{
				Debug.LogError("EventDispatcher " + eventID + ": " + e);
			}
		}
	}
}
