/*
 * Stretches and turns a UI bar every frame so that it spans from the from rect to the to rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickLine : MonoBehaviour
{

	public RectTransform from, to, thisRect;
	Image im;

	void Start()
	{
		im = thisRect.GetComponent<Image>();
	}

	// Update is called once per frame
	void Update()
	{
		// The world-space distance is divided by the canvas's x scale to get canvas units. For
		// example, points 200 world units apart on a canvas scaled 2 give a width of 100.
		var magn = Vector2.Distance(to.position, from.position) / im.canvas.transform.localScale.x;

		thisRect.sizeDelta = new Vector2(Mathf.Abs(magn), thisRect.sizeDelta.y);
		// The bar's local x axis is turned to point from from toward to.
		thisRect.localRotation = Quaternion.FromToRotation(Vector3.right, to.position - from.position);
	}
}
