/*
 * Loops a SpriteRenderer through sprites, one frame every frameTime seconds, for as long as the
 * object is enabled.
 */
using System.Collections;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public Sprite[] sprites;

	public float frameTime;

	private SpriteRenderer rend;

	private void Awake()
	{
		rend = GetComponent<SpriteRenderer>();
	}

	private void OnEnable()
	{
		StartCoroutine(Animation());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	private IEnumerator Animation()
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			if (rend.enabled)
			{
				rend.sprite = sprites[i];
			}
			yield return new WaitForSeconds(frameTime);
		}
		// While the renderer is disabled, frames are skipped but timing goes on. If it is disabled
		// at the end of a pass, the loop stops until the object is re-enabled.
		if (rend.enabled)
		{
			yield return StartCoroutine(Animation());
		}
	}
}
