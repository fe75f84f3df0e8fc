/*
 * Death sequence for a tutorial Player, run once when health reaches zero. It stops the listed
 * particle systems and makes every child rigidbody heavier and more damped with its hinge off. It
 * also disables spring joints and enables a camera. After two real-time seconds it broadcasts
 * "winPanel" with false.
 */
using System.Collections;
using Cinemachine;
using Person;
using UnityEngine;

public class HealthTutor2 : MonoBehaviour
{
	public ParticleSystem[] systems;

	private Player player;

	public CinemachineVirtualCamera cam;

	private bool dead;

	private void Start()
	{
		player = GetComponent<Player>();
	}

	private void Update()
	{
		if (!dead && player.health <= 0f)
		{
			DisableSystems();
			ChangeRb(GetComponentsInChildren<Rigidbody2D>());
			ChangeSprings(GetComponentsInChildren<SpringJoint2D>());
			cam.enabled = true;
			dead = true;
			StartCoroutine(EndMessage());
		}
	}

	private void DisableSystems()
	{
		foreach (ParticleSystem particleSystem in systems)
		{
			particleSystem.Stop();
		}
	}

	private IEnumerator EndMessage()
	{
		// Realtime waiting keeps counting even while Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(2f);
		Messenger<bool>.Broadcast("winPanel", false);
	}

	private void ChangeRb(Rigidbody2D[] bodies)
	{
		foreach (Rigidbody2D rigidbody2D in bodies)
		{
			// Setting gravity 5, mass 2 and drag 2 while switching off the body's hinge makes each
			// limb drop away on its own and settle quickly.
			rigidbody2D.gravityScale = 5f;
			rigidbody2D.mass = 2f;
			rigidbody2D.angularDrag = 2f;
			rigidbody2D.drag = 2f;
			HingeJoint2D hinge = rigidbody2D.GetComponent<HingeJoint2D>();
			if (hinge != null)
			{
				hinge.enabled = false;
			}
		}
	}

	private void ChangeSprings(SpringJoint2D[] springs)
	{
		foreach (SpringJoint2D springJoint2D in springs)
		{
			// The null check skips entries that are gone by the time the loop reaches them.
			if (springJoint2D != null)
			{
				springJoint2D.enabled = false;
			}
		}
	}
}
