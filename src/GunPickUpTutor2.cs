/*
 * Tutorial trigger. The first time a collider on layer 31 enters, it enables the camera, swaps the
 * current arrow for the next one and starts the wall moving. Later entries are ignored.
 */
using Cinemachine;
using UnityEngine;

public class GunPickUpTutor2 : MonoBehaviour
{
	public CinemachineVirtualCamera cam;

	public GameObject thisArrow;

	public GameObject nextArrow;

	public TutorialWallAnim wallAnim;

	private bool triggered;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == 31 && !triggered)
		{
			cam.enabled = true;
			if (thisArrow != null)
			{
				thisArrow.SetActive(false);
			}
			if (nextArrow != null)
			{
				nextArrow.SetActive(true);
			}
			if (wallAnim != null)
			{
				wallAnim.move = true;
			}
			triggered = true;
		}
	}
}
