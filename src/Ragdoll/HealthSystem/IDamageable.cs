using Photon.Pun;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.HealthSystem
{
    /// <summary>
    /// Anything that projectiles, punches and explosions can hurt. Implemented by Health, so every
    /// fighter, obstacle and barrel is found through GetComponent[InParent]&lt;IDamageable&gt;.
    /// </summary>
    internal interface IDamageable
    {
        Target CurrentHealthUser();

        void SetDamageFrom(Target tg);

        bool Alive();

        PhotonView ThisPhotonView();

        Rigidbody2D[] BodyRB();

        void TakeDamage(float damageTaken, Collision2D col, float deathForce);
    }
}
