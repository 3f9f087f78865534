/*
 * Frame-by-frame sprite animation that loops through sprites every speed seconds.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {
	#region references
	public Sprite[] sprites;
    #endregion

    #region properties
    SpriteRenderer spriteRenderer;
	public float speed = 0.3f;
	float timer;
	int index;
	#endregion
	#region methods
	public void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	// Update is called once per frame
	public void Update () {
		timer += Time.deltaTime;
		if (timer >= speed)
		{
			// Setting timer to 0 drops any overshoot past speed.
			timer = 0;
			// The index wraps, so with 4 sprites index 3 goes to 0. sprites must not be empty, and
			// the first change shows index 1.
			index = (index + 1) % sprites.Length;
			spriteRenderer.sprite = sprites[index];
		}
	}
	#endregion
}
