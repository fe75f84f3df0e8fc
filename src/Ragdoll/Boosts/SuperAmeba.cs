/*
 * A homing mine built on Health, so it can be shot down. StartHunting activates it for the picking
 * Target: it aims at the first other Target and starts the Hunting coroutine. Hunting steers the
 * mine with forces each physics step and sensor rays. The mine explodes when its work time runs
 * out, when it touches a body layer, or when its health reaches zero. An explosion damages each
 * IDamageable in range once and schedules DisableCollider to reset and deactivate the mine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Managers;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;
using UnityEngine;
using Photon.Pun;

namespace Ragdoll.Boosts
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(CircleCollider2D))]
    class SuperAmeba : Health
    {
        #region FIELDS

        #region VARIABLES

        internal Target[] targets;

        [SerializeField]
        Rigidbody2D rb;

        [SerializeField]
        Collider2D trigger;

        /// <summary>
        /// Layers that the sensor rays in UseSensors can hit.
        /// </summary>
        [SerializeField]
        LayerMask mask;

        [SerializeField]
        ParticleSystem main;

        [SerializeField]
        ParticleSystem exp;

        Target pickupedTarget;

        Target currentAim;

        /// <summary>
        /// Guards against repeated explosions until DisableCollider clears it after explosionTime.
        /// </summary>
        bool isExplouded;

        [Header("Sensors")]
        public float sensorLength = 1f;
        public bool useDebug = true;

        #endregion


        #region PROPERTIESS

        [SerializeField]
        internal float explosionTime;

        [SerializeField]
        internal CircleCollider2D explosionCol;

        [SerializeField]
        internal LayerMask layerToExplode;

        #endregion

        #endregion

        #region METHODS

        HealthDamageManager hdm;
        GameObject effect;
        RotateTextureSheet rotTex;
        PhotonView pView;
        internal BoostData data;
        
        public override void OnValidate()
        {
            rb = gameObject.GetComponent<Rigidbody2D>();
            trigger = gameObject.GetComponent<CircleCollider2D>();
            trigger.isTrigger = true;
        }


        /// <summary>
        /// Refreshes per-activation state: the list of all current targets, the manager and view
        /// lookups, and a disabled blast collider.
        /// </summary>
        void PreEnableMethod()
        {
            targets = FindObjectsOfType<Target>();
            pickupedTarget = null;
            currentAim = null;

            hdm = FindObjectOfType<HealthDamageManager>();
            pView = PhotonView.Get(this);

            if (explosionCol != null)
            {
                explosionCol.enabled = false;
            }

            effect = null;
        }


        void OnTriggerEnter2D(Collider2D other)
        {
            if (other != null)
            {
                if (GlobalController.instance.gameSettings.layerMask.bodyLayerMask == (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | (1 << other.gameObject.layer)))
                {
                    Exp();
                }
            }
        }

        /// <summary>
        /// Every explosion path goes through here, so the isExplouded check makes the triggers,
        /// death and timeout detonate only once.
        /// </summary>
        internal void Exp()
        {
            if (!isExplouded)
            {
                exp.Play();

                Explosion();
            }
        }


        /// <summary>
        /// Collects damage receivers in the blast circle and keeps each one once, because several
        /// colliders of one ragdoll can resolve to the same parent IDamageable.
        /// </summary>
        void Explosion()
        {
            isExplouded = true;

            explosionCol.enabled = true;

            List<IDamageable> damageMethods = new List<IDamageable>();

            Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionCol.transform.position, explosionCol.radius, layerToExplode);

            foreach (Collider2D item in colliders)
            {
                IDamageable damageScript = item.GetComponentInParent<IDamageable>();

                if (damageScript != null)
                {
                    if (!damageMethods.Exists(a => a == damageScript))
                    {
                        damageMethods.Add(damageScript);
                    }
                }
            }

            for (int i = 0; i < damageMethods.Count; i++)
            {
                ApplyDamageByExplosion(damageMethods[i]);
            }

            // DisableCollider runs explosionTime seconds later, keeping the blast collider on
            // until then.
            Invoke("DisableCollider", explosionTime);
        }

        /// <summary>
        /// attakerTarget is null here. Offline, or online when the victim is already dead, damage
        /// is applied locally. Because the attacker is null, whenever GetOneMoreChanse returns true
        /// the method returns without damage. Online, the master client sends the damage tally and
        /// the damage itself as RPCs to all clients. Other clients do nothing for a living victim.
        /// </summary>
        void ApplyDamageByExplosion(IDamageable damageScript)
        {
            Target attakerTarget = null;

            if (attakerTarget != damageScript.CurrentHealthUser())
            {
                GameObject body = (damageScript as MonoBehaviour).gameObject;

                if (!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageScript.Alive()))
                {
                    OneMoreChance oneMore = new OneMoreChance();

                    if (oneMore.GetOneMoreChanse(attakerTarget, damageScript.CurrentHealthUser(), data.amebaDamage, null, 250f, hdm, damageScript))
                    {
                        if (attakerTarget == null || (attakerTarget != null && attakerTarget.TargetHealth() > 0))
                        {
                            return;
                        }
                    }

                    if (hdm != null)
                        hdm.UpdateDamageAmount(attakerTarget, damageScript.CurrentHealthUser(), data.amebaDamage);

                    damageScript.TakeDamage(data.amebaDamage, null, 250f);

                    return;
                }
                else if (PhotonNetwork.IsMasterClient)
                {
                    PhotonView thisPhoton = damageScript.ThisPhotonView();

                    if (hdm != null)
                    {
                        PhotonView attaker = attakerTarget != null ? PhotonView.Get(attakerTarget.gameObject) : null;
                        // -2 stands for no attacker in the damage-tally RPC.
                        int idAttaker = attaker != null ? attaker.ViewID : -2; 

                        hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, idAttaker, thisPhoton.ViewID, data.amebaDamage);
                    }

                    thisPhoton.RPC("TakeDamageNetwork", RpcTarget.All, data.amebaDamage, null, null, 250f, -1);
                }
            }
        }

        /// <summary>
        /// Damage that takes the mine to zero or below detonates it through Death and Exp.
        /// </summary>
        public override void TakeDamage(float damageTaken, Collision2D col, float deathForce)
        {
            base.TakeDamage(damageTaken, col, deathForce);

            if (GetHealth() <= 0)
            {
                Death();
            }
        }

        [PunRPC]
        public override void TakeDamageNetwork(float damageTaken, Vector2 hitPoint, Vector2 normal, float deathForce, int bodyRBid)
        {
            base.TakeDamage(damageTaken, null, deathForce);

            if (GetHealth() <= 0f)
            {
                Death();
            }
        }


        void Death()
        {
            Exp();
        }

        void DisableCollider()
        {
            isExplouded = false;

            explosionCol.enabled = false;

            gameObject.SetActive(false);
        }


        /// <summary>
        /// The mine takes the picker's layer and aims at the first Target in the array that is not
        /// the picker. Its blast mask contains only the aim's layer, so the blast damages only
        /// colliders on that layer. With a null picker the mine just deactivates.
        /// </summary>
        internal void StartHunting(Target pickedTarget, float speed, float workTime, float _health)
        {
            if (pickedTarget != null)
            {
                health = _health;
                alive = true;

                PreEnableMethod();

                pickupedTarget = pickedTarget;
                currentAim = System.Array.Find(targets, a => a != pickedTarget);

                layerToExplode = new LayerMask();
                layerToExplode.value |= (1 << currentAim.gameObject.layer);

                gameObject.layer = pickupedTarget.gameObject.layer;
                transform.parent = null;

                gameObject.SetActive(true);

                StartCoroutine(Hunting(currentAim, speed, workTime));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        bool isHit;
        /// <summary>
        /// Casts three rays of sensorLength: diagonally up-forward, forward and diagonally
        /// down-forward. Each hit adds a force toward the aim at the hit point, which also turns
        /// the body. isHit ends up reflecting only the last ray.
        /// </summary>
        void UseSensors(float speed)
        {
            RaycastHit2D hit;
            
            Vector2 direction = (transform.right + transform.up) / 2;
            hit = Physics2D.Raycast(transform.localPosition, direction, sensorLength, mask);
            if (hit)
            {
                if (useDebug)
                {
                    Debug.DrawLine(transform.localPosition, hit.point, Color.red);
                }

                isHit = true;
                MoveFrom(hit, speed);
            }
            else
            {
                isHit = false;
            }


            hit = Physics2D.Raycast(transform.localPosition, transform.right, sensorLength, mask);
            if (hit)
            {
                if (useDebug)
                {
                    Debug.DrawLine(transform.localPosition, hit.point, Color.red);
                }

                isHit = true;
                MoveFrom(hit, speed);
            }
            else
            {
                isHit = false;
            }

            
            direction = (transform.right - transform.up) / 2;
            hit = Physics2D.Raycast(transform.localPosition, direction, sensorLength, mask);
            if (hit)
            {
                if (useDebug)
                {
                    Debug.DrawLine(transform.localPosition, hit.point, Color.red);
                }

                isHit = true;
                MoveFrom(hit, speed);
            }
            else
            {
                isHit = false;
            }
        }

        void MoveFrom(RaycastHit2D hit, float speed)
        {
            Vector3 direction;

            direction = Vector3.Cross(-hit.normal, transform.up);

            direction = (direction.y < 0 ? -direction : direction);

            Vector2 force = new Vector2(direction.x, direction.y);

            // Applying the force at the contact point rather than the centre adds torque as well
            // as a push toward the aim.
            rb.AddForceAtPosition(GetDirection(currentAim.transform.position) * speed, hit.point);
        }

        /// <summary>
        /// i accumulates fixed time per step. For example, workTime 3 at fixedDeltaTime 0.02
        /// explodes after about 150 steps. The loop bound workTime + 1 is never reached while the
        /// mine has not exploded.
        /// </summary>
        IEnumerator Hunting(Target target, float speed, float workTime)
        {
            float i = 0;

            while (i <= workTime + 1)
            {
                lastMagnitude = rb.position.magnitude;

                // Sensors are skipped when the body is within 0.1 units of the world origin.
                if (lastMagnitude > 0.1f)
                {
                    UseSensors(speed * Time.fixedDeltaTime);
                }

                rb.AddForce(GetDirection(target.transform.position) * speed * Time.fixedDeltaTime);
                rb.rotation = RotationToTarget(target.transform.position).eulerAngles.z;

                yield return new WaitForFixedUpdate();

                i += Time.fixedDeltaTime;

                if (i >= workTime && !isExplouded)
                {
                    Exp();

                    yield break;
                }
            }
        }

        float lastMagnitude;

        /// <summary>
        /// Example: a target directly above gives Atan2(1, 0), which is 90 degrees about the z
        /// axis.
        /// </summary>
        Quaternion RotationToTarget(Vector3 target)
        {
            Vector2 vectorToTarget = target - transform.position;
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

            return Quaternion.AngleAxis(angle, Vector3.forward);
        }

        /// <summary>
        /// Returns the unit vector from this object toward the target point.
        /// </summary>
        Vector2 GetDirection(Vector3 target)
        {
            Vector3 dir = target - transform.position;

            float dis = dir.magnitude;

            return dir / dis;
        }

        private void OnDisable()
        {
            pickupedTarget = null;
            currentAim = null;
        }

        #endregion
    }
}
