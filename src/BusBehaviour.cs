using System.Collections;
using UnityEngine;

/// <summary>
/// A bus at the bus stop carrying one match-3 level (busProperties). A tap on it (GroundMove
/// calls enable) opens BusInfo with that level and turns the touches on all buses off; enable on
/// a bus whose touch is off (the bus info closed) only turns it back on. A bus still on its way
/// (BusProperties.IsProcessing) shows its countdown and does not open.
/// </summary>
public class BusBehaviour : MonoBehaviour
{
	public const string IDLE_ANIM = "Idle";

	public TextMesh txtCountDown;
	[HideInInspector] public BusProperties busProperties;

	private bool touchable = true;

	public void Init(BusProperties properties)
	{
		busProperties = properties;
		name = "Bus" + properties.index;
		txtCountDown.gameObject.SetActive(false);
		if (properties.IsProcessing)
		{
			StartCountDown();
		}
	}

	public void ReloadAnim()
	{
		SpineAnimationBehaviour anim = GetComponentInChildren<SpineAnimationBehaviour>();
		if (anim != null)
		{
			anim.Init();
			anim.setAnim(IDLE_ANIM, true);
		}
	}

	public void StartCountDown()
	{
		StopAllCoroutines();
		StartCoroutine(CountDown());
	}

	private IEnumerator CountDown()
	{
		txtCountDown.gameObject.SetActive(true);
		string hours = string.Empty, minutes = string.Empty, seconds = string.Empty;
		while (busProperties.IsProcessing)
		{
			GameUtils.formatTimeHHMM(busProperties.timeToRefresh - GameUtils.getCurrentTimeSecond(), ref hours, ref minutes, ref seconds);
			txtCountDown.text = hours + ":" + minutes + ":" + seconds;
			yield return new WaitForSeconds(1f);
		}
		txtCountDown.gameObject.SetActive(false);
		ReloadAnim();
	}

	public void enable()
	{
		if (!touchable)
		{
			touchable = true;
			return;
		}
		if (busProperties == null || busProperties.IsProcessing)
		{
			return;
		}

		Singleton<SoundController>.Instance.playButtonSound();
		SimulationInstanceBehaviour simulation = SimulationInstanceBehaviour.Instance;
		simulation.disableTouchAllBus();
		if (simulation.IsInFirstTimesTutorial)
		{
			simulation.IsFinishFirstTimesTutorialHandTouch = true;
		}
		else
		{
			simulation.hideUI();
		}
		simulation.busInfo.enable();
		simulation.busInfo.Show(busProperties);
	}

	// A tap on the bus itself; it is what reaches the bus while the ground (GroundMove, which passes on the taps that reach it at a
	// bus) is off, as in the first-time tutorial.
	void OnMouseUpAsButton()
	{
		enable();
	}

	public void disable()
	{
		touchable = false;
	}
}
