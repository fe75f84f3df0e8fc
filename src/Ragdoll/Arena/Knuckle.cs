/*
 * Melee hits for one fist of a ragdoll fighter. A collision while the owner's stick is held hits
 * another player: ApplyDamage either deals punch damage locally or, online, sends it through
 * master-client RPCs. Punch, or the PunchNetwork RPC, then flings the victim's chest, plays sound
 * and effect, may knock their gun loose and may poison them. A cooldown flag set after each punch
 * blocks further hits until Update has counted out the configured melee cooldown. Start must run
 * first, since it caches the owner's GunPosition and Target from the grandparent object.
 */
using Managers;
using Photon.Pun;
using Ragdoll;
using Ragdoll.HealthSystem;
using Ragdoll.Offers;
using Ragdoll.Targets;
using UnityEngine;

namespace Ragdoll.Arena
{
    public class Knuckle : MonoBehaviour
    {
        public Collider2D punchCollider;
        /// <summary>
        /// The attacker's own Target, credited as the damage source and compared with the victim so
        /// a fist never hurts its owner.
        /// </summary>
        private Target shootedUnit;
        private GunPosition gp;

        PhotonView photonView;

        public Animator anim;
        public GameObject buffEffect;

        /// <summary>
        /// Set by Punch and PunchNetwork; while true, collisions are ignored, and Update clears it
        /// once time reaches meleeCooldown.
        /// </summary>
        bool cooldown;
        float time;

        HealthDamageManager hdm;

        // Start is called before the first frame update
        void Start()
        {
            hdm = FindObjectOfType<Managers.HealthDamageManager>();
            // Expects the GunPosition on the knuckle's grandparent; the Target is read from that
            // same object.
            gp = transform.parent.parent.GetComponent<GunPosition>();
            shootedUnit = gp.GetComponent<Target>();
            photonView = GetComponent<PhotonView>();
            // Takes the parent's physics layer so the fist follows the same collision rules as its
            // parent.
            gameObject.layer = transform.parent.gameObject.layer;

            // With no assigned collider, a circle collider sized from the game settings is added
            // so the fist can still register hits.
            if (punchCollider == null)
            {
                var col = gameObject.AddComponent<CircleCollider2D>();
                col.radius = GlobalController.instance.gameSettings.knuckleRadius;
            }
                
        }


        private void OnCollisionEnter2D(Collision2D other)
        {
            if (cooldown)
                return;

            // Hits only count while the owner is pushing the stick; a resting fist that touches
            // someone does nothing.
            if(gp != null && gp.joystick != Vector2.zero)
            {
                GunPosition otherGp;

                // A victim is a Player-tagged object or a child of one; its GunPosition is then
                // looked up through its parents.
                if (other.gameObject.CompareTag("Player") ||
                    other.transform.parent != null && other.transform.parent.CompareTag("Player"))
                {
                    otherGp = other.gameObject.GetComponentInParent<GunPosition>();
                }
                else
                {
                    otherGp = null;
                }


                if (otherGp != null)
                {
                    // Runs on every client that sees the collision; ApplyDamage itself picks the
                    // local or the RPC path.
                    ApplyDamage(other);

                    if (!PhotonNetwork.IsConnected)
                    {
                        Punch(otherGp);
                    }
                    else
                    {
                        // Online, only the master client broadcasts the punch by the victim's view
                        // ID, and every client, itself included, runs PunchNetwork.
                        if (PhotonNetwork.IsMasterClient)
                            photonView.RPC("PunchNetwork", RpcTarget.All, otherGp.photonView.ViewID);
                    }
                }
            }
        }

        /// <summary>
        /// Sets, not adds, the victim's chest velocity to the attacker's stick vector times
        /// punchForce: a stick of (0.5, 1) with punchForce 20 gives (10, 20).
        /// </summary>
        private void Punch(GunPosition otherGp)
        {
            if(otherGp.type == CharacterType.Player)
            {
                otherGp.player.ChestRB().velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
                otherGp.player.AfterPunch();
            }
            else
            {
                otherGp.bot.ChestRB().velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
                otherGp.bot.AfterPunch();
            }

            EffectSound();

            DropGun(otherGp);
            SetBuff(otherGp);

            cooldown = true;
        }


        /// <summary>
        /// RPC form of Punch run on all clients; the victim is found by view ID, and the call is
        /// dropped when that view no longer exists.
        /// </summary>
        [PunRPC]
        void PunchNetwork(int viewID)
        {
            PhotonView pv = PhotonView.Find(viewID);

            if (pv == null) return;

            GunPosition otherGp = pv.GetComponent<GunPosition>();

            otherGp.player.ChestRB().velocity = gp.joystick * GlobalController.instance.gameSettings.punchForce;
            otherGp.player.AfterPunch();


            EffectSound();

            DropGun(otherGp);
            SetBuff(otherGp);

            cooldown = true;
        }



