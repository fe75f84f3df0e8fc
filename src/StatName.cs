/*
 * The statistics that achievements count. Each name is the PlayFab statistic of the same name;
 * AchievementInfoData.json stores the value as an int, so new names go at the end.
 */
public enum StatName
{
    none,
    testXP,
    playLevel,
    takeBonus,
    takeGun,
    taunt,
    coinsGot,
    destroyObstacle,
    kill,
    killedInAir,
    multiPlay,
    roulette,
    skinsBought,
    winStreak,
    wins
}
