/*
 * Match-wide switches shared by the menu, the loader and the fight: whether this game is against
 * bots and how many (1 to 3), whether the fight has started, and the server's test-cheat flag
 * (title data "useCheatForTest").
 */
namespace Ragdoll.Settings
{
    public static class StaticSettings
    {
        public static bool IsThisGameThisBot;
        public static bool IsGameStarted;
        public static bool UseCheatForTest;
        public static int botCount = 1;
    }
}
