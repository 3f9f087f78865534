/*
 * Implements a multi-level cupcake that holds its cell and loses one level per hit until it is
 * removed. hit lowers _currLevel and SwitchState reacts: HIT plays a level-specific transition
 * clip and returns to NORMAL, while reaching zero runs CatchOut. CatchOut empties the board cell
 * and either flies the piece along a curve to its collect target or throws it off screen with
 * physics. Update drives only the FLY and KNOCKOUT phases, and both end by destroying the game
 * object. _state, _currLevel and _boardInstance are shared with subclasses that override the
 * animation and state hooks.
 */
using UnityEngine;
using System;
using System.Collections;

public class CupcakeBehaviour : BoardObject, IHitable, ICheckHit
{
    protected int _currLevel;

    protected State _state;

    protected BoardBehaviours _boardInstance;
    protected CurvePath curvePath;
    /// <summary>
    /// Progress along curvePath during FLY, from 0 at launch to 1 at the collect target.
    /// </summary>
    protected float timeCount;

    protected enum State
    {
        NORMAL,
        HIT,
        CATCHOUT,
        FLY,
        KNOCKOUT,
        MOVEDOWN,
        LANDING,
        GEN,
        SWAP,
        CROSS
    }

    private void Update()
    {
        if (_state == State.FLY)
        {
            updateCatchOut();
        }
        else if (_state == State.KNOCKOUT)
        {
            updateKnockout();
        }
    }

    public virtual void Init(int id,int col, int row, int level)
    {
        base.Init();
        // CookieBehaviour sets this back to false in its own Init.
        isBlock = true;

        _boardInstance = BoardBehaviours.Instance;
        mID = id;
        mCol = col;
        mRow = row;
        _currLevel = level;

        SwitchState(State.NORMAL);

        PlayIdleAnim();
    }

    public void hit()
    {
        // The level counts the hits left: a hit at level 1 reaches 0 and starts catch-out, while a
        // hit on a level already at 0 goes negative and changes no state.
        _currLevel--;
        if (_currLevel == 0)
        {
            SwitchState(State.CATCHOUT);
        }
        else if (_currLevel > 0)
        {
            SwitchState(State.HIT);
        }
    }

    public override bool IsInNormalState()
    {
        return _state == State.NORMAL;
    }

    protected virtual void SwitchState(State state)
    {
        // The state is stored before the side effects run, so PlayHitAnim and CatchOut already see
        // the new state.
        _state = state;
        switch (state)
        {
            case State.HIT:
                    StartCoroutine(PlayHitAnim());
                break;
            case State.CATCHOUT:
                    CatchOut();
                break;
        }
    }

    protected virtual void PlayIdleAnim()
    {
        resetAnimation(true);
        // Levels map in reverse: level 6 shows "cupcake0" and level 1 shows "cupcake5"; any other
        // level gets no idle clip after the reset.
        switch (_currLevel)
        {
            case 1:
                {
                    setAnim("cupcake5", true, 0f);
                    break;
                }
            case 2:
                {
                    setAnim("cupcake4", true, 0f);
                    break;
                }
            case 3:
                {
                    setAnim("cupcake3", true, 0f);
                    break;
                }
            case 4:
                {
                    setAnim("cupcake2", true, 0f);
                    break;
                }
            case 5:
                {
                    setAnim("cupcake1", true, 0f);
                    break;
                }
            case 6:
                {
                    setAnim("cupcake0", true, 0f);
                    break;
                }
        }
    }

