/*
 * Aura on a cat that pulls other cats into its exotic-effect state. OnTriggerEnter2D takes cats
 * from the same garden that are not dirty and queues each of them once. A coroutine per cat then
 * waits until that cat is free and switches it to MeowUnderExoticState, aimed at the aura's owner.
 * releaseCatsUnderExotic ends all of this. It stops the pending coroutines, clears the flags,
 * returns each cat's effect object to the pool and empties both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExoticAura : MonoBehaviour
{
    #region properties
    private List<MeowBehaviour> catUnderEffect;
    private List<MeowBehaviour> catWaitingToCall;
    #endregion

    void Start()
    {
        catUnderEffect = new List<MeowBehaviour>();
        catWaitingToCall = new List<MeowBehaviour>();
    }

    /// <summary>
    /// Polls every 0.5 s while the cat is busy, quiet or already under an exotic effect. After that
    /// it adds the cat only if it is not already listed.
    /// </summary>
    IEnumerator ReCallUnderExoticEffect(MeowBehaviour otherCat)
    {
        while (otherCat.meowState == MeowState.ChiliRun || otherCat.meowState == MeowState.Sleep ||
            otherCat.meowState == MeowState.Dance || otherCat.meowState == MeowState.Starving ||
            otherCat.underExoticEffect || otherCat.IsQuiet || otherCat.meowState == MeowState.EatCandy)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (!catUnderEffect.Contains(otherCat))
        {
            catUnderEffect.Add(otherCat);
            otherCat.underExoticEffect = true;
            // The owning cat is this object's grandparent, so the aura must sit two levels below
            // it.
            otherCat.target = transform.parent.parent;
            otherCat.GetStateMachine().ChangeState<MeowUnderExoticState>();
        }

        yield break;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag != "cat")
            return;
        MeowBehaviour otherCat = col.gameObject.GetComponent<MeowBehaviour>();
        MeowBehaviour meowBehav = transform.parent.parent.GetComponent<MeowBehaviour>();
        // If the owner has no MeowBehaviour, the garden check is skipped and any cat is accepted.
        if (meowBehav!=null && meowBehav.meowProperties.gardenIndex != otherCat.meowProperties.gardenIndex)
            return;

        if (otherCat.IsDirtyTime) {
            return;
        }
        // A cat stays in catWaitingToCall after its coroutine ends, so it is not queued again
        // until releaseCatsUnderExotic clears the list.
        if (!catWaitingToCall.Contains(otherCat))
        {
            catWaitingToCall.Add(otherCat);
            StartCoroutine(ReCallUnderExoticEffect(otherCat));
        }
    }

    public void releaseCatsUnderExotic()
    {
        // Stopping the coroutines first means no waiting cat can be switched after the release.
        StopAllCoroutines();
        for (int i = 0; i < catUnderEffect.Count; i++)
        {
            catUnderEffect[i].underExoticEffect = false;
            if (catUnderEffect[i].underExoticEffectObject != null)
            {
                EffectPool.Instance.returnToPool(catUnderEffect[i].underExoticEffectObject, EffectPool.effectsIndex.underExotic);
            }
            catUnderEffect[i].underExoticEffectObject = null;
        }
        catUnderEffect.Clear();
        catWaitingToCall.Clear();
    }
}
