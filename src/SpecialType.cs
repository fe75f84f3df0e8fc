/*
 * The special ability of a hero, set on its SpecialsCon; none for heroes without one.
 */
public enum SpecialType
{
    none,
    HarleyQueen,
    Witcher,
    Aquaman,
    Deadpool,
    PoisonIvy,
    Rick,
    WonderWoman
}
