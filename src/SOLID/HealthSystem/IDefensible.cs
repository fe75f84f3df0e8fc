namespace SOLID.HealthSystem
{
    /// <summary>
    /// Marks a defence such as the SOLID Shield.
    /// </summary>
    interface IDefensible
    {
    }
}
