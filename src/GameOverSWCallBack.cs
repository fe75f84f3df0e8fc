/*
 * Sends the "gameOverSW" message when the particle system on this object stops and Unity raises
 * its stopped callback.
 */
using UnityEngine;

/// <summary>
/// Событие окончания эффектов победы. 
/// Используется для вызова окна очков опыта
/// </summary>
public class GameOverSWCallBack : MonoBehaviour
{
    private void OnParticleSystemStopped() {
        Messenger.Broadcast("gameOverSW");
    }
}
