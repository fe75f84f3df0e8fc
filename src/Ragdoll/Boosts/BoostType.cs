namespace Ragdoll.Boosts
{
    /// <summary>
    /// The boost a Boost pickup gives: the jetpack or the amoeba.
    /// </summary>
    enum BoostType
    {
        Jet,
        Ameba
    }
}
