/*
 * Flower sprite for the spring-walk trail that picks a random sprite from its set.
 */
using UnityEngine;

public class EffectFlowerBehaviour : MonoBehaviour
{
    #region reference
    public Sprite[] sprites;
    public SpriteRenderer mRenderer;
    public Animator animator;
    #endregion
    #region init
    private void Start()
    {
        // Unity's integer Random.Range excludes the upper bound, so any index of sprites can be
        // chosen; sprites must not be empty.
        mRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }
    #endregion
    #region update
    // Update is called once per frame
    void Update ()
    {
    }
    #endregion
    #region method
    /// <summary>
    /// OnHide and OnRandomSprite take no arguments, so animation events can call them.
    /// </summary>
    public void OnHide()
    {
        gameObject.SetActive(false);
    }

    public void OnRandomSprite()
    {
        mRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }

    public void Reset()
    {
        
    }
    #endregion    
}
