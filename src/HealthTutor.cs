/*
 * Reacts once when a tutorial character's Health reaches zero. It logs step 4 or step 8 depending
 * on the tutorial scene, and swaps the follow camera for the death camera. It also hides this
 * arrow, shows the next one and starts the wall. OnDisable repeats the camera and arrow swap, but
 * not the log or the wall, so disabling the object moves the tutorial on in the same way.
 */
using Cinemachine;
using Ragdoll.HealthSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthTutor : MonoBehaviour
{
	public GameObject thisArrow;

	public GameObject nextArrow;

	public CinemachineVirtualCamera followCam;

	public CinemachineVirtualCamera deathCam;

	public TutorialWallAnim wall;

	private Health player;

	private bool dead;

	private void Start()
	{
		player = GetComponent<Health>();
	}

	private void Update()
	{
		// dead makes this branch run once, even though health stays at or below zero on later
		// frames.
		if (player.health <= 0f && !dead)
		{
			if (SceneManager.GetActiveScene().name == "Tutorial 1")
			{
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(4);
			}
			if (SceneManager.GetActiveScene().name == "Tutorial 2")
			{
				AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(8);
			}
			if (followCam != null)
			{
				followCam.enabled = false;
			}
			if (deathCam != null)
			{
				deathCam.enabled = true;
			}
			if (thisArrow != null)
			{
				thisArrow.SetActive(false);
			}
			if (nextArrow != null)
			{
				nextArrow.SetActive(true);
			}
			if (wall != null)
			{
				wall.move = true;
			}
			dead = true;
		}
	}

	/// <summary>
	/// This runs whether or not the death branch already ran, so it gives the same camera and arrow
	/// state either way.
	/// </summary>
	private void OnDisable()
	{
		if (followCam != null)
		{
			followCam.enabled = false;
		}
		if (deathCam != null)
		{
			deathCam.enabled = true;
		}
		if (thisArrow != null)
		{
			thisArrow.SetActive(false);
		}
		if (nextArrow != null)
		{
			nextArrow.SetActive(true);
		}
	}
}
