/*
 * MonoBehaviour component whose Start method is empty, so it adds no behaviour.
 */
using UnityEngine;

public class CurrentClothPanelBehaviour : MonoBehaviour
{
	void Start()
	{
	}
}
