/*
 * Asset holding an array of scene names and a flag marking the pack random.
 */
using UnityEngine;

[CreateAssetMenu]
public class LevelPack : ScriptableObject
{
    public bool random;
    public string[] sceneNames;
}
