using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One cell of the map editor's grid (row, column). A tap paints it with the editor's current tool,
/// the selected tile or an eraser, and the cell's Image shows the tile it now holds.
/// </summary>
public class GridContents : MonoBehaviour, IPointerClickHandler
{
	private int row;
	private int column;
	private MapsEditor editor;

	public void Init(int row, int column, MapsEditor editor)
	{
		this.row = row;
		this.column = column;
		this.editor = editor;
		gameObject.name = "Grid_" + row + "_" + column;
	}

	/// <summary>
	/// Shows the tile the editor's shown layer holds for this cell.
	/// </summary>
	public void UpdateSprite()
	{
		if (editor != null)
			Show(editor.UpdateSprite(row, column));
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (editor != null)
			Show(editor.GetSprite(row, column));
	}

	private void Show(Sprite sprite)
	{
		Image image = GetComponent<Image>();
		if (image == null)
			return;
		image.sprite = sprite;
		image.enabled = sprite != null;
	}
}
