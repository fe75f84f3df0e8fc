/*
 * The daily gift's time setting of the SOLID rewrite, a field type of ButtonTransitions; nothing
 * reads a member of it.
 */
namespace SOLID.Time
{
    [System.Serializable]
    struct DailyTime
    {
    }
}
