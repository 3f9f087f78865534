/*
 * Drives a cookie board piece that, unlike the cupcake it extends, can fall, swap and cross
 * between cells. Init fills an action table indexed by the State enum, and Update runs the handler
 * for the current state each frame unless the game is paused. Each moving state steps the local
 * position toward mDestinationPosition and then goes to NORMAL or LANDING. NORMAL polls the board
 * every frame for an empty cell below and starts a fall when it finds one. Falls and crosses
 * update the board list before mCol and mRow change, while hits still use the inherited level
 * countdown and catch-out flight.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CookieBehaviour : CupcakeBehaviour, ICrossable, IDownable, ISwapable
{
    public float crossSpeed;
    public float swapSpeed;
    /// <summary>
    /// Fall speed grows by downAceleration per second up to downMax; downSpeed is the value speed
    /// is reset to after each landing.
    /// </summary>
    public float downMax;
    public float downSpeed;
    public float downAceleration;

    /// <summary>
    /// Current fall speed; it carries over between chained falls and is reset only on landing.
    /// </summary>
    protected float speed;
    /// <summary>
    /// Last result of GetRowCandyCanMoveDown: a row index, -1 when the cell below is occupied, or
    /// -2 when only holes or the board edge lie below.
    /// </summary>
    protected int tempRow;

    protected Vector3 mDestinationPosition;

    /// <summary>
    /// Per-state handlers indexed by (int)State; the HIT, CATCHOUT and GEN slots stay null, so
    /// those states do no per-frame work here.
    /// </summary>
    private Action[] actions;

    /// <summary>
    /// The null check lets states without a handler sit idle instead of throwing.
    /// </summary>
    private void Update()
    {
        if (!isPauseGame)
        {
            Action action = actions[(int)_state];
            if (action != null)
                action();
        }
    }

    public override void Init(int id, int col, int row, int level)
    {
        base.Init();
        // Replaces the true value set by the cupcake base Init.
        isBlock= false;
        _boardInstance = BoardBehaviours.Instance;
        mID = id;
        mCol = col;
        mRow = row;
        _currLevel = level;

        SwitchState(State.NORMAL);
        PlayIdleAnim();

        InitAction();
    }

    protected void InitAction()
    {
        Array values = Enum.GetValues(typeof(State));
        actions = new Action[values.Length];
        foreach (State state in values)
        {
            switch (state)
            {
                case State.CROSS:
                    {
                        actions[(int)state] = updateCrossState;
                        break;
                    }
                case State.FLY:
                    {
                        actions[(int)state] = updateCatchOut;
                        break;
                    }
                case State.NORMAL:
                    {
                        actions[(int)state] = UpdateNormalState;
                        break;
                    }
                case State.MOVEDOWN:
                    {
                        actions[(int)state] = UpdateMoveDownState;
                        break;
                    }
                case State.LANDING:
                    {
                        actions[(int)state] = UpdateLandingState;
                        break;
                    }
                case State.KNOCKOUT:
                    {
                        actions[(int)state] = updateKnockout;
                        break;
                    }
                case State.SWAP:
                    {
                        actions[(int)state] = updateSwapState;
                        break;
                    }
            }
        }
    }

    public override bool IsInNormalState()
    {
        // LANDING also counts as normal here, so a cookie still bouncing after a fall is already
        // reported as settled.
        return _state == State.NORMAL || _state == State.LANDING;
    }

    protected override void SwitchState(State state)
    {
        // Once the piece is flying to its collect target, every later state change is ignored, so
        // nothing interrupts the flight before it is destroyed.
        if (_state == State.FLY)
            return;
        base.SwitchState(state);
    }

    protected override void PlayIdleAnim()
    {
        // Level 1 shows "cookie2" and level 2 shows "cookie1"; any other level leaves the current
        // animation playing, and unlike the base there is no reset first.
        switch (_currLevel)
        {
            case 1:
                {
                    setAnim("cookie2", true, 0);
                    break;
                }
            case 2:
                {
                    setAnim("cookie1", true, 0);
                    break;
                }
        }
    }

    protected override IEnumerator PlayHitAnim()
    {
        Singleton<SoundController>.Instance.playSound(72);
        skeletonAnimation.skeleton.SetToSetupPose();
        skeletonAnimation.state.ClearTrack(0);
        // hit() has already lowered the level, so a cookie hit at level 2 arrives here with 1 and
        // plays "cookie1-2"; no other level has a transition clip.
        switch (_currLevel)
        {
            case 1:
                {
                    setAnim("cookie1-2", false, 0);
                    break;
                }
        }
        yield return new WaitUntil(() =>
        {
            return IsEndOfAnimation();
        });
        // Returns to NORMAL only if the cookie is still in HIT, so a fall, swap or cross that
        // began during the clip is not overwritten.
        if (_currLevel > 0 && _state == State.HIT)
        {
            SwitchState(State.NORMAL);
        }
    }

    public override void hint(string animname)
    {
        // Unknown hint names, and levels other than 1 and 2, leave the animation unchanged.
        switch (animname)
        {
            case "Hint_Down":
                {
                    if (_currLevel == 1)
                        setAnim("cookie2_hint_down", true, 0f);
                    if (_currLevel == 2)
                        setAnim("cookie1_hint_down", true, 0f);

                    break;
                }
            case "Hint_Up":
                {
                    if (_currLevel == 1)
                        setAnim("cookie2_hint_up", true, 0f);
                    if (_currLevel == 2)
                        setAnim("cookie1_hint_up", true, 0f);

                    break;
                }
            case "Hint_Left":
                {
                    if (_currLevel == 1)
                        setAnim("cookie2_hint_left", true, 0f);
                    if (_currLevel == 2)
                        setAnim("cookie1_hint_left", true, 0f);

                    break;
                }
            case "Hint_Right":
                {
                    if (_currLevel == 1)
                        setAnim("cookie2_hint_right", true, 0f);
                    if (_currLevel == 2)
                        setAnim("cookie1_hint_right", true, 0f);

                    break;
                }
        }
    }

    public override void normalize()
    {
        PlayIdleAnim();
    }

    private void MoveDown(int col, int row, Vector3 downposition)
    {
        // The old coordinates are passed together with the new ones before mCol and mRow are
        // overwritten below.
        _boardInstance.updateObjectInList(mCol, mRow, col, row);

        mCol = col;
        mRow = row;

        mDestinationPosition = downposition;

        SwitchState(State.MOVEDOWN);
    }

    private void UpdateNormalState()
    {
        // Polled every frame in NORMAL, so the cookie starts falling as soon as a cell below
        // empties, with no outside trigger.
        tempRow = GetRowCandyCanMoveDown();
        if (tempRow > -1)
        {
            MoveDown(mCol, tempRow, _boardInstance.getBoardPositionWithColRow(mCol, tempRow));
        }
    }

    /// <summary>
    /// Guards against starting a second bounce coroutine, since UpdateLandingState runs every frame
    /// while landing.
    /// </summary>
    private bool _isPlayingDropAnim;
    private Tween _dropTween;
    protected void UpdateLandingState()
    {
        if (!_isPlayingDropAnim)
            StartCoroutine(DoDropAnim());
    }

    private IEnumerator DoDropAnim()
    {
        _isPlayingDropAnim = true;
        // Jumps in place: two hops of height 0.2 over 0.8 seconds, ending where it started.
        _dropTween = transform.DOJump(transform.position, 0.2f, 2, 0.8f);

        // Waits the tween's duration instead of its completion, so the coroutine also ends after
        // 0.8 seconds if swap or cross killed the tween.
        yield return new WaitForSeconds(0.8f);
        _isPlayingDropAnim = false;

        // If a swap or cross changed the state during the bounce, the cookie is left alone;
        // otherwise it settles and checks for a new gap below in the same frame.
        if (_state == State.LANDING)
        {
            SwitchState(State.NORMAL);
            UpdateNormalState();
        }
    }

    protected void UpdateMoveDownState()
    {
        // Exact vector equality works because MoveTowards returns the target itself once it is
        // within one step.
        if (transform.localPosition != mDestinationPosition)
        {
            UpdateDownSpeed();
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
        }
        else
        {
            Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_DROP_INDEX);
            // On arrival, a further gap chains straight into the next fall without a landing and
            // keeps the built-up speed.
            tempRow = GetRowCandyCanMoveDown();
            if (tempRow > -1)
            {
                MoveDown(mCol, tempRow, _boardInstance.getBoardPositionWithColRow(mCol, tempRow));
            }
            else
            {
                // No further gap: speed resets for the next fall and the bounce starts.
                speed = downSpeed;
                SwitchState(State.LANDING);
                return;
            }
        }
    }

    /// <summary>
    /// Accelerates linearly and clamps one frame late: with speed 4.9, downMax 5, downAceleration
    /// 10 and a 0.02 s frame, speed becomes 5.1, and the next frame sets it back to 5.
    /// </summary>
    protected void UpdateDownSpeed()
    {
        if (speed < downMax)
        {
            speed += downAceleration * Time.smoothDeltaTime;
        }
        else
        {
            speed = downMax;
        }
    }

    private int GetAvailableRowBelow(int belowcol, int belowrow)
    {
        // Holes are skipped by recursing one row down; a hole in the last row gives -2, an empty
        // cell gives its row and an occupied cell -1. Example: from row 3 with a hole at row 4 and
        // an empty row 5, the result is 5.
        if (_boardInstance.IsBoardHaveHoleAtColRow(belowcol, belowrow))
        {
            if (belowrow >= _boardInstance.boardRow - 1)
            {
                return -2;
            }
            else
            {
                return GetAvailableRowBelow(belowcol, belowrow + 1);
            }
        }
        else if (_boardInstance.IsCandyNullAtColRow(belowcol, belowrow))
        {
            return belowrow;
        }
        else
        {
            return -1;
        }
    }

    protected int GetRowCandyCanMoveDown()
    {
        // A cookie on the last row has nothing below it, reported as -2 just like a column of
        // holes down to the edge.
        if (mRow == _boardInstance.boardRow - 1)
        {
            return -2;
        }
        return GetAvailableRowBelow(mCol, mRow + 1);
    }

    public void swap(int col, int row, Vector3 swapposition)
    {
        mCol = col;
        mRow = row;
        mDestinationPosition = swapposition;
        // Killing the landing bounce keeps the tween from fighting MoveTowards over the transform.
        if (_dropTween != null && _dropTween.IsActive())
            _dropTween.Kill();
        // Sets the state directly, bypassing SwitchState and its FLY guard, and unlike cross it
        // does not call updateObjectInList.
        _state = State.SWAP;
    }

    protected void updateSwapState()
    {
        if (transform.localPosition != mDestinationPosition)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, swapSpeed * Time.smoothDeltaTime);
        }
        else
        {
            // NORMAL's per-frame poll then starts any fall from the new cell.
            SwitchState(State.NORMAL);
        }
    }

    public void cross(int col, int row, Vector3 crossposition)
    {
        _boardInstance.updateObjectInList(mCol, mRow, col, row);
        mCol = col;
        mRow = row;
        mDestinationPosition = crossposition;
        // Stops a landing bounce still in progress so it does not pull the cookie back during the
        // cross.
        if (_dropTween != null && _dropTween.IsActive())
            _dropTween.Kill();
        SwitchState(State.CROSS);
    }

    protected void updateCrossState()
    {
        if (transform.localPosition != mDestinationPosition)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, crossSpeed * Time.smoothDeltaTime);
        }
        else
        {
            Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_DROP_INDEX);
            tempRow = GetRowCandyCanMoveDown();
            // Going to NORMAL rather than LANDING means no bounce after a cross; the next NORMAL
            // update starts a fall if the new cell has a gap below.
            SwitchState(State.NORMAL);
        }
    }
}
