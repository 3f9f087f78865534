/*
 * The 53 fusion flow is reused with its own animation name and EffectActive54 spheres, which turn
 * each target into a power-4 candy on arrival.
 */
using UnityEngine;

public class EffectFusion54Behaviour : EffectFusion53Behaviour
{

    public override void Awake()
    {
        Init();
        InitAction();
        BoardInstance = BoardBehaviours.Instance;
        // This animation name drives the _appear and _disappear clips chosen in switchState.
        mFusionAnim = "5_GodCat_explode";
        timedelay = 0.1f;
    }

    public override void InitNew(int id, int col, int row)
    {
        if (!isInited)
        {
            Init();
            InitAction();
            BoardInstance = BoardBehaviours.Instance;
            mFusionAnim = "5_GodCat_explode";
            timedelay = 0.1f;
        }
        mID = id;
        mCol = col;
        mRow = row;
        isEffectFinishMove = false;
        HaveSetAlpha = false;
        switchState(State.APPEAR);
    }

    protected override void createEffectSphere(CandyBehaviour candy, int sourcecol, int sourcerow, int targetcol, int targetrow)
    {
        Singleton<SoundController>.Instance.playSound((int)SoundID.COKE);
        // Storing the sphere in the 53-typed list works because EffectActive54Behaviour derives
        // from EffectActive53Behaviour.
        EffectActive54Behaviour tempEffect = EffectController.Instance.retrieveEffectActive54FromPool();
        tempEffect.transform.SetParent(BoardInstance.transform);
        tempEffect.transform.localPosition = BoardInstance.getBoardPositionWithColRow(sourcecol, sourcerow);
        tempEffect.gameObject.SetActive(true);
        tempEffect.InitNew(candy, targetcol, targetrow);
        // The inherited arrival polling and explodeProcess then handle these spheres unchanged.
        effectList.Add(tempEffect);
    }
}
