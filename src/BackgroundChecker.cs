/*
 * Sets an image's sprite by the screen's width-to-height ratio. From 4:3 up to below 16:9 it uses
 * the tablet sprite, from 16:9 up to below 7:3 the wide sprite, and anything else, including below
 * 4:3, the ultra-wide sprite. For example, 2340x1080 is about 2.17, so it is wide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BackgroundChecker
{
	[SerializeField]
	private Image controlledImage;

	[SerializeField]
	private Sprite TabletSprite;

	[SerializeField]
	private Sprite WideSprite;

	[SerializeField]
	private Sprite UltraWideSprite;

	internal void CheckAndSet()
	{
		if (GetAspect() >= 1.3333334f && GetAspect() < 1.7777778f)
		{
			controlledImage.sprite = TabletSprite;
		}
		else if (GetAspect() >= 1.7777778f && GetAspect() < 2.3333333f)
		{
			controlledImage.sprite = WideSprite;
		}
		else
		{
			controlledImage.sprite = UltraWideSprite;
		}
	}

	private float GetAspect()
	{
		return (float)Screen.width / (float)Screen.height;
	}
}
