/*
 * A placed fish bowl that holds food. It copies its position and garden into a serializable prop
 * for saving, removes itself once its food runs out, and can fly back to the shared food bowl to
 * hand over the food it still has. Load restores a bowl from a saved prop, and Save adds the prop
 * to the player's list for the current garden scene. ReturnInventory starts a tween, and the
 * tween's completion adds the food to the shared bowl. The canDestroy flag keeps the empty-bowl
 * cleanup in Update from acting on a bowl that is already flying back.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class FishBowlProp
{
    public int NumOfFood;
    public float PosX;
    public float PosY;
    public float PosZ;
    public int GardenIndex;
}

public class FishBowlBehavior : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public FishBowlProp prop;
    
    private Collider2D bowlCollider;

    public bool canEat = true;
    private bool canDestroy = true;

    /// <summary>
    /// The collider stays off until Start has copied the position and garden into prop.
    /// </summary>
    void Awake()
    {
        bowlCollider = GetComponent<Collider2D>();
        bowlCollider.enabled = false;

    }

    void Start()
    {
        // Lower bowls draw in front: y = 2 gives (10 − 2) × 100 = 800, while y = 3 gives 700.
        spriteRenderer.sortingOrder = (int) ((10f - transform.position.y)*100);
        prop.PosX = transform.position.x;
        prop.PosY = transform.position.y;
        prop.PosZ = transform.position.z;
        canDestroy = true;
        if (MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden != null)
        {
            prop.GardenIndex = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mIndex;
        }
        
        bowlCollider.enabled = true;
    }

    void Update()
    {
        // An empty bowl is hidden at once and destroyed 0.1 s later.
        if (prop.NumOfFood <= 0 && canDestroy)
        {
            gameObject.SetActive(false);
            Destroy();
        }
    }

    private void Destroy()
    {
        Destroy(gameObject, 0.1f);
    }

    /// <summary>
    /// prop becomes the given object itself, so later changes to NumOfFood and the position writes
    /// in Start land in that saved object.
    /// </summary>
    public void Load (FishBowlProp fishBowlProp)
    {
        prop = fishBowlProp;
        transform.position = new Vector3(prop.PosX, prop.PosY, prop.PosZ);
    }

    /// <summary>
    /// Adds prop at most once per list, comparing by reference. Any scene other than the two garden
    /// scenes saves nothing.
    /// </summary>
    public void Save()
    {
        Scene scene = SceneManager.GetActiveScene();
        if(scene.name == "State_Simulation")
        {
            if (!PlayerData.Current.fishBowls.Contains(prop))
            {
                PlayerData.Current.fishBowls.Add(prop);
            }
        }
        else if(SceneManager.GetActiveScene().name == "State_Simulation_Sky")
        {
            if (!PlayerData.Current.fishBowlsSkyGarden.Contains(prop))
            {
                PlayerData.Current.fishBowlsSkyGarden.Add(prop);
            }
        }
    }
    
    /// <summary>
    /// Repeat calls do nothing once a return has started. Clearing canDestroy stops Update from
    /// removing the bowl during the 0.8 s flight.
    /// </summary>
    public void ReturnInventory()
    {
        if (!canDestroy)
        {
            return;
        }
        canEat = false;
        canDestroy = false;
        bowlCollider.enabled = false;
        Vector3 endPos = MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.transform.position;
        spriteRenderer.transform.localPosition = Vector3.zero;
        spriteRenderer.sortingLayerName = "items";

        transform.DOMove(endPos, 0.8f).SetEase(Ease.InBack).OnComplete(OnReturnComplete);
        transform.DOScale(1.4f,0.5f);
    }

    /// <summary>
    /// Adds the remaining food to the shared bowl, refreshes its number, then destroys this bowl.
    /// </summary>
    private void OnReturnComplete()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.foods += prop.NumOfFood;
        MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.UpdateFoodNumber(MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.foods);
        Destroy(gameObject);
    }
}
