/*
 * Builds the save folder paths for characters and bots under Application.persistentDataPath, each
 * ending in a slash so file names can be appended.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Managers
{
    public static class PathManager
    {
        public static string GetCharacterPath()
        {
            return (Application.persistentDataPath + "/Save/Characters/");
        }

        public static string GetBotPath()
        {
            return Application.persistentDataPath + "/Save/Bot/";
        }
    }
}
