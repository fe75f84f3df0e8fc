/// <summary>
/// How a Turret aims: along its curve, or at its keys.
/// </summary>
public enum TurretType
{
    curved,
    atKeys
}
