/*
 * Once, in Awake, sorts the screen ratio into the same tablet, wide and ultra-wide bands. For each
 * ObjectsHolder it shows the variant that matches and hides the others. Null variants are skipped,
 * so a holder may fill in only some of them. Layouts are not changed again if the screen later
 * resizes.
 */
using UnityEngine;

public class ScreenFormatUI : MonoBehaviour
{
	public ObjectsHolder[] objects;

	private void Awake()
	{
		// Examples: 1024x768 is 1.33, so tablet. 1920x1080 is 1.78, so wide. 2560x1080 is about
		// 2.37, so ultra-wide. Portrait ratios fall below 4:3 and end up ultra-wide.
		float screenRatio = (float)Screen.width / (float)Screen.height;
		if (screenRatio >= 1.3333334f && screenRatio < 1.7777778f)
		{
			SetTablet();
		}
		else if (screenRatio >= 1.7777778f && screenRatio < 2.3333333f)
		{
			SetWide();
		}
		else
		{
			SetUltraWide();
		}
	}

	private void SetTablet()
	{
		foreach (ObjectsHolder objectsHolder in objects)
		{
			if (objectsHolder.tablet != null)
			{
				objectsHolder.tablet.SetActive(true);
			}
			if (objectsHolder.wide != null)
			{
				objectsHolder.wide.SetActive(false);
			}
			if (objectsHolder.ultraWide != null)
			{
				objectsHolder.ultraWide.SetActive(false);
			}
		}
	}

	private void SetWide()
	{
		foreach (ObjectsHolder objectsHolder in objects)
		{
			if (objectsHolder.tablet != null)
			{
				objectsHolder.tablet.SetActive(false);
			}
			if (objectsHolder.wide != null)
			{
				objectsHolder.wide.SetActive(true);
			}
			if (objectsHolder.ultraWide != null)
			{
				objectsHolder.ultraWide.SetActive(false);
			}
		}
	}

	private void SetUltraWide()
	{
		foreach (ObjectsHolder objectsHolder in objects)
		{
			if (objectsHolder.tablet != null)
			{
				objectsHolder.tablet.SetActive(false);
			}
			// A holder with no ultraWide object shows its wide variant instead, so wide also
			// serves as the ultra-wide layout.
			if (objectsHolder.ultraWide != null)
			{
				if (objectsHolder.wide != null)
				{
					objectsHolder.wide.SetActive(false);
				}
				if (objectsHolder.ultraWide != null)
				{
					objectsHolder.ultraWide.SetActive(true);
				}
			}
			else if (objectsHolder.wide != null)
			{
				objectsHolder.wide.SetActive(true);
			}
		}
	}
}
