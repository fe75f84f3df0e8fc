// Stand-in for UnityEngine's Gradient (Unity is not available here): a plain value that the game hands on.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
    }
}
