/*
 * When enabled, fires the PanelBottom animator trigger if only the bottom panel is showing, and
 * fires the PanelMessage trigger in every other case.
 */
using UnityEngine;

public class BotPanelBehaviour : MonoBehaviour
{
    public GameObject PanelBottom;
    public GameObject PanelMessage;
    Animator _animator;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        if (PanelBottom.activeSelf && !PanelMessage.activeSelf)
        {
            _animator.SetTrigger("PanelBottom");
        }
        else
        {
            _animator.SetTrigger("PanelMessage");
        }
    }
}
