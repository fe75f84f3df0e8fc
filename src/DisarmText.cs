/*
 * Caches the local player once it exists, then hides this object as soon as that player is holding
 * a gun.
 */
using UnityEngine;

public class DisarmText : MonoBehaviour
{
	private Person.Player pl;

	private void Update()
	{
		if (Person.Player.LocalPlayerInstance != null && pl == null)
		{
			pl = Person.Player.LocalPlayerInstance.GetComponent<Person.Player>();
		}
		if (!(pl == null) && !(pl.gunPos.gunRB == null) && base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
