namespace ArtificialIntelligence.Commands
{
    // What the bot's commander is looking for now
    internal enum Command
    {
        WeaponSearch,
        BoostSearch,
        ShieldSearch,
        FirstAidKitSearch,
        TargetSearch
    }
}
