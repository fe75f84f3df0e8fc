using UnityEngine;

namespace SOLID.Effects
{
    /// <summary>
    /// A particle effect that can be played, asked whether it still plays, and played to its end.
    /// </summary>
    public interface IEffectPlayer
    {
        void PlayEffect();

        bool IsPlaying();

        void PlayEnd(GameObject go);
    }
}
