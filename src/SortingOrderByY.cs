/*
 * Keeps an object upright and orders its renderers by height so lower objects are drawn in front.
 */
using UnityEngine;

public class SortingOrderByY : MonoBehaviour
{

	public SpriteRenderer[] listRenderer;
    public MeshRenderer mesh;
    void Update()
	{
        transform.rotation = Quaternion.identity;

		for (int i = 0; i < listRenderer.Length; i++)
		{
			// Order is (10 − y) × 100 cut to an integer, plus the array index: at y 2.5 the
			// renderers get 750, 751 and so on. The mesh gets base + 1.
			listRenderer [i].sortingOrder = (int)((10 - transform.position.y) * 100) + i;
		}
        if (mesh != null)
        {
            mesh.sortingOrder = (int)((10 - transform.position.y) * 100) + 1;
        }
	}
}
