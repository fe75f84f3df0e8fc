/*
 * Delegate signatures for pickup events: guns, boosts, first aid kits and shields each have one
 * for spawning and one for being raised.
 */
using Ragdoll.Boosts;
using Ragdoll.Targets;

namespace ArtificialIntelligence.Delegates
{
    // Events of the items on the map, raised through EventManager
    internal delegate void OnSpawnGun(GunController gun);
    /// <summary>
    /// Only the gun's raise delegate carries no Target; OnTargetGetGun is the gun event that names
    /// one.
    /// </summary>
    internal delegate void OnRaisedGun(GunController gun);
    internal delegate void OnTargetGetGun(GunController gun, Target target);

    internal delegate void OnSpawnBoost(Boost boost);
    internal delegate void OnRaisedBoost(Boost boost, Target target);

    internal delegate void OnSpawnFirstAid(FirstAid firstAid);
    internal delegate void OnRaisedFirstAid(FirstAid firstAid, Target target);

    internal delegate void OnSpawnShield(Shield shield);
    internal delegate void OnRaisedShield(Shield shield, Target target);
}
