// Stands in for the iOS Taptic Engine plugin (TapticEngine): this machine has no haptics, so a tap does nothing.
public static class TapticEngine
{
    public static void TriggerMedium() { }
}
