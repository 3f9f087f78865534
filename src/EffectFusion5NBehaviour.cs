/*
 * This fusion variant targets only candies with its own mID that are not power 5. It marks each
 * one in normal or wait-explode state to explode and sends it an EffectActive55 sphere, which
 * triggers the board hit on arrival. When the scan ends it adds score, disappears and resumes the
 * run state. On free it removes itself from the board's effect list before going back to the
 * shared 55 pool.
 */
using UnityEngine;
using System.Collections;

public class EffectFusion5NBehaviour : EffectFusion55Behaviour {

    protected override void free()
    {
        // The board's effect list is updated before the object goes back to the pool.
        BoardInstance.removeEffectFromList(this);
        EffectController.Instance.returnEffectFusion55ToPool(this);
    }

    public override void Awake()
    {
        Init();
        InitAction();
        BoardInstance = BoardBehaviours.Instance;
        mFusionAnim = "5_GodCat_normal";
        timedelay = 0.1f;
    }

    public override void InitNew(int id, int col, int row)
    {
        if (!isInited)
        {
            Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;
            mFusionAnim = "5_GodCat_normal";
            timedelay = 0.1f;
        }
        mID = id;
        mCol = col;
        mRow = row;
        numcount = 0;
        switchState(State.APPEAR);
    }

    protected override IEnumerator explode()
    {
        tempCol = 0;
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
                        // Candies with power 5 are skipped entirely: no mark, no sphere and no
                        // pause.
                        if (tempCandy.mPow != 5)
                        {
                            if (!tempCandy.isBlock)
                            {
                                tempCandy.waitExplode();
                            }
                            createEffectSphere(tempCandy, mCol, mRow, tempCol, tempRow);
                            numcount++;
                            // The pacing is the same as the base explode: every sixth sphere waits
                            // timedelay and the others wait 0.1 s.
                            if (numcount > 5)
                            {
                                numcount = 0;
                                yield return new WaitForSeconds(timedelay);
                            }
                            else
                            {
                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                    }
                }
                tempRow++;
            }
            tempCol++;
        }
        // Same scoring call as the base explode but with 3 in place of 8.
        BoardInstance.addScore(mID, mCol, mRow, 3, BoardInstance.boardRow * BoardInstance.boardColumn);
        switchState(State.DISAPPEAR);
        GameInstanceBehaviour.Instance.switchToRunState();
    }

    protected override void createEffectSphere(CandyBehaviour candy, int sourcecol, int sourcerow, int targetcol, int targetrow)
    {
        Singleton<SoundController>.Instance.playSound((int)SoundID.COKE);
        EffectActive55Behaviour tempEffect = EffectController.Instance.retrieveEffectActive55FromPool();
        tempEffect.transform.SetParent(BoardInstance.transform);
        tempEffect.transform.localPosition = BoardInstance.getBoardPositionWithColRow(sourcecol, sourcerow);
        tempEffect.gameObject.SetActive(true);
        // The candy is passed as the BoardObject target, and its own id and skin choose the trail
        // material and the animation.
        tempEffect.InitNew(candy, candy.mID, targetcol, targetrow, candy.currentSkin);
    }
}
