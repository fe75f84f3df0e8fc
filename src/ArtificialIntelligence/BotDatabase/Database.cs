/*
 * Keeps lists of the guns, boosts, first aid kits and shields currently on the map so bot AI can
 * query them. EventManager's spawn events add an item to its list, and its raised events remove
 * it. Subscriptions are made in Start and dropped in OnDestroy. Callers ask an IsXExistInDB check
 * first and only then call GetClosestX, which reads index 0 and so needs a non-empty list. The gun
 * queries also compare bullet damage, to find a gun that beats one already held.
 */
using ArtificialIntelligence.Events;
using Ragdoll.Boosts;
using Ragdoll.Targets;
using System.Collections.Generic;
using UnityEngine;

namespace ArtificialIntelligence.BotDatabase
{
    // This class contain all objects which spawned on the map for bot AI 
    internal class Database : MonoBehaviour
    {
        #region Private Variables

        #region Gun Database
        /// <summary>
        /// Items are matched with ==, and each list holds an item at most once because the Add
        /// handlers skip items already present.
        /// </summary>
        private List<GunController> weapons = new List<GunController>();
        #endregion

        #region Boost Database
        private List<Boost> boosts = new List<Boost>();
        #endregion

        #region FirstAid Database
        private List<FirstAid> firstAidKits = new List<FirstAid>();
        #endregion

        #region Shield Database
        private List<Shield> shields = new List<Shield>();
        #endregion

        #endregion
        // Start is called before the first frame update
        void Start()
        {
            // Subscribing only in Start means this Database does not record items spawned before
            // its Start has run.
            EventManager.onSpawnGunEvent += AddWeapon;
            EventManager.onRaisedGunEvent += RemoveWeapon;

            EventManager.onSpawnBoostEvent += AddBoost;
            EventManager.onRaisedBoostEvent += RemoveBoost;

            EventManager.onSpawnFirstAidEvent += AddFirstAid;
            EventManager.onRaisedFirstAidEvent += RemoveFirstAid;

            EventManager.onSpawnShieldEvent += AddShield;
            EventManager.onRaisedShieldEvent += RemoveShield;
        }
        /// <summary>
        /// The events are static fields, so without these removals they would keep calling into a
        /// destroyed Database.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.onSpawnGunEvent -= AddWeapon;
            EventManager.onRaisedGunEvent -= RemoveWeapon;

            EventManager.onSpawnBoostEvent -= AddBoost;
            EventManager.onRaisedBoostEvent -= RemoveBoost;

            EventManager.onSpawnFirstAidEvent -= AddFirstAid;
            EventManager.onRaisedFirstAidEvent -= RemoveFirstAid;

