/*
 * Fires the "start" trigger on every listed animator so each one replays.
 */
using UnityEngine;

public class BoxAnimReset : MonoBehaviour
{
	public Animator[] animators;

	public void ResetAnims()
	{
		for (int i = 0; i < animators.Length; i++)
		{
			animators[i].SetTrigger("start");
		}
	}
}
