/*
 * Carries one Character to the store's scroll view as a cell's data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.CharacterStore
{
    public class CellDto
    {
        internal Character person;
            
    }
}
