/*
 * A card tile that tells a tap from a drag. A release after less than 0.2 s of dragging counts as
 * a tap: it plays the Pressed animation and selects the card through eCardsManager. Every release
 * resets both the timer and the drag flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class eCardsTem : MonoBehaviour {
	[Tooltip("The image renderer from card!")] public Image UIImage;
	public Color CardColor;
	private Animator _animator;
	public bool IsHaveMission;
	public string DefaultText;
	// Use this for initialization
	void Start () {
        _animator = GetComponent<Animator>();
    }

	public void ChangeImage(Sprite sprite, Color color)
	{
		UIImage.sprite = sprite;
		CardColor = color;
	}

	bool _isDragging;
	float _timeCount;

	public void OnMouseUpAsButton()
	{
        if (!_isDragging)
        {
            _animator.Play("Pressed");
            eCardsManager.Instance.DoSelectCard(this);
        }

		_timeCount = 0;
        _isDragging = false;
    }
	
	void OnMouseDrag()
	{
		_timeCount += Time.deltaTime;
		if (_timeCount > .2f)
		{
			_isDragging = true;
		}
	}
}
