/*
 * The kind of a daily gift. The gift lists store the number, so the order stays as it is.
 */
namespace DailyReward
{
    enum DailyRewardType
    {
        Coins,
        Souls,
        Energy,
        Chest,
        Skin
    }
}
