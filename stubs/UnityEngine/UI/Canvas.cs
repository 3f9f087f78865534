// Stand-in for Unity's UnityEngine.Canvas, CanvasGroup and UI.GraphicRaycaster (engine stand-in):
// they hold their settings; Selectable.IsInteractable reads CanvasGroup.interactable.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
