/*
 * Shows three sleep sprites one after another at 0.3 s steps, then stays until End destroys it.
 */
using UnityEngine;

public class CatEffectSleep : CatEffectAnimator
{
    #region references
    public GameObject sleep1;
    public GameObject sleep2;
    public GameObject sleep3;
    #endregion
    public override void End()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        sleep1.SetActive(true);
        // Invoke finds the method by its name string, so renaming EnableSleep2 or EnableSleep3
        // breaks the chain without a compile error; sleep3 shows 0.6 s after Start.
        Invoke("EnableSleep2",0.3f);
    }
    void EnableSleep2()
    {
        sleep2.SetActive(true);
        Invoke("EnableSleep3", 0.3f);
    }
    void EnableSleep3()
    {
        sleep3.SetActive(true);
    }
}
