/*
 * On the master client, watches the first two GunPosition components found. Whenever both hold the
 * same gun rigidbody, it tells every client to make both players drop it. The pair is picked again
 * on each "allTargets" message.
 */
using Photon.Pun;
using UnityEngine;

public class TwoPlayerGunFix : MonoBehaviour
{
	internal GunPosition p1Gun;

	internal GunPosition p2Gun;

	private void Update()
	{
		if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient && p1Gun != null && p2Gun != null && p1Gun.gunRB != null && p2Gun.gunRB != null && p1Gun.gunRB.gameObject == p2Gun.gunRB.gameObject)
		{
			// Update runs every frame, so both RPCs repeat each frame until the two guns differ.
			p1Gun.photonView.RPC("DropGunOnPunch", RpcTarget.All, true);
			p2Gun.photonView.RPC("DropGunOnPunch", RpcTarget.All, true);
		}
	}

	private void SetGuns()
	{
		// The order returned decides p1 and p2, and extra entries are ignored. If fewer than two
		// are found, the missing field keeps its earlier value.
		GunPosition[] guns = Object.FindObjectsOfType<GunPosition>();
		for (int i = 0; i < guns.Length; i++)
		{
			if (i == 0)
			{
				p1Gun = guns[i];
			}
			else if (i == 1)
			{
				p2Gun = guns[i];
			}
		}
	}

	private void OnEnable()
	{
		Messenger.AddListener("allTargets", SetGuns);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("allTargets", SetGuns);
	}
}
