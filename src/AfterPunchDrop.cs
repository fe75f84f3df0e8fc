/*
 * Logs tutorial step 17 to analytics each time the sibling GunController raises AfterPunchDrop.
 */
using UnityEngine;

public class AfterPunchDrop : MonoBehaviour
{
	private void Start()
	{
		GetComponent<GunController>().AfterPunchDrop += Drop;
	}

	private void Drop()
	{
		AnalyticsModuleManager.instance?.devToDev.LogTutorialStep(17);
	}
}
