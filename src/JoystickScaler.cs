/*
 * Scale resizes each big rect to a square whose side is screen width divided by scale, and each
 * handle to half that, keeping pivots. For example, a 1080-pixel-wide screen with scale 4 gives
 * 270 and 135.
 */
using UnityEngine;

[ExecuteInEditMode]
public class JoystickScaler: MonoBehaviour {

	public RectTransform[] bigRects, handles;

	public float scale;

	public void Scale()
	{
		foreach (RectTransform r in bigRects)
		{
			Vector2 pivots = r.pivot;
			r.sizeDelta = new Vector2(Screen.width * (1 / scale), Screen.width * (1 / scale));
			r.pivot = pivots;
		}

		foreach (RectTransform r in handles)
		{
			Vector2 pivots = r.pivot;
			r.sizeDelta = new Vector2(Screen.width * (1 / scale)/2, Screen.width * (1 / scale)/2);
			r.pivot = pivots;
		}
	}
}