            EventManager.onSpawnShieldEvent -= AddShield;
            EventManager.onRaisedShieldEvent -= RemoveShield;

        }
        #region Database for Gun
        /// <summary>
        /// A gun already in the list is ignored, so a repeated spawn event still leaves a single
        /// entry.
        /// </summary>
        private void AddWeapon (GunController gun)
        {
            if(weapons.Exists(a => a == gun))
            {
                return;
            }
            if (!weapons.Exists(a => a == gun))
            {
                weapons.Add(gun);
            }
        }
        /// <summary>
        /// A gun that is not tracked is ignored, so a raised event for it leaves the list
        /// unchanged.
        /// </summary>
        private void RemoveWeapon (GunController gun)
        {
            if(!weapons.Exists(a => a == gun))
            {
                return;
            }
            if(weapons.Exists(a => a == gun))
            {
                weapons.Remove(gun);
            }
        }
        /// <summary>
        /// Reports whether any gun is tracked; GetClosestGun should be called only when this
        /// returns true.
        /// </summary>
        internal bool IsGunExistInDB ()
        {
            if(weapons != null && weapons.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Scans every gun and keeps the smallest distance so far. Because the test is strict, a
        /// tie keeps the earlier entry: distances 5, 3, 3 return the second gun. An empty list
        /// throws on weapons[0].
        /// </summary>
        internal GunController GetClosestGun  (Transform botT)
        {
            float dist = Vector3.Distance(weapons[0].transform.position, botT.position);
            GunController gun = weapons[0];
            foreach (var item in weapons)
            {
                var distc = Vector3.Distance(item.transform.position, botT.position);
                if(dist > distc)
                {
                    dist = distc;
                    gun = item;
                }
            }
            return gun;
        }
        /// <summary>
        /// This overload asks whether one particular gun is still tracked, rather than whether any
        /// gun is.
        /// </summary>
        internal bool IsGunExistInDB (GunController gun)
        {
            return weapons.Exists(a => a == gun);
        }
        /// <summary>
        /// True when a tracked gun's bullet damage is strictly greater than the given gun's, so
        /// equal damage does not count. For example, a held gun with 10 damage against tracked guns
        /// with 8 and 10 gives false.
        /// </summary>
        internal bool IsBetterGunExistInDB (GunController gun)
        {
            if(weapons != null && weapons.Count>0)
            {
                return weapons.Exists(a => a.asset.bullet.effectsList.damage > gun.asset.bullet.effectsList.damage);
            }
            return false;
        }
        /// <summary>
        /// Returns the first gun in list order whose damage beats the given gun's, which is not
        /// necessarily the strongest. It returns null when no gun beats it. For example, a held gun
        /// with 10 damage against tracked guns with 15 then 30 returns the 15-damage gun.
        /// </summary>
        internal GunController GetBetterGun(GunController gun)
        {
            return weapons.Find(a => a.asset.bullet.effectsList.damage > gun.asset.bullet.effectsList.damage);
        }
        #endregion
        #region Database for Boost
        private void AddBoost (Boost boost)
        {
            if(boosts.Exists(a => a == boost))
            {
                return;
            }
            if (!boosts.Exists(a => a == boost))
            {
                boosts.Add(boost);
            }
        }
        /// <summary>
        /// The second parameter lets this method match the raised-boost event, which also passes
        /// the target that took the boost; only the boost is removed.
        /// </summary>
        private void RemoveBoost (Boost boost, Target target)
        {
            if (!boosts.Exists(a => a == boost))
            {
                return;
            }
            if(boosts.Exists(a => a == boost))
            {
                boosts.Remove(boost);
            }
        }
        internal bool IsBoostExistInDB  ()
        {
            if(boosts != null && boosts.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same nearest-item scan as GetClosestGun. IsBoostExistInDB must be true first,
        /// and ties keep the earlier boost.
        /// </summary>
        internal Boost GetClosestBoost  (Transform botTransform)
        {
            float dist = Vector3.Distance(boosts[0].transform.position, botTransform.position);
            Boost boost = boosts[0];
            foreach (var item in boosts)
            {
                var distc = Vector3.Distance(item.transform.position, botTransform.position);
                if(dist > distc)
                {
                    dist = distc;
                    boost = item;
                }
            }
            return boost;
        }
        #endregion
        #region Database for FirstAid
        private void AddFirstAid (FirstAid firstAid)
        {
            if(firstAidKits.Exists(a => a == firstAid))
            {
                return;
            }
            if (!firstAidKits.Exists(a => a == firstAid))
            {
                firstAidKits.Add(firstAid);
            }
        }
        private void RemoveFirstAid (FirstAid firstAid, Target target)
        {
            if (!firstAidKits.Exists(a => a == firstAid))
            {
                return;
            }
            if(firstAidKits.Exists(a => a == firstAid))
            {
                firstAidKits.Remove(firstAid);
            }
        }
        internal bool IsFirstAidExistInDB ()
        {
            if(firstAidKits != null && firstAidKits.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Nearest-kit scan with the same rules: the list must be non-empty and ties keep the
        /// earlier kit.
        /// </summary>
        internal FirstAid GetClosestFirstAid (Transform botTransform)
        {
            float dist = Vector3.Distance(firstAidKits[0].transform.position, botTransform.position);
            FirstAid firstAid = firstAidKits[0];
            foreach (var item in firstAidKits)
            {
                var distc = Vector3.Distance(item.transform.position, botTransform.position);
                if(dist > distc)
                {
                    dist = distc;
                    firstAid = item;
                }
            }
            return firstAid;
        }
        #endregion
        #region Database for Shield
        private void AddShield (Shield shield)
        {
            if(shields.Exists(a => a == shield))
            {
                return;
            }
            if (!shields.Exists(a => a == shield))
            {
                shields.Add(shield);
            }
        }
        private void RemoveShield (Shield shield, Target target)
        {
            if (!shields.Exists(a => a == shield))
            {
                return;
            }
            if(shields.Exists(a => a == shield))
            {
                shields.Remove(shield);
            }
        }
        internal bool IsShieldExistInDB ()
        {
            if(shields != null && shields.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Nearest-shield scan with the same rules: the list must be non-empty and ties keep the
        /// earlier shield.
        /// </summary>
        internal Shield GetClosestShield (Transform botTransform)
        {
            float dist = Vector3.Distance(shields[0].transform.position, botTransform.position);
            Shield shield = shields[0];
            foreach (var item in shields)
            {
                var distc = Vector3.Distance(item.transform.position, botTransform.position);
                if(dist > distc)
                {
                    dist = distc;
                    shield = item;
                }
            }
            return shield;
        }
        #endregion
    }
}
