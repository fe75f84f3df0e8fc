/*
 * Fires a laser on a repeating cycle. Shoot runs only offline or on the master client; it starts
 * ShootIE, which waits timeRest seconds and then runs ShootMethod locally or as an RPC on every
 * client. ShootMethod takes a pooled bullet, parents it to shootPoint and stops it. It then hands
 * the bullet's LaserLine the timing and force before calling DrawLaser, and the line calls Shoot
 * again when it finishes.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
#pragma warning disable // disable all warnings
namespace Ragdoll.Guns.Laser
{
    internal class LaserTurret : MonoBehaviour
    {
        [SerializeField] float timeShooting;
        [SerializeField] float timeRest;
        [SerializeField] CollisionEffectsController bulletPrefab;
        [SerializeField] float lineForce;
        [SerializeField] Transform shootPoint;
        private LaserLine line;
        private PhotonView photonView;

        private void Start()
        {
            photonView = GetComponent<PhotonView>();
            Shoot();
        }
        internal void Shoot()
        {
            // True when offline or when this client is the master, so only one client drives the
            // timing.
            if (!PhotonNetwork.IsConnected || 
                (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient))
                StartCoroutine(ShootIE());
        }
        IEnumerator ShootIE()
        {
            float i = 0;
            while (i < timeRest)
            {
                i += Time.deltaTime;
                yield return null;
            }
            yield return null;
            if (!PhotonNetwork.IsConnected) ShootMethod();
            else if (PhotonNetwork.IsMasterClient)
                photonView.RPC("ShootMethod", RpcTarget.All);
        }
        [PunRPC]
        void ShootMethod()
        {
            Transform bullet = ObjectPooler.instance.GetPooledBullet(bulletPrefab, new Vector3(), new Quaternion()).Item1.transform;
            bullet.position = shootPoint.position;
            bullet.parent = shootPoint;
            // LaserLine aims along its right axis, so setting right to shootPoint.up makes the
            // beam follow the shoot point's up direction.
            bullet.right = (Vector2)shootPoint.up.normalized;
            bullet.GetComponent<CollisionEffectsController>().noTarget = true;
            bullet.gameObject.SetActive(true);
            // Multiplying by 0 sets the velocity to zero, so the beam stays where it is spawned.
            bullet.GetComponent<CollisionEffectsController>().rb.velocity = shootPoint.up.normalized * 0;
            line = bullet.GetComponent<LaserLine>();
            line.turret = this;
            line.timeShooting = timeShooting;
            line.lineForce = lineForce;
            line.DrawLaser(bullet.gameObject.layer);
        }
    }
}
