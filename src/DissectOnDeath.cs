/*
 * Once the player's health reaches zero or below, disables every 2D joint in its children one
 * time, so the ragdoll falls apart.
 */
using UnityEngine;

public class DissectOnDeath : MonoBehaviour
{
	private Person.Player health;

	private bool end;

	private void Start()
	{
		health = GetComponent<Person.Player>();
	}

	private void Update()
	{
		if (health.health <= 0f && !end)
		{
			end = true;
			Joint2D[] componentsInChildren = GetComponentsInChildren<Joint2D>();
			foreach (Joint2D joint2D in componentsInChildren)
			{
				joint2D.enabled = false;
			}
		}
	}
}
