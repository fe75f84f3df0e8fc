/*
 * One value per character of the store. A value's name is also the name of the hero's prefab, of
 * its save file (Save/Characters/<name>.json) and of the hero in network messages; saves and
 * assets store the number, so new values go at the end. Man is the free starting hero. The
 * comments give the store name (CharacterStoreData.CharacterName) where the name matches.
 */
namespace UnityEngine.UI.Extensions.CharacterStore
{
    internal enum HeroType
    {
        Man,            // Mr. Moustache
        BestMan,
        HarleyQueen,    // Crazy Girl
        Joker,          // Green Funnyman
        Leia,           // Space Princess
        Robot,          // C-3PP
        SailorMoon,     // Kawaii Princess
        Thanos,         // Explosive Ruler
        Tyson,          // Thai Sun
        Witcher,        // Monster Slayer
        Aquaman,        // Fish King
        Deadpool,       // Dead Suit
        PoisonIvy,      // Lily Rose
        Rick,           // Richard Cucumber
        WonderWoman,    // Epic Woman
        KungFuNinja,
        SlightlyDeadCorsair,
        LarryQuarter,
        LuckyPirate,
        AlienNut,
        DonnieT,
        CreepyThing,
        MysteriousWrestler,
        Cheerleader,
        DrAcula,
        PutOut,
        EvilPrincess,
        SnowGuardian,
        HowardDonnutson,
        WavyJoe,
        DragonNanny
    }
}
