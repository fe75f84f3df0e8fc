/// <summary>
/// The trap an ImpactEffectsList or a TrapAudioFiles entry belongs to.
/// </summary>
public enum TrapsType
{
    Bomb,
    Saw,
    Thorns
}
