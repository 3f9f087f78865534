/*
 * Turns the falling drop into a gift that, instead of simply being destroyed when it reaches the
 * bottom, is collected and flown along a curve to gift1Transform. free credits the reward, removes
 * the gift from its board cell and from the gift list, switches the game to its run state and
 * calls catchOut. catchOut builds the curve and enters CATCHOUT, which this class's action table
 * maps to updateCatchOutState. That handler accelerates along the curve and, at its end, posts a
 * collect event, refreshes the reward text and destroys the object. Its own switchState picks gift
 * clips and skins, with a separate clip for the first landing after spawn.
 */
using System;
using UnityEngine;

public class Gift11Behaviour : DropBehaviour
{
    private CurvePath curvePath;
    private float timeCount;
    /// <summary>
    /// Set by InitGen and cleared by the first landing, so only the landing right after spawn uses
    /// the "_first" clip and skin.
    /// </summary>
    private bool isFirstLanding;

    protected override void free()
    {
        // The board must be a BoardGiftBehaviour; otherwise this cast throws InvalidCastException.
        BoardGiftBehaviour giftBoard = (BoardGiftBehaviour)BoardInstance;
        giftBoard.collectReward(mID);
        giftBoard.setObjectInList(null, mCol, mRow);
        giftBoard.removeGiftFromList(this);
        GameInstanceBehaviour.Instance.switchToRunState();
        // Unlike the base, the object is not destroyed here; it stays alive for the flight and is
        // destroyed when the curve ends.
        catchOut(GameInstanceBehaviour.Instance.gift1Transform.position);
    }

    protected override void switchState(State newstate)
    {   
        // Unlike the base, nothing is reset before the clip, and states without a case (FLYING,
        // CROSS, SWAP, CATCHOUT, DISCONNECT) keep the current clip and skin. Skin names append a
        // suffix to currentSkin: a skin "s" in NORMAL becomes "s_idle".
        switch (newstate)
        {
            case State.GEN:
                {
                    setAnim("gift_fall", true, 0f);
                    setSkin(currentSkin + "_fall");
                    resetAnimation();
                    break;
                }
            case State.NORMAL:
                {
                    setAnim("gift_idle", true, 0f);
                    setSkin(currentSkin+"_idle");
                    resetAnimation();
                    break;
                }
            case State.MOVEDOWN:
                {
                    setAnim("gift_fall", true, 0f);
                    setSkin(currentSkin + "_fall");
                    resetAnimation();
                    break;
                }
            case State.LANDING:
                {
                    if (isFirstLanding)
                    {
                        setAnim("gift_landing_first", false, 0f);
                        setSkin(currentSkin + "_landing_first");
                        isFirstLanding = false;
                    }
                    else
                    {
                        setAnim("gift_landing", false, 0f);
                        setSkin(currentSkin + "_landing");
                    }
                    resetAnimation();
                    break;
                }
        }
        state = newstate;
    }

    private void catchOut(Vector3 des)
    {
        Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_GIFT_FLY);

        BoardGiftBehaviour giftBoard = (BoardGiftBehaviour)BoardInstance;
        giftBoard.giftCatchOutList.Add(gameObject);
        this.changeSortingOrder(102);
        curvePath = new CurvePath();
        curvePath.setPoint(transform.position, des);
        timeCount = 0f;

        // switchState has no CATCHOUT case, so this only changes the state; the last clip and skin
        // keep playing during the flight.
        switchState(State.CATCHOUT);
    }

    /// <summary>
    /// Same table as the base plus CATCHOUT, which the base leaves without a handler.
    /// </summary>
    protected override void InitAction()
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
                case State.CATCHOUT:
                    {
                        actions[(int)st] = updateCatchOutState;
                        break;
                    }
            }
        }
    }
    
    protected override void Init(int id, int col, int row, string skin)
    {
        if (!isInited)
        {
            base.Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;

            // The trail renders in the "candy" layer at order 101, one below the 102 that catchOut
            // gives the gift.
            TrailRenderer tr = GetComponent<TrailRenderer>();
            tr.sortingLayerName = "candy";
            tr.sortingOrder = 101;
            tr.materials = new Material[] { GameInstanceBehaviour.Instance.giftMaterialList[0] };
        }
        isCollectable = true;
        mID = id;
        mCol = col;
        mRow = row;
        currentSkin = skin;
        speed = downSpeed;
    }

    public override void InitGen(int id, int col, int row, string skin, Vector3 position)
    {
        Init(id, col, row, skin);
        mDestinationPosition = position;
        // Marks the coming landing as the first one, so switchState plays the special
        // first-landing clip once.
        isFirstLanding = true;
        switchState(State.GEN);
    }

    protected virtual void updateCatchOutState()
    {
        // The rate grows by 0.5 per second and timeCount advances by that rate, so the flight
        // speeds up. With CatchOutSpeed 1 and a 0.02 s frame, the rate becomes 1.01 and timeCount
        // rises by 0.0202.
        CatchOutSpeed += 0.5f * Time.smoothDeltaTime;
        timeCount += CatchOutSpeed * Time.smoothDeltaTime;

            Vector3 pos = curvePath.CalculateBezierPoint(timeCount);
            transform.position = pos;
        // At the end of the curve the collect event, sound and reward-text refresh fire, and then
        // the object is destroyed.
        if (timeCount >= 1)
        {
            UpdateMission(mID);
            Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_GIFT_COLLECT);
			BoardInstance.updateRewardText();
			Destroy(this.gameObject);
        }
    }

    private void UpdateMission(int mId)
    {
        // The id is sent as text with ".0" appended: id 3 posts "3.0".
        EventDispatcher.Instance.PostEvent(EventID.OnCollect, mId + ".0");
    }

}
