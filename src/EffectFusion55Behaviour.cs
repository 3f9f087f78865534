/*
 * A state machine is driven from Update through an array of handlers indexed by State. Only APPEAR
 * and DISAPPEAR have handlers. Entering NORMAL calls apply straight away, and by default apply
 * starts explode. That coroutine sends an EffectActive55 sphere to every hittable board object,
 * then adds score, plays the disappear animation and resumes the run state. Subclasses change the
 * targets, sphere type, disappear handling and pooling by overriding those methods.
 */
using UnityEngine;
using System.Collections;

public class EffectFusion55Behaviour : EffectBehaviour {
    /// <summary>
    /// The enum values are used as indexes into actions, so their order sets the array layout.
    /// </summary>
    protected enum State
    {
        APPEAR,
        NORMAL,
        DISAPPEAR,
        DISCONNECT
    }

    protected State state;
    protected BoardBehaviours BoardInstance;
    /// <summary>
    /// The entries for NORMAL and DISCONNECT stay null, so Update does nothing in those states.
    /// </summary>
    private UnityEngine.Events.UnityAction[] actions;
    private UnityEngine.Events.UnityAction tempAction;
    protected int mID;
    protected int mCol;
    protected int mRow;
    protected string mFusionAnim;
    protected float timedelay;
    /// <summary>
    /// Counts launched spheres to set the pause length in explode.
    /// </summary>
    protected int numcount;
    protected CandyBehaviour tempCandy;
    protected int tempCol;
    protected int tempRow;
    private BoardObject tempObj;

    public override void Awake()
    {
        Init();
        InitAction();
        BoardInstance = BoardBehaviours.Instance;
        mFusionAnim = "5_GodCat_55";
        timedelay = 0.1f;
    }

    public virtual void InitNew(int id, int col, int row)
    {
        if (!isInited)
        {
            Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;
            mFusionAnim = "5_GodCat_55";
            timedelay = 0.1f;
        }
        mID = id;
        mCol = col;
        mRow = row;
        numcount = 0;
        switchState(State.APPEAR);
    }

    protected void InitAction()
    {
        System.Array tempArray = System.Enum.GetValues(typeof(State));
        // The four State values give an array of length four.
        actions = new UnityEngine.Events.UnityAction[tempArray.Length];
        foreach (State state in tempArray)
        {
            switch (state)
            {
                case State.APPEAR:
                    actions[(int)state] = updateAppearState;
                    break;
                case State.DISAPPEAR:
                    actions[(int)state] = updateDisappearState;
                    break;
            }
        }
    }

    protected override void free()
    {
        EffectController.Instance.returnEffectFusion55ToPool(this);
    }

    protected virtual void apply()
    {
        GameInstanceBehaviour.Instance.black.turnOff();
        Singleton<SoundController>.Instance.playSound((int)SoundID.WOMBO_COMBO);
        StartCoroutine(explode());
    }

    protected void switchState(State newstate)
    {
        switch (newstate)
        {
            case State.APPEAR:
                resetAnimation(false);
                setAnim(mFusionAnim + "_appear", false, 0);
                break;
            case State.NORMAL:
                resetAnimation(false);
                setAnim(mFusionAnim, true, 0);
                // apply runs inside the state switch, before state is set to NORMAL.
                apply();
                break;
            case State.DISAPPEAR:
                resetAnimation(false);
                setAnim(mFusionAnim + "_disappear", false, 0);
                break;
        }
        // The state is assigned after the animation branch, so it always records newstate.
        this.state = newstate;
    }

    protected virtual IEnumerator explode()
    {
        tempCol = 0;
        while (tempCol < BoardInstance.boardColumn)
        {
            tempRow = 0;
            while (tempRow < BoardInstance.boardRow)
            {
                tempObj = BoardInstance.getBoardObjectHitable(tempCol, tempRow);
                if (tempObj != null)
                {
                    if (tempObj.GetComponent<LocketPartBehaviour>())
                    {
                        Debug.Log(string.Empty);
                    }
                    createEffectSphere(tempObj, mCol, mRow, tempCol, tempRow);
                    numcount++;
                    // From the first to the fifth object the wait is 0.1 s; at the sixth the count
                    // resets and the wait is timedelay. Both are 0.1 s here.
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
                tempRow++;
            }
            tempCol++;
        }
        // The last argument is the board's cell count, for example 81 on a 9 by 9 board.
        BoardInstance.addScore(mID, mCol, mRow, 8, BoardInstance.boardRow * BoardInstance.boardColumn);
        switchState(State.DISAPPEAR);
        GameInstanceBehaviour.Instance.switchToRunState();
    }

    /// <summary>
    /// An empty hook here; subclasses fill it in to launch their own sphere type at candies.
    /// </summary>
    protected virtual void createEffectSphere(CandyBehaviour candy, int sourcecol, int sourcerow, int targetcol, int targetrow)
    {
    }

    private void createEffectSphere(BoardObject boardObj, int sourcecol, int sourcerow, int targetcol, int targetrow)
    {
        Singleton<SoundController>.Instance.playSound((int)SoundID.COKE);
        EffectActive55Behaviour tempEffect = EffectController.Instance.retrieveEffectActive55FromPool();
        tempEffect.transform.SetParent(BoardInstance.transform);
        tempEffect.transform.localPosition = BoardInstance.getBoardPositionWithColRow(sourcecol, sourcerow);
        tempEffect.gameObject.SetActive(true);
        // This is an exact type check, so a subclass of CandyBehaviour takes the else branch with
        // material 3 and the pink skin.
        if (boardObj.GetType() == typeof(CandyBehaviour))
        {
            tempEffect.InitNew(boardObj, boardObj.mID, targetcol, targetrow, boardObj.currentSkin);
        }
        else
        {
            tempEffect.InitNew(boardObj, 3, targetcol, targetrow, "pink");
        }
    }

    protected override void Update()
    {
        // The current state picks its handler; null entries are skipped.
        tempAction = actions[(int)state];
        if (tempAction != null)
        {
            tempAction();
        }
    }

    private void updateAppearState()
    {
        if (IsEndOfAnimation())
        {
            switchState(State.NORMAL);
        }
    }

    /// <summary>
    /// Virtual so the 53 fusion can wait for its spheres before freeing.
    /// </summary>
    protected virtual void updateDisappearState()
    {
        if (IsEndOfAnimation())
        {
            free();
        }
    }
}
