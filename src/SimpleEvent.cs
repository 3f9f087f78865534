/*
 * Holds a multicast Action that starts as a no-op, so Run works even with no listeners added.
 */
using UnityEngine;
using System;

public class SimpleEvent  {

    public SimpleEvent()
    {
        
    }
		
	private Action m_Delegate = () => { return; };

	public void Add (Action aDelegate) {
		m_Delegate += aDelegate;
	}

	public void Remove (Action aDelegate) {
		m_Delegate -= aDelegate;
	}

	public void Run () {
		m_Delegate ();
	}
}