        /// <summary>
        /// Does nothing when the hit object has no IDamageable in its parents or belongs to the
        /// attacker. Otherwise it records the attacker as damage source, then applies damage
        /// locally when offline or when the victim is already dead online, and otherwise lets only
        /// the master client send RPCs.
        /// </summary>
        internal void ApplyDamage(Collision2D other)
        {
            IDamageable damageable = other.gameObject.GetComponentInParent<IDamageable>();
            if (damageable != null)
                if (shootedUnit != damageable.CurrentHealthUser())
                {
                    damageable.SetDamageFrom(shootedUnit);
                    if(!PhotonNetwork.IsConnected || (PhotonNetwork.IsConnected && !damageable.Alive()))
                    {
                        // When GetOneMoreChanse returns true and the attacker is missing or still
                        // has health above zero, the punch ends here without recording or dealing
                        // damage.
                        OneMoreChance oneChanse = new OneMoreChance();

                        bool overLimit = oneChanse.GetOneMoreChanse(shootedUnit, damageable.CurrentHealthUser(), GlobalController.instance.gameSettings.punchDamage,
                                other, GlobalController.instance.gameSettings.punchDeathForce, hdm, damageable);
                        
                        if (overLimit)
                        {
                            if ((shootedUnit == null) || 
                                (shootedUnit != null && shootedUnit.TargetHealth() > 0f))
                            {
                                return;
                            }
                        }

                        // Damage statistics are only updated when the hit object's layer is in the
                        // body mask and a HealthDamageManager was found.
                        if (CheckBody(other.gameObject) && hdm != null)
                            hdm.UpdateDamageAmount(shootedUnit, damageable.CurrentHealthUser(),
                                                                GlobalController.instance.gameSettings.punchDamage);

                        damageable.TakeDamage(GlobalController.instance.gameSettings.punchDamage,
                                    other,
                                    GlobalController.instance.gameSettings.punchDeathForce);

                    }
                    else if(PhotonNetwork.IsMasterClient)
                    {
                        
                        PhotonView pv = damageable.ThisPhotonView();
                        if (hdm != null)
                        {
                            // A missing attacker is sent as view ID -2 so the RPC still receives
                            // an int.
                            PhotonView shooterPV = shootedUnit == null ? null : PhotonView.Get(shootedUnit.gameObject);
                            int shooterViewID = shooterPV == null ? -2 : shooterPV.ViewID;

                            hdm.photonView.RPC("UpdateDamageAmountNetwork", RpcTarget.All, shooterViewID,
                                                        pv.ViewID, GlobalController.instance.gameSettings.punchDamage);
                        }

                        // Index of the hit rigidbody in the victim's body array, so each client
                        // hits the same bone; -1 when the array is empty or the rigidbody is not
                        // in it.
                        int boneIndex = damageable.BodyRB().Length == 0 ? -1 : System.Array.IndexOf(damageable.BodyRB(), other.rigidbody);

                        pv.RPC("TakeDamageNetwork", RpcTarget.All,
                            GlobalController.instance.gameSettings.punchDamage,
                            other.GetContact(0).point,
                            other.GetContact(0).normal,
                            GlobalController.instance.gameSettings.punchDeathForce,
                            boneIndex);
                    }
                }
        }

        private void DropGun(GunPosition otherGp)
        {
            // Integer Random.Range excludes the upper bound, so this draws 0 to 100; with
            // dropChance 25 the values 0 to 24 pass, 25 chances in 101.
            if (Random.Range(0,101) < GlobalController.instance.gameSettings.dropChance)
            {
                if(!PhotonNetwork.IsConnected)
                    otherGp.DropGunOnPunch(false);
                else
                {
                    if(PhotonNetwork.IsMasterClient)
                        PhotonView.Get(otherGp).RPC("DropGunOnPunch", RpcTarget.All, false);
                }
            }
        }

        /// <summary>
        /// Poisons the victim only when the attacker's special is PoisonIvy and the victim has no
        /// poison effect yet, so repeated punches do not stack it.
        /// </summary>
        private void SetBuff(GunPosition otherGp)
        {
            SpecialType special = SpecialType.none;
            if (gp.type == CharacterType.Player)
            {
                if(gp.player.specials != null)
                {
                    special = gp.player.specials.specialType;
                }
            }
            else
            {
                if (gp.bot.specials != null)
                {
                    special = gp.bot.specials.specialType;
                }
            }

            if (special == SpecialType.PoisonIvy)
            {
                if (otherGp.type == CharacterType.Player)
                {
                    if(otherGp.player.poisonEffect == null)
                        otherGp.player.SetPoison(buffEffect);
                }
                else
                {
                    if(otherGp.bot.poisonEffect == null)
                        otherGp.bot.SetPoison(buffEffect);
                }
            }
        }

        private void EffectSound()
        {
            AudioManager.instance.RandomPunch();

            if (GlobalController.instance.gameSettings.punchEffect != null)
            {
                // The pooled effect is placed at the knuckle with no rotation; skipped when no
                // effect is configured.
                GameObject go = ObjectPooler.instance.GetPooledObject(GlobalController.instance.gameSettings.punchEffect, Vector3.zero, default(Quaternion));
                go.transform.position = transform.position;
                go.transform.rotation = Quaternion.identity;
                go.SetActive(true);
            }
            
        }

        private void Update()
        {
            if (cooldown)
            {
                time += Time.deltaTime;

                if(time >= GlobalController.instance.gameSettings.meleeCooldown)
                {
                    cooldown = false;
                    time = 0f;
                }
            }
        }

        /// <summary>
        /// OR-ing the layer's bit into the mask leaves it unchanged only if the bit was already
        /// set. For layer 9 the bit is 512, so a mask already holding 512 compares equal.
        /// </summary>
        internal bool CheckBody(GameObject go)
        {
            LayerMask bodyMask = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;

            return bodyMask == (bodyMask | (1 << go.layer));
        }
    }
}
