/*
 * Moves a collectable drop down the board using a per-state action table. InitGen puts it in GEN
 * to fall to its spawn cell, and from then on the MOVEDOWN, LANDING, NORMAL, CROSS and SWAP
 * handlers move it between cells. Update calls the handler indexed by the current state each frame
 * unless the game is paused. Falls ask the board for the next empty cell below, and several
 * handlers also run updateNormalState every frame, so a new gap below redirects the drop even
 * while it is moving. A drop that comes to rest with only holes or the board edge beneath it calls
 * free, which empties its cell and destroys it; subclasses override free, switchState and
 * InitAction to change that ending.
 */
using UnityEngine;
using System;

public class DropBehaviour : BoardObject, ICrossable, IDownable, ISwapable, ICheckEnd
{
    protected enum State
    {
        FLYING,
        GEN,
        NORMAL,
        MOVEDOWN,
        LANDING,
        CROSS,
        SWAP,
        CATCHOUT,
        DISCONNECT
    }

    protected State state;

    public float flyingSpeed;
    public float swapSpeed;
    public float downMax;
    public float downSpeed;
    public float downAceleration;
    public float crossSpeed;
    /// <summary>
    /// Not read in this class; Gift11Behaviour uses it as the accelerating catch-out rate.
    /// </summary>
    public float CatchOutSpeed;

    protected Vector3 mDestinationPosition;

    /// <summary>
    /// CATCHOUT and DISCONNECT get no handler in this class, so a drop in those states does nothing
    /// per frame.
    /// </summary>
    protected Action[] actions;

    protected BoardBehaviours BoardInstance;
    protected float speed;
    /// <summary>
    /// Delay counted down before a FLYING drop starts to move.
    /// </summary>
    private float timecount;
    /// <summary>
    /// Y position above which a FLYING drop is drawn fully transparent.
    /// </summary>
    private float visibleliney;

    /// <summary>
    /// Last result of getRowCandyCanMoveDown: a row index, -1 when blocked, or -2 when only holes
    /// or the edge lie below.
    /// </summary>
    protected int tempRow;

    public void cross(int col, int row, Vector3 crossposition)
    {
        // The old coordinates are passed together with the new ones before they are overwritten.
        BoardInstance.updateObjectInList(mCol, mRow, col, row);
        mCol = col;
        mRow = row;
        mDestinationPosition = crossposition;
        switchState(State.CROSS);
    }

    public void checkEndRow()
    {
        // Frees the drop only when nothing usable lies below (-2); -1 or a row index leaves it in
        // place.
        tempRow = getRowCandyCanMoveDown();
        if (tempRow == -2)
        {
            free();
        }
    }

    protected virtual void switchState(State newstate)
    {
        // Every state change restarts the animation; SWAP, CATCHOUT and DISCONNECT get no clip
        // after the reset.
        resetAnimation(true);
        switch (newstate)
        {
            case State.FLYING:
                {
                    setAnim("falling", false, 0f);
                    break;
                }
            case State.GEN:
                {
                    setAnim("falling", false, 0f);
                    break;
                }
            case State.NORMAL:
                {
                    
                    setAnim("normal", true, 0f);
                    break;
                }
            case State.MOVEDOWN:
                {
                    setAnim("falling", true, 0f);
                    break;
                }
            case State.CROSS:
                {
                    setAnim("falling", true, 0f);
                    break;
                }
            case State.LANDING:
                {
                    
                    setAnim("landing", false, 0f);
                    break;
                }
        }
        // The skin is reapplied after each clip change, and the state is stored last.
        setSkin(currentSkin, false);
        state = newstate;
    }

    public void swap(int col, int row, Vector3 swapposition)
    {
        mCol = col;
        mRow = row;
        mDestinationPosition = swapposition;
        // Assigned directly, so the swap keeps the current animation and does not update the board
        // list.
        state = State.SWAP;
    }

    private void down(int col, int row, Vector3 downposition)
    {
        BoardInstance.updateObjectInList(mCol, mRow, col, row);

        mCol = col;
        mRow = row;

        mDestinationPosition = downposition;

        switchState(State.MOVEDOWN);
    }

    protected virtual void free()
    {
		BoardInstance.setObjectInList(null,mCol,mRow);
        Destroy(this.gameObject);
    }

    protected void updateDownSpeed()
    {
        if (speed < downMax)
        {
            // Grows by downAceleration per second; one frame may overshoot downMax before the next
            // frame clamps it.
            speed += downAceleration * Time.smoothDeltaTime;
        }
        else
        {
            speed = downMax;
        }
    }

    public override bool IsInNormalState()
    {
        // LANDING counts as normal, so a drop still playing its landing clip is already reported
        // as settled.
        return state == State.NORMAL || state == State.LANDING;
    }

    protected virtual void InitAction()
    {
        Array values = Enum.GetValues(typeof(State));
        actions = new Action[values.Length];
        foreach (State st in values)
        {
            switch (st)
            {
                case State.FLYING:
                    {
                        actions[(int)st] = updateFlyingState;
                        break;
                    }
                case State.GEN:
                    {
                        actions[(int)st] = updateGenState;
                        break;
                    }
                case State.NORMAL:
                    {
                        actions[(int)st] = updateNormalState;
                        break;
                    }
                case State.MOVEDOWN:
                    {
                        actions[(int)st] = updateMoveDownState;
                        break;
                    }
                case State.LANDING:
                    {
                        actions[(int)st] = updateLandingState;
                        break;
                    }
                case State.CROSS:
                    {
                        actions[(int)st] = updateCrossState;
                        break;
                    }
                case State.SWAP:
                    {
                        actions[(int)st] = updateSwapState;
                        break;
                    }
            }
        }
    }

