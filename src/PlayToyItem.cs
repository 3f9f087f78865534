using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A toy put into the garden from the inventory (prefabs/ai/toy/&lt;id&gt;, named after its id, with
/// the Spine animations &lt;id&gt;_Appear, _Idle and _Disappear): it appears, plays for its time
/// (GameModel.effectDuration[effect]) and goes. The robo mouse and the beach ball roll off when a
/// cat touches them and the cat runs after; a cat that comes to the music box dances; the firework
/// turns the night on over the garden, and its cats dance.
/// </summary>
public class PlayToyItem : ToyItem
{
	public EffectConfig effect;

	private float duration;

	protected override void Start()
	{
		base.Start();
		duration = GameModel.Instance.effectDuration[effect.ToString()];
		if (effect == EffectConfig.FIREWORK)
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.EnableFadeNight(duration);
		}
		playAppearAnim();
	}

	public override void playAppearAnim()
	{
		anim.setAnim(name + app, false);
		StartCoroutine(WaitTillEndAnim(playDurationAnim));
	}

	public override void playDurationAnim()
	{
		anim.setAnim(name + idl, true);
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		yield return new WaitForSeconds(duration);
		playDissapearAnim();
	}

	protected override void playDissapearAnim()
	{
		anim.setAnim(name + dis, false);
		StartCoroutine(WaitTillEndAnim(() => Destroy(gameObject)));
	}

	protected override void toyItemEffect(MeowBehaviour context)
	{
		base.toyItemEffect(context);
		if (effect == EffectConfig.MUSIC_BOX)
		{
			context.GetStateMachine().ChangeState<MeowDanceState>();
		}
		else if (effect != EffectConfig.FIREWORK)
		{
			Vector3 rolledTo = context.garden.RandomPoint();
			transform.DOMove(rolledTo, 1f);
			context.RunTo(rolledTo, () => context.GetStateMachine().ChangeState<MeowStandState>(), 1f, 1.6f);
		}
	}
}
