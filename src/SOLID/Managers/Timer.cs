/*
 * Declares an empty MonoBehaviour in the managers namespace.
 */
using UnityEngine;

namespace SOLID.Managers
{
    class Timer : MonoBehaviour
    {
    }
}
