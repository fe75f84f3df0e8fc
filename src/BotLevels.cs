/*
 * Asset listing scene names for bot matches, with a separate easier list and a random flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BotLevels")]
public class BotLevels : ScriptableObject
{
    public bool random;
    public List<string> levelNames;
    public List<string> easeLevelNames;
}
