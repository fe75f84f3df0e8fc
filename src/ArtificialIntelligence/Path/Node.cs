/*
 * One grid cell: its fixed walkability, centre and indices, plus A* costs and a parent that every
 * search overwrites, because all searches share these node objects.
 */
using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // One cell of the path finding grid
    internal class Node
    {
        internal bool walkable;
        internal Vector3 worldPosition;
        internal int gridX;
        internal int gridY;

        // A* search state
        internal int gCost;
        internal int hCost;
        internal Node parent;

        /// <summary>
        /// Estimated total cost through this node; the search picks the lowest.
        /// </summary>
        internal int fCost { get { return gCost + hCost; } }

        internal Node (bool _walkable, Vector3 _worldPosition, int _gridX, int _gridY)
        {
            this.walkable = _walkable;
            this.worldPosition = _worldPosition;
            this.gridX = _gridX;
            this.gridY = _gridY;
        }
    }
}
