/*
 * Drops a random gun at a random spawn point every spawnDelay seconds once the fight has started
 * ("startSpawn"), until the component is disabled. Online only the master client picks, and every
 * client spawns the same gun through an RPC. The guns report themselves to the bots when they land.
 */
using Photon.Pun;
using UnityEngine;

public class GunSpawner : MonoBehaviour
{
    public GunController[] guns;
    public Transform[] points;
    public float firstDelay;
    public float spawnDelay;

    private PhotonView photonView;
    private bool started;
    private float time;

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();
    }

    private void OnEnable()
    {
        Messenger.AddListener("startSpawn", OnStart);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("startSpawn", OnStart);
    }

    private void OnStart()
    {
        started = true;
        time = spawnDelay - firstDelay;
    }

    private void Update()
    {
        if (!started)
            return;
        time += Time.deltaTime;
        if (time < spawnDelay)
            return;
        time = 0;

        if (guns.Length == 0 || points.Length == 0)
            return;
        int gun = Random.Range(0, guns.Length);
        int point = Random.Range(0, points.Length);
        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.IsMasterClient)
                photonView.RPC("SpawnGun", RpcTarget.All, gun, point);
        }
        else
        {
            SpawnGun(gun, point);
        }
    }

    [PunRPC]
    private void SpawnGun(int gun, int point)
    {
        GameObject go = ObjectPooler.instance.GetPooledObject(guns[gun].gameObject, points[point].position, Quaternion.identity);
        if (go != null)
            go.SetActive(true);
    }
}
