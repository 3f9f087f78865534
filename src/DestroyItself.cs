/*
 * Helpers for animation events that remove or hide an effect.
 */
using UnityEngine;

public class DestroyItself : MonoBehaviour {

	/// <summary>
	/// Destroy and Hide act on the parent object when there is one, so a child sprite can remove
	/// its whole effect; otherwise they act on this object.
	/// </summary>
	public void Destroy () {
        if (transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Hide()
    {
        if (transform.parent != null)
        {
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike Hide, this always deactivates only this object.
    /// </summary>
    public void Deactive()
    {
        transform.gameObject.SetActive(false);
    }
}
