/*
 * Called by LevelManager with the index of the level to start once the Load scene is shown.
 */
namespace UnityEngine.UI.Extensions.Managers
{
    internal delegate void OnPlayGame(int levelIndex);
}
