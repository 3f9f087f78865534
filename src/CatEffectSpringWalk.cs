/*
 * Spawns a trail of flower sprites around a cat for the spring-walk effect. Awake reads the effect
 * length from the game model and fills a pool of poolSize inactive flowers under this object. The
 * caller then starts _ShowEffect as a coroutine with the cat. It moves pooled flowers one at a
 * time to the cat until the summed delays reach that length. End destroys the effect together with
 * its pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CatEffectSpringWalk : CatEffectAnimator
{
    #region references
    public GameObject flowerEffectPrefab;
    public List<GameObject> listFlower;
    #endregion

    List<EffectFlowerBehaviour> listFlowerBehaviour = new List<EffectFlowerBehaviour>();

    float duration;
    public int poolSize = 35;
    public override void End()
    {
        Destroy(gameObject);
    }

    void Awake ()
    {
        duration = GameModel.Instance.effectDuration["SPRING_WALK"];
        // Each flower goes into listFlower, and its child EffectFlowerBehaviour goes into
        // listFlowerBehaviour at the same index. The two lists only stay aligned if listFlower
        // starts empty, because _ShowEffect reads both with the same i.
        for (int k = 0; k < poolSize; k++)
        {
            GameObject flower = Instantiate(flowerEffectPrefab);
            flower.transform.SetParent(transform);
            flower.transform.localScale = Vector3.one;
            listFlower.Add(flower);
            EffectFlowerBehaviour flowerBehav = flower.GetComponentInChildren<EffectFlowerBehaviour>();
            listFlowerBehaviour.Add(flowerBehav);
            flower.SetActive(false);
        }
    }

    public  IEnumerator _ShowEffect(MeowBehaviour  meow,GameObject springCatEffect)
    {
        float timer = 0;
        while(timer < duration)
        {
            float timeCooldown;
            // Running-type states drop a flower every 0.2 s and all other states every 0.5 s. The
            // delay is chosen once per pass over the pool, not once per flower.
            if (meow.meowState == MeowState.RunForLife || meow.meowState == MeowState.RunAway
                || meow.meowState == MeowState.RunToTarget || meow.meowState == MeowState.ChiliRun
                || meow.meowState == MeowState.RunAround || meow.meowState == MeowState.Follow
                || meow.meowState == MeowState.Chase)
            {
                timeCooldown = 0.2f;
            }
            else
            {
                timeCooldown = 0.5f;
            }
            // In resting states the coroutine waits one frame before going on to the pass.
            if (meow.meowState == MeowState.Sleep || meow.meowState == MeowState.Dare 
                || meow.meowState == MeowState.Eating || meow.meowState == MeowState.Stand
                || meow.meowState == MeowState.Starving || meow.meowState == MeowState.Waiting)
            {
                yield return null;
            }

            // Duration is only checked between passes, so a pass always runs to the end: 35
            // flowers at 0.5 s add 17.5 s to timer in one pass. Flowers are reused in list order.
            for (int i = 0; i < listFlower.Count; i++)
            {
                timer += timeCooldown;
                yield return new WaitForSeconds(timeCooldown);
                GameObject flower = listFlower[i];
                flower.SetActive(true);
                // Places the flower at a random offset within one unit of the cat's current
                // position.
                flower.transform.position = meow.transform.position + Random.insideUnitCircle.ToVector3();
                listFlowerBehaviour[i].Reset();
            }
        }
    }
}