    protected virtual void Init(int id, int col, int row, string skin)
    {
        // Base set-up, the action table and the board reference are set only on the first call, so
        // later calls keep them; id, cell, skin and fall speed are reset every time.
        if (!isInited)
        {
            base.Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;
        }
        isCollectable = true;
        mID = id;
        mCol = col;
        mRow = row;
        currentSkin = skin;
        // Each new drop starts falling at downSpeed, not at zero.
        speed = downSpeed;
    }

    public virtual void InitGen(int id, int col, int row, string skin, Vector3 position)
    {
        Init(id, col, row, skin);
        // In GEN the drop falls to this spawn position before it lands.
        mDestinationPosition = position;
        switchState(State.GEN);
    }

    void Update()
    {
        if (!isPauseGame)
        {
            Action action = actions[(int)state];
            if (action != null)
                action();
        }
    }

    protected virtual void updateFlyingState()
    {
        // Nothing moves until the delay reaches zero or below.
        timecount -= Time.deltaTime;
        if (timecount > 0)
            return;
        // Above visibleliney the drop is hidden and below it is fully visible, so it appears as it
        // crosses that line.
        if (this.transform.position.y > visibleliney)
        {
            setAlpha(0);
        }
        else
        {
            setAlpha(1);
        }
        if (this.transform.localPosition != mDestinationPosition)
        {
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, mDestinationPosition, flyingSpeed * Time.smoothDeltaTime);
        }
        else
        {
            switchState(State.LANDING);
        }
    }

    private int getAvailableRowBelow(int belowcol, int belowrow)
    {
        // Holes are skipped by recursing downward; a hole in the last row gives -2, an empty cell
        // its row, and an occupied cell -1.
        if (BoardInstance.IsBoardHaveHoleAtColRow(belowcol, belowrow))
        {
            if (belowrow >= BoardInstance.boardRow - 1)
            {
                return -2;
            }
            else
            {
                return getAvailableRowBelow(belowcol, belowrow + 1);
            }
        }
        else
        {
            if (BoardInstance.IsCandyNullAtColRow(belowcol, belowrow))
            {
                return belowrow;
            }
            else
            {
                return -1;
            }
        }
    }

    protected int getRowCandyCanMoveDown()
    {
        // A drop on the last row has nothing below it, reported as -2 like a column of holes down
        // to the edge.
        if (mRow == BoardInstance.boardRow - 1)
        {
            return -2;
        }
        else
        {
            return getAvailableRowBelow(mCol, mRow + 1);
        }
    }

    protected void updateGenState()
    {
        if (transform.localPosition != mDestinationPosition)
        {
            updateDownSpeed();
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
        }
        else
        {
            // Speed resets so the next fall starts from downSpeed again.
            speed = downSpeed;
            switchState(State.LANDING);
        }

        // Runs even mid-flight: because mRow already holds the spawn row, an empty cell under it
        // makes down retarget the drop before it arrives. Example: spawned for row 0 with row 1
        // empty, the first frame already switches to MOVEDOWN toward row 1 with no landing.
        updateNormalState();
    }

    protected void updateNormalState()
    {
        // While isBlock is set, no fall is started here.
        if (!isBlock)
        {
            tempRow = getRowCandyCanMoveDown();
            if (tempRow > -1)
            {
                down(mCol, tempRow, BoardInstance.getBoardPositionWithColRow(mCol, tempRow));
            }
        }
    }

    protected void updateMoveDownState()
    {
        if (transform.localPosition != mDestinationPosition)
        {
            updateDownSpeed();
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
        }
        else
        {
            Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_DROP_INDEX);
            tempRow = getRowCandyCanMoveDown();
            // On arrival, a further gap chains into the next fall and keeps the built-up speed.
            if (tempRow > -1)
            {
                down(mCol, tempRow, BoardInstance.getBoardPositionWithColRow(mCol, tempRow));
            }
            else
            {
                speed = downSpeed;
                switchState(State.LANDING);
                return;
            }
        }
        // Since mRow already holds the target row, this checks below the destination and extends
        // the fall while the drop is still moving; the landing branch returns first and skips it.
        updateNormalState();
    }

    protected virtual void updateLandingState()
    {
        // Waits for the one-shot landing clip; with nothing usable below (-2) the drop is
        // collected through free, otherwise it rests in NORMAL.
        if (IsEndOfAnimation())
        {
            tempRow = getRowCandyCanMoveDown();
            if (tempRow == -2)
            {
                free();
            }
            else
            {
                switchState(State.NORMAL);
            }
        }
        // Also checked on every landing frame, so a gap that opens during the clip cuts the
        // landing short.
        updateNormalState();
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
            tempRow = getRowCandyCanMoveDown();
            // A cross that ends with nothing usable below frees the drop directly, with no landing
            // clip.
            if (tempRow == -2)
            {
                free();
            }
            else
            {
                switchState(State.NORMAL);
            }
        }
    }

    protected void updateSwapState()
    {
        if (transform.localPosition != mDestinationPosition)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, swapSpeed * Time.smoothDeltaTime);
        }
        else
        {
            // NORMAL's per-frame check then starts any fall from the new cell.
            switchState(State.NORMAL);
        }
    }
}