    protected virtual IEnumerator PlayHitAnim()
    {
        Singleton<SoundController>.Instance.playSound(72);
        skeletonAnimation.skeleton.SetToSetupPose();
        skeletonAnimation.state.ClearTrack(0);
        // Uses the already lowered level: a cupcake hit at level 3 arrives with 2 and plays
        // "cupcake3_4".
        switch (_currLevel)
        {
            case 5:
                {
                    setAnim("cupcake0_1", false, 0);
                    break;
                }
            case 4:
                {
                    setAnim("cupcake1_2", false, 0);
                    break;
                }
            case 3:
                {
                    setAnim("cupcake2_3", false, 0);
                    break;
                }
            case 2:
                {
                    setAnim("cupcake3_4", false, 0);
                    break;
                }
            case 1:
                {
                    setAnim("cupcake4_5", false, 0);
                    break;
                }
        }
        // Waits for the one-shot clip to finish, so the cupcake reports NORMAL only after the hit
        // animation has played.
        yield return new WaitUntil(() =>
        {
            return IsEndOfAnimation();
        });
        if (_currLevel > 0)
        {
            SwitchState(State.NORMAL);
        }
    }

    protected void CatchOut()
    {
        Transform destinationtransform = _boardInstance.GetDestinatonCollectTransform(mID);
        
        timeCount = 0f;

        // The cell is emptied and the piece leaves the cross list before any animation, so the
        // board sees the cell as free straight away.
        _boardInstance.setObjectInList(null, mCol, mRow);
        _boardInstance.removeBoardObjectFromCross(this);

        if (destinationtransform != null)
        {
            // Sorting order 102 is used for the whole flight and reset to 0 when it ends.
            this.changeSortingOrder(102);
            curvePath = new CurvePath();
            curvePath.setPoint(transform.position, destinationtransform.position);
            ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
            particle.Play();
            _boardInstance.collectReward(mID);
            SwitchState(State.FLY);
        }
        else
        {
            // Without a collect target, the piece is thrown left or right with even odds instead.
            if (GameUtils.randomPercent(50))
                knockouttoright();
            else
                knockouttoleft();
        }
    }

    protected void updateCatchOut()
    {
        // timeCount grows by the frame time, so the flight takes about one second whatever the
        // distance.
        if (timeCount >= 1)
        {
            this.changeSortingOrder(0);
            _boardInstance.updateRewardText();
            StartCoroutine(WaitParticle());
        }
        else
        {
            timeCount += Time.smoothDeltaTime;
            Vector3 pos = curvePath.CalculateBezierPoint(timeCount);
            transform.position = pos;
        }
    }

    protected IEnumerator WaitParticle()
    {
        // The mesh is hidden at once; the stopped particle system stops emitting but its live
        // particles get the half second before destruction.
        GetComponent<MeshRenderer>().enabled = false;
        ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
        particle.Stop();
        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);
    }

    protected void knockouttoright()
    {
        this.changeSortingOrder(100);
        Vector2 force = Vector2.zero;
        // Both components fall between 300 and 500, so the throw goes up and to the right at
        // roughly 31 to 59 degrees.
        force.x = UnityEngine.Random.Range(300f, 500f);
        force.y = UnityEngine.Random.Range(300f, 500f);
        knockout(force);
    }

    protected void knockouttoleft()
    {
        this.changeSortingOrder(100);
        Vector2 force = Vector2.zero;
        force.x = -UnityEngine.Random.Range(300f, 500f);
        force.y = UnityEngine.Random.Range(300f, 500f);
        knockout(force);
    }

    protected void knockout(Vector2 knockForce)
    {
        Rigidbody2D rigidbody2D = GetComponent<Rigidbody2D>();
        // Leaving kinematic mode lets gravity and the added force move the body.
        rigidbody2D.isKinematic = false;
        rigidbody2D.AddForce(knockForce);
        SwitchState(State.KNOCKOUT);
    }

    protected void updateKnockout()
    {
        // Destroys the piece once it drops below -orthographicSize, which is the bottom edge of
        // the view when the main camera is centred at y = 0.
        if (this.transform.position.y < -(Camera.main.orthographicSize))
        {
            this.changeSortingOrder(0);
            GetComponent<Rigidbody2D>().isKinematic = true;
            Destroy(this.gameObject);
        }
    }
}
