/*
 * Declares an empty internal class with no members or behaviour.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Managers
{
    internal class CleanManager
    {
    }
}
