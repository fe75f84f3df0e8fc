/*
 * Once the player's health reaches zero or below, disables every 2D joint in its children one
 * time, so the ragdoll falls apart.
 */
using UnityEngine;

public class DissectOnDeath : MonoBehaviour
{
	private Person.Player player;

	private bool end;

	private void Start()
	{
		player = GetComponent<Person.Player>();
	}

	private void Update()
	{
		if (player.health <= 0f && !end)
		{
			end = true;
			foreach (Joint2D joint2D in GetComponentsInChildren<Joint2D>())
			{
				joint2D.enabled = false;
			}
		}
	}
}
