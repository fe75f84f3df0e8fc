namespace Ragdoll.Targets
{
    /// <summary>
    /// Who a Target is: the human player or a bot. Target prefabs store the value.
    /// </summary>
    public enum TargetType
    {
        Player,
        Bot
    }
}
