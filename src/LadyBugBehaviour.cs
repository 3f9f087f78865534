/*
 * Animates a ladybug that takes hits. Each hit raises its level and plays a hit clip, then the
 * idle clip for the new level. A hit past level 4 sends it along a curve to a random point beyond
 * one camera edge, after which it is destroyed. Update looks up a handler for the current state;
 * only HIT and FLY have one, so NORMAL and DISCONNECT do nothing each frame.
 */
using UnityEngine;

public class LadyBugBehaviour : SpineAnimationBehaviour
{
    enum State
    {
        NORMAL,
        HIT,
        FLY,
        DISCONNECT
    };

    State state;
    /// <summary>
    /// Four points one unit outside the camera rectangle, ordered top-left, top-right,
    /// bottom-right, bottom-left, so neighbouring entries share an edge.
    /// </summary>
    Vector3[] flyPositions;
    CurvePath curvePath;
    System.Action[] actions;

    int mCurrentLevel = 0;
    float timecount = 0;

    /// <summary>
    /// Sets up the fly points, the handlers and the trail, then enters NORMAL; the level given here
    /// names the NORMAL animation.
    /// </summary>
    public void Init(int level)
    {
        base.Init();
        InitFlyPosition();
        InitAction();
        mCurrentLevel = level;
        TrailRenderer trail = this.GetComponent<TrailRenderer>();
        trail.sortingLayerName = "effect";
        trail.sortingOrder = 102;
        curvePath = new CurvePath();
        switchState(State.NORMAL);
    }

    private void InitFlyPosition()
    {
        float cw = GameModel.Instance.CameraWidth;
        float ch = GameModel.Instance.CameraHeight;
        flyPositions = new Vector3[4];
        int index = 0;

        flyPositions[index] = new Vector3(-cw / 2 - 1, ch / 2 + 1, 0);

        index++;

        flyPositions[index] = new Vector3(cw / 2 + 1, ch / 2 + 1, 0);

        index++;

        flyPositions[index] = new Vector3(cw / 2 + 1, -ch / 2 - 1, 0);

        index++;

        flyPositions[index] = new Vector3(-cw / 2 - 1, -ch / 2 - 1, 0);
    }

    private void InitAction()
    {
        System.Array values = System.Enum.GetValues(typeof(State));
        this.actions = new System.Action[values.Length];
        foreach (State state in values)
        {
            switch (state)
            {
                case State.HIT:
                    this.actions[(int)state] = updateHitState;
                    break;
                case State.FLY:
                    this.actions[(int)state] = updateFlyState;
                    break;
            }
        }
    }

    public void hit()
    {
        // Hits that arrive while the bug is flying are ignored.
        if (state == State.FLY)
            return;
        // Example: starting at level 3, the first hit plays HIT at level 4 and the next one makes
        // it fly.
        mCurrentLevel += 1;
        if (mCurrentLevel <= 4)
        {
            switchState(State.HIT);
        }
        else
        {
            fly();
        }
    }



    void free()
    {
        Destroy(gameObject);
    }

    void fly()
    {
        Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_LADYBUG_FLY);
        // Reparents the bug to the board and draws it on the effect layer at order 103 while it
        // flies.
        transform.SetParent(BoardBehaviours.Instance.transform);
        changeSortingLayer("effect", 103);
        Vector3 firstposition;
        Vector3 secondposition;
        // Picks a corner and its clockwise neighbour, wrapping from the last to the first. The two
        // share an x or a y, so the random point lies on that edge. Example: index 1 pairs
        // top-right with bottom-right, giving x = cw/2+1 and a random y.
        int nextindex = Random.Range(0, flyPositions.Length);
        if (nextindex == flyPositions.Length - 1)
        {
            firstposition = flyPositions[nextindex];
            secondposition = flyPositions[0];
        }
        else
        {
            firstposition = flyPositions[nextindex];
            secondposition = flyPositions[nextindex + 1];
        }
        float minX = Mathf.Min(firstposition.x, secondposition.x);
        float maxX = Mathf.Max(firstposition.x, secondposition.x);
        float minY = Mathf.Min(firstposition.y, secondposition.y);
        float maxY = Mathf.Max(firstposition.y, secondposition.y);

        Vector3 destination = Vector3.zero;
        destination.x = Random.Range(minX, maxX);
        destination.y = Random.Range(minY, maxY);
        curvePath.setPoint2(transform.position, destination);
        timecount = 0;
        switchState(State.FLY);
    }

    /// <summary>
    /// HIT plays once so updateHitState can wait for its end; FLY and DISCONNECT keep the current
    /// animation.
    /// </summary>
    void switchState(State newstate)
    {
        switch (newstate)
        {
            case State.NORMAL:
                setAnim("LadyBug" + mCurrentLevel, true, 0);
                resetAnimation(true);
                break;
            case State.HIT:
                Singleton<SoundController>.Instance.playSound((int)SNDConfig.IDs.LADYBUG_HIT);
                setAnim("LadyBug_Hit", false, 0);
                resetAnimation(true);
                break;
            default:
                break;
        }
        this.state = newstate;
    }

    // Update is called once per frame
    void Update()
    {
        System.Action action = this.actions[(int)this.state];
        if (action != null)
            action();
    }

    void updateHitState()
    {
        if (IsEndOfAnimation())
        {
            switchState(State.NORMAL);
        }
    }

    void updateFlyState()
    {
        // Halving the frame time makes the whole curve take about two seconds.
        timecount += Time.smoothDeltaTime / 2;
        Vector3 point2 = curvePath.CalculateBezierPoint(timecount);
        // The direction is taken before the move, and 90 is subtracted so the sprite's local up
        // axis, rather than its x axis, points along the path.
        Vector3 dir = point2 - transform.position;
        float rot_z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        transform.localRotation = Quaternion.Euler(0f, 0f, rot_z - 90);
        transform.position = point2;
        if (timecount >= 1)
        {
            free();
        }
    }
}
