// Stand-in for EnhancedUI.EnhancedScroller (plain): a list view that asks its delegate for cells.
// src/ only imports the namespace. Headless, ReloadData builds every cell view at once, in order,
// under the scroller (no recycling, nothing scrolls).
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public int dataIndex, cellIndex;
	}

	public class EnhancedScroller : MonoBehaviour
	{
		public IEnhancedScrollerDelegate Delegate;
		readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();

		public void ReloadData(float scrollPositionFactor = 0f)
		{
			foreach (var c in cells) if (c != null) Destroy(c.gameObject);
			cells.Clear();
			if (Delegate == null) return;
			int n = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < n; i++)
			{
				var cell = Delegate.GetCellView(this, i, i);
				if (cell == null) continue;
				cell.dataIndex = i; cell.cellIndex = i;
				cell.transform.SetParent(transform, false);
				cells.Add(cell);
			}
		}
	}
}
