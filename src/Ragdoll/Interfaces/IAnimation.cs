namespace Ragdoll.Interfaces
{
    /// <summary>
    /// Marks a fighter (Player, Bot); the settings live in its IAnimationProperties.
    /// </summary>
    interface IAnimation
    {
    }
}
