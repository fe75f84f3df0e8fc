/*
 * On tablet-shaped screens, from 4:3 up to below 16:9, sets the grid's cell height to
 * tabletHeight. Other screens keep the size set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesScale : MonoBehaviour
{
	public GridLayoutGroup grid;

	public float tabletHeight;

	private void Start()
	{
		float screenRatio = (float)Screen.width / (float)Screen.height;
		if (screenRatio >= 1.3333334f && screenRatio < 1.7777778f)
		{
			Vector2 cellSize = grid.cellSize;
			cellSize.y = tabletHeight;
			grid.cellSize = cellSize;
		}
	}
}
