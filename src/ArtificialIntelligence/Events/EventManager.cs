/*
 * A static hub linking item spawns and pickups to listeners such as Database. Each kind of item
 * has a spawn delegate and a raised delegate, and one more delegate covers a target getting a gun.
 * Each raise method forwards its arguments to all current subscribers. The raised events for
 * boosts, first aid and shields also pass the target involved, while the raised gun event passes
 * only the gun.
 */
using ArtificialIntelligence.Delegates;
using Ragdoll.Boosts;
using Ragdoll.Targets;

namespace ArtificialIntelligence.Events
{
    internal static class EventManager
    {
        #region Delegates
        /// <summary>
        /// These are plain static delegate fields, so listeners subscribe with += and must
        /// unsubscribe with -= before they are destroyed.
        /// </summary>
        internal static OnSpawnGun onSpawnGunEvent;
        internal static OnRaisedGun onRaisedGunEvent;
        internal static OnSpawnBoost onSpawnBoostEvent;
        internal static OnRaisedBoost onRaisedBoostEvent;
        internal static OnSpawnFirstAid onSpawnFirstAidEvent;
        internal static OnRaisedFirstAid onRaisedFirstAidEvent;
        internal static OnSpawnShield onSpawnShieldEvent;
        internal static OnRaisedShield onRaisedShieldEvent;
        internal static OnTargetGetGun onTargetGetGunEvent;
        #endregion
        #region Gun Events
        internal static void OnSpawnGun (GunController gun)
        {
            // A delegate with no subscribers is null, and invoking it would throw
            // NullReferenceException, so each raise method checks it first.
            if(onSpawnGunEvent != null)
            {
                onSpawnGunEvent.Invoke(gun);
            }
        }
        internal static void OnRaisedGun (GunController gun)
        {
            if(onRaisedGunEvent != null)
            {
                onRaisedGunEvent.Invoke(gun);
            }
        }
        #endregion
        #region Boost Events
        internal static void OnSpawnBoost(Boost b)
        {
            if(onSpawnBoostEvent != null)
            {
                onSpawnBoostEvent.Invoke(b);
            }
        }
        internal static void OnRisedBoost(Boost b, Target target)
        {
            if(onRaisedBoostEvent != null)
            {
                onRaisedBoostEvent.Invoke(b, target);
            }
        }
        #endregion
        #region FirstAid Events
        internal static void OnSpawnFirstAid (FirstAid firstAid)
        {
            if (onSpawnFirstAidEvent != null)
            {
                onSpawnFirstAidEvent.Invoke(firstAid);
            }
        }
        internal static void OnRaisedFirstAid (FirstAid firstAid, Target target)
        {
            if(onRaisedFirstAidEvent != null)
            {
                onRaisedFirstAidEvent.Invoke(firstAid, target);
            }
        }
        #endregion
        #region Shield Events
        internal static void OnSpawnShield (Shield shield)
        {
            if(onSpawnShieldEvent != null)
            {
                onSpawnShieldEvent.Invoke(shield);
            }
        }
        internal static void OnRaisedShield (Shield shield, Target target)
        {
            if(onRaisedShieldEvent != null)
            {
                onRaisedShieldEvent.Invoke(shield, target);
            }
        }
        #endregion
        #region Target Events
        /// <summary>
        /// Forwards a gun and a target to the subscribers of onTargetGetGunEvent; Database does not
        /// subscribe to this event.
        /// </summary>
        internal static void OnTargetGetGun(GunController gun, Target target)
        {
            if (onTargetGetGunEvent != null)
            {
                onTargetGetGunEvent.Invoke(gun, target);
            }
        }
        #endregion
    }
}
