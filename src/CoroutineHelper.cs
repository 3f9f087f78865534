/*
 * Keeps Run objects in a list and drops the ones marked done once per frame; a Run here carries
 * only a done flag and a result read through accessors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Run
{
    #region public properties/accessors

    public object Result
    {
        get { return m_Result; }
    }

    public bool isDone
    {
        set { m_isDone = value; }
        get { return m_isDone; }
    }

    #endregion

    #region private members

    private bool m_isDone;
    private IEnumerator m_Target;
    private object m_Result;

    #endregion
}

public class CoroutineHelper : Singleton<CoroutineHelper>
{
    private List<Run> m_Runs = new List<Run>();

    public Run Add(Run aRun)
    {
        if (aRun != null)
            m_Runs.Add(aRun);
        return aRun;
    }

    void Update()
    {
        // Walking backwards lets RemoveAt delete entries without skipping the one that shifts into
        // the freed slot.
        for (int i = m_Runs.Count - 1; i >= 0; i--)
        {
            if (m_Runs[i].isDone)
                m_Runs.RemoveAt(i);
        }
    }

    public int ScheduledOnGUIItems
    {
        get { return m_Runs.Count; }
    }
}
