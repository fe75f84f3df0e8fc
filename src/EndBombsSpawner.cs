/*
 * Drops pooled bombs at random points inside a rectangle around the object, on a repeating timer.
 * The first Spawn runs delay seconds after Start. After that, each SpawnObject schedules the next
 * Spawn after spawnDelay seconds. When networked, only the master client sends the random values,
 * so every client places identical bombs.
 */
using UnityEngine;

using Photon.Pun;
using Photon.Realtime;

public class EndBombsSpawner : MonoBehaviour
{
    public float delay;

    /// <summary>
    /// Full width and height of the spawn rectangle. Offsets range over ±half of each, around
    /// spawnStart.
    /// </summary>
    public Vector2 spawnSize;
    public Vector2 spawnStart;

    public GameObject bombPrefab;
    public float spawnDelay;
    public float maxXForce;

    private PhotonView photonView;

    private float time;

    void Start()
    {
        photonView = GetComponent<PhotonView>();

        Invoke("Spawn", delay);
    }

    private void OnDisable()
    {
        // Stops the pending Spawn, which ends the spawn loop for this object.
        CancelInvoke();
    }

    private void Spawn()
    {
        float x = spawnStart.x + Random.Range(-spawnSize.x / 2, spawnSize.x / 2);
        float y = spawnStart.y + Random.Range(-spawnSize.y / 2, spawnSize.y / 2);

        float force = Random.Range(-maxXForce, maxXForce);
        // The integer overload is used here, so rotations are whole degrees from -359 to 358.
        float rotz = Random.Range(-359, 359);

        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.IsMasterClient)

                photonView.RPC("SpawnObject", RpcTarget.All, x, y, rotz, force);
        }
        else
        {
            SpawnObject(x, y, rotz, force);
        }
    }

    [PunRPC]
    private void SpawnObject(float posX, float posY, float rotZ, float force)
    {
        // The random offsets are relative to this object's position, which is added here.
        GameObject bomb = ObjectPooler.instance.GetPooledObject(bombPrefab, new Vector3(posX, posY, 0) + transform.position, Quaternion.Euler(0, 0, rotZ));

        // Scheduled before the null check, so an empty pool skips one bomb without ending the
        // loop.
        Invoke("Spawn", spawnDelay);

        if (bomb == null)
            return;

        bomb.SetActive(true);

        // A horizontal-only impulse of up to maxXForce in either direction.
        bomb.GetComponent<Rigidbody2D>().AddForce(new Vector2(force, 0), ForceMode2D.Impulse);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(spawnStart + (Vector2)transform.position, spawnSize);
    }
}
