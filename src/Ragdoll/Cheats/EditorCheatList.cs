/*
 * Declares an empty internal class in the cheats namespace.
 */
using UnityEngine;

namespace Ragdoll.Cheats
{
    class EditorCheatList
    {

    }
}
