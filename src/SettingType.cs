/*
 * The switches of the settings menu.
 */
public enum SettingType
{
    music,
    sound,
    vibro
}
