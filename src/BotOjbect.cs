/*
 * A ScriptableObject that holds one serialized character object reference.
 */
using UnityEngine;
using UnityEngine.UI.Extensions.CharacterStore;

internal class BotOjbect : ScriptableObject
{
    [UnityEngine.SerializeField]
    internal CharacterObject currentBot;
}
