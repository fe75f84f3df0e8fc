/*
 * Bundles a start point, an end point and a callback that takes a Vector3 array and a bool, so one
 * value carries a whole path request.
 */
using UnityEngine;
using System;

namespace ArtificialIntelligence.Path
{
    internal struct PathRequest
    {
        internal Vector3 pathStart;
        internal Vector3 pathEnd;
        internal Action<Vector3[], bool> callback;

        internal PathRequest (Vector3 _start,Vector3 _end, Action<Vector3[], bool> _callback)
        {
            this.pathStart = _start;
            this.pathEnd = _end;
            this.callback = _callback;
        }
    }
}
