/*
 * Asset, created from the editor's Create menu, holding an array of RankValues.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class RankData : ScriptableObject
{
    public RankValues[] data;
}
