using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cat brings its master a gift box as rare as itself: a bubble shows the box, and when the
/// time is up the box joins the gifts to unbox (PlayerData.rewardAcquired, ids 7, 8, 9).
/// </summary>
public class MeowGiveGiftState : MeowActionState
{
	private const int FIRST_GIFT_ID = 7;
	private RewardType reward;
	private GameObject bubble;

	public MeowGiveGiftState() : base(null, 3f)
	{
	}

	public override void Begin()
	{
		base.Begin();
		context.meowState = MeowState.GiveGift;
		context.DisableSteering();
		context.DisableBody();
		context.setAnim(MeowAnimation.Jump1.ToString(), true);
		reward = (RewardType)((int)context.meowProperties.rate - (int)MeowRate.COMMON);
		bubble = MonoSingleton<EffectPool>.Instance.getFromPool(EffectPool.effectsIndex.talkAlone);
		bubble.transform.SetParent(context.spineBehaviour.transform);
		bubble.transform.position = context.transform.position + Vector3.up * 0.8f;
		bubble.GetComponent<TalkBehaviour>().SetChatGiveGift(reward);
	}

	protected override void TimeUp()
	{
		if (PlayerData.Current.rewardAcquired == null)
		{
			PlayerData.Current.rewardAcquired = new List<int>();
		}
		PlayerData.Current.rewardAcquired.Add(FIRST_GIFT_ID + (int)reward);
		PlayerData.Save();
		base.TimeUp();
	}

	public override void End()
	{
		MonoSingleton<EffectPool>.Instance.returnToPool(bubble, EffectPool.effectsIndex.talkAlone);
	}
}
