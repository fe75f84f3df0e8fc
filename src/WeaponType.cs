/*
 * The guns of the game. Gun assets, audio and impact lists and the upgrade settings store the value
 * as an int, so new guns go at the end.
 */
public enum WeaponType
{
    AcidGun,
    机枪,
    激光枪,
    CrabGun,
    DragonGun,
    GrenadeLauncher
}
