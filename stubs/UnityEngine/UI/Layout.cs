// Stand-in for Unity's UnityEngine.UI layout (engine stand-in): LayoutGroup, HorizontalLayoutGroup
// and GridLayoutGroup (they place their active children's anchoredPosition each LateUpdate, top-left
// first), ContentSizeFitter (does nothing) and ScrollRect (holds its velocity).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		protected List<RectTransform> Children()
		{
			var list = new List<RectTransform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				RectTransform rt = transform.GetChild(i) as RectTransform;
				if (rt != null && rt.gameObject.activeSelf) list.Add(rt);
			}
			return list;
		}
		public abstract void SetLayout();
		void LateUpdate() { SetLayout(); }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		protected void Line(bool horizontal)
		{
			float at = horizontal ? m_Padding.left : m_Padding.top;
			foreach (RectTransform c in Children())
			{
				// Placed from padding and the running sum of sizeDelta and spacing only; Unity
				// also adds size times pivot and sets each child's anchors to the top left.
				c.anchoredPosition = horizontal ? new Vector2(at, -m_Padding.top) : new Vector2(m_Padding.left, -at);
				at += (horizontal ? c.sizeDelta.x : c.sizeDelta.y) + spacing;
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { public override void SetLayout() { Line(true); } }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount = 2;
		public override void SetLayout()
		{
			List<RectTransform> cells = Children();
			int columns;
			if (constraint == Constraint.FixedColumnCount) columns = Mathf.Max(1, constraintCount);
			else if (constraint == Constraint.FixedRowCount) columns = Mathf.Max(1, Mathf.CeilToInt(cells.Count / (float)Mathf.Max(1, constraintCount)));
			else
			{
				RectTransform self = transform as RectTransform;
				float width = self != null ? self.sizeDelta.x - m_Padding.left - m_Padding.right : 0;
				columns = Mathf.Max(1, Mathf.FloorToInt((width + spacing.x) / (cellSize.x + spacing.x)));
			}
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i].sizeDelta = cellSize;
				cells[i].anchoredPosition = new Vector2(m_Padding.left + (i % columns) * (cellSize.x + spacing.x),
					-m_Padding.top - (i / columns) * (cellSize.y + spacing.y));
			}
		}
	}

	/// <summary>
	/// Unity's fitter resizes its RectTransform to the preferred size; this one does nothing.
	/// </summary>
	public class ContentSizeFitter : UIBehaviour { }

	public class ScrollRect : UIBehaviour
	{
		public Vector2 velocity;
		public void StopMovement() { velocity = Vector2.zero; }
	}
}
