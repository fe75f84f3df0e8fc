/*
 * Builds, once in Awake, a fixed 2D array of path nodes covering gridWorldSize around this object,
 * marks each one walkable or not with a physics overlap test, and answers the pathfinder's two
 * queries: which node holds a world point, and what a node's neighbours are. Node positions are
 * cell centres, so the defaults (60 by 30, radius 0.5) give 60 by 30 nodes, the first at
 * worldBottomLeft plus (0.5, 0.5).
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // Grid of nodes over the level, centred on this object; a node is walkable when no collider of unwalkableMask reaches the middle of its cell
    internal class Grid : MonoBehaviour
    {
        [SerializeField]
        internal LayerMask unwalkableMask;
        [SerializeField]
        internal Vector2 gridWorldSize = new Vector2(60, 30);
        [SerializeField]
        internal float nodeRadius = 0.5f;

        private Node[,] grid;
        private float nodeDiameter;
        private int gridSizeX, gridSizeY;
        private Vector3 worldBottomLeft;

        private void Awake()
        {
            nodeDiameter = nodeRadius * 2;
            // Rounded, so a size that is not a whole multiple of the diameter gives a grid
            // slightly larger or smaller than gridWorldSize.
            gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
            gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
            CreateGrid();
        }

        void CreateGrid()
        {
            grid = new Node[gridSizeX, gridSizeY];
            worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2 - Vector3.up * gridWorldSize.y / 2;

            for (int x = 0; x < gridSizeX; x++)
            {
                for (int y = 0; y < gridSizeY; y++)
                {
                    Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.up * (y * nodeDiameter + nodeRadius);
                    // The box is nodeRadius on a side, so only a collider reaching within
                    // nodeRadius/2 of the centre on each axis blocks the node; this class sets
                    // walkable only here.
                    bool walkable = Physics2D.OverlapBox(worldPoint, Vector2.one * nodeRadius, 0, unwalkableMask) == null;
                    grid[x, y] = new Node(walkable, worldPoint, x, y);
                }
            }
        }

        internal List<Node> GetNeighbours(Node node)
        {
            List<Node> neighbours = new List<Node>();

            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (x == 0 && y == 0) continue;

                    int checkX = node.gridX + x;
                    int checkY = node.gridY + y;

                    // Edge and corner nodes get fewer than eight neighbours; diagonals are
                    // included even between two blocked cells.
                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }
            }
            return neighbours;
        }

        // The node whose cell holds the point; points outside the grid give the nearest border node
        internal Node NodeFromWorldPoint(Vector3 worldPosition)
        {
            int x = Mathf.Clamp(Mathf.FloorToInt((worldPosition.x - worldBottomLeft.x) / nodeDiameter), 0, gridSizeX - 1);
            int y = Mathf.Clamp(Mathf.FloorToInt((worldPosition.y - worldBottomLeft.y) / nodeDiameter), 0, gridSizeY - 1);
            return grid[x, y];
        }
    }
}
