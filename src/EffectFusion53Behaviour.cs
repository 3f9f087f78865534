/*
 * A fusion effect that, after its appear animation, scans the board for candies whose mID matches
 * its own id. It marks each one in normal or wait-explode state to explode and sends it an
 * EffectActive53 sphere, pausing between matches. In the disappear state it waits for both the
 * disappear animation to end and every sphere to report isFinishMove. Only then does it resume the
 * run state and start explodeProcess. That process detonates the targets one by one, then returns
 * all spheres and this effect to their pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectFusion53Behaviour : EffectFusion55Behaviour
{

    /// <summary>
    /// This list holds the spheres launched in the current cast. It is cleared before free, so a
    /// pooled instance starts empty.
    /// </summary>
    protected List<EffectActive53Behaviour> effectList = new List<EffectActive53Behaviour>();
    protected int tempIndex;
    /// <summary>
    /// Set once every sphere has arrived. It is reset in InitNew along with HaveSetAlpha.
    /// </summary>
    protected bool isEffectFinishMove;
    protected bool HaveSetAlpha;
    private int tempEffectIndex;

    public override void Awake()
    {
        Init();
        InitAction();
        BoardInstance = BoardBehaviours.Instance;
        mFusionAnim = "5_GodCat_striple";
        timedelay = 0.1f;
    }

    public override void InitNew(int id, int col, int row)
    {
        if (!isInited)
        {
            Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;
            mFusionAnim = "5_GodCat_striple";
            timedelay = 0.1f;
        }
        mID = id;
        mCol = col;
        mRow = row;
        isEffectFinishMove = false;
        HaveSetAlpha = false;
        switchState(State.APPEAR);
    }


    protected override void free()
    {
        EffectController.Instance.returnEffectFusion53ToPool(this);
    }

    protected override void apply()
    {
        GameInstanceBehaviour.Instance.black.turnOff();
        Singleton<SoundController>.Instance.playSound((int)SoundID.WOMBO_COMBO);
        StartCoroutine(castProcess());
    }

    private IEnumerator castProcess()
    {
        tempCol = 0;
        // The scan is column-major: with 2 columns and 3 rows it visits (0,0),(0,1),(0,2),(1,0)
        // and so on.
        while (tempCol < BoardInstance.boardColumn)
        {
            tempRow = 0;
            while (tempRow < BoardInstance.boardRow)
            {
                tempCandy = BoardInstance.getCandyScriptWithColRow(tempCol, tempRow);
                if (tempCandy != null && tempCandy.mID == mID)
                {
                    if (tempCandy.IsInNormalState() || tempCandy.IsInWaitExplodeState())
                    {
                        // Blocked candies still get a sphere but are not put into the wait-explode
                        // state.
                        if (!tempCandy.isBlock)
                        {
                            tempCandy.waitExplode();
                        }
                        createEffectSphere(tempCandy, mCol, mRow, tempCol, tempRow);
                        // The pause comes once per matched candy, so eight matches take about 0.8
                        // s at the 0.1 s delay.
                        yield return new WaitForSeconds(timedelay);
                    }
                }
                tempRow++;
            }
            tempCol++;
        }
        // Spheres may still be in flight here; updateDisappearState holds off until they all
        // arrive.
        switchState(State.DISAPPEAR);
        tempEffectIndex = 0;
    }

    private IEnumerator explodeProcess()
    {
        while (tempEffectIndex < effectList.Count)
        {
            // The index moves on only when the current target reports it has exploded. Otherwise
            // explode is called and the same entry is checked again after 0.5 s.
            if (effectList[tempEffectIndex].IsTargetCandyExplode())
            {
                tempEffectIndex++;
                yield return null;
            }
            else
            {
                effectList[tempEffectIndex].explode();
                yield return new WaitForSeconds(0.5f);
            }
        }
        tempEffectIndex = 0;
        while (tempEffectIndex < effectList.Count)
        {
            // Spheres are returned only after every target has exploded, because
            // IsTargetCandyExplode is read from them until then.
            effectList[tempEffectIndex].returnToPool();
            tempEffectIndex++;
        }
        effectList.Clear();
        free();
    }

    protected override void createEffectSphere(CandyBehaviour candy, int sourcecol, int sourcerow, int targetcol, int targetrow)
    {
        Singleton<SoundController>.Instance.playSound((int)SoundID.COKE);
        EffectActive53Behaviour tempEffect = EffectController.Instance.retrieveEffectActive53FromPool();
        tempEffect.transform.SetParent(BoardInstance.transform);
        tempEffect.transform.localPosition = BoardInstance.getBoardPositionWithColRow(sourcecol, sourcerow);
        tempEffect.gameObject.SetActive(true);
        tempEffect.InitNew(candy, targetcol, targetrow);
		effectList.Add (tempEffect);
    }

    protected override void updateDisappearState()
    {
        // The effect is hidden once, when the disappear animation ends.
        if (!HaveSetAlpha && IsEndOfAnimation())
        {
            setAlpha(0);
            HaveSetAlpha = true;
        }
        if (!isEffectFinishMove)
        {
            tempIndex = 0;
            // Any sphere still moving ends this frame's check, and the check runs again next
            // frame. With no matches the list is empty and the check passes at once.
            while (tempIndex < effectList.Count)
            {
                if (!effectList[tempIndex].isFinishMove)
                {
                    return;
                }
                tempIndex++;
            }
            isEffectFinishMove = true;
        }
        else if (HaveSetAlpha)
        {
            GameInstanceBehaviour.Instance.switchToRunState();
            StartCoroutine(explodeProcess());
            // DISCONNECT has no entry in actions, so Update does nothing while explodeProcess
            // finishes the job.
            switchState(EffectFusion55Behaviour.State.DISCONNECT);
        }
    }
}
