namespace ArtificialIntelligence.Commands
{
    // What the bot's commander is looking for now
    internal enum Command
    {
        WeaponSearch,
        GunSearch,
        BoostSearch,
        ShieldSearch,
        FirstAidKitSearch,
        TargetSearch
    }
}
