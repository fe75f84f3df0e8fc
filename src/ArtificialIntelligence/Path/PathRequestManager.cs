/*
 * Queues path requests and answers each one synchronously inside RequestPath. A request made from
 * within a callback is only enqueued and is handled by the outer loop, so callbacks run in request
 * order and never nest. Each answer is a waypoint array or null, passed with a success flag. The
 * Grid is found on first use and cached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArtificialIntelligence.Path
{
    // Answers path requests one after another with an A* search over the level's Grid
    internal static class PathRequestManager
    {
        private static Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
        private static bool isProcessingPath;
        private static Grid grid;

        internal static void RequestPath (PathRequest request)
        {
            pathRequestQueue.Enqueue(request);

            if (isProcessingPath) return; // a callback asked for a path: it is answered after the current one

            isProcessingPath = true;
            try
            {
                while (pathRequestQueue.Count > 0)
                {
                    PathRequest current = pathRequestQueue.Dequeue();
                    Vector3[] waypoints = FindPath(current.pathStart, current.pathEnd);
                    current.callback(waypoints, waypoints != null);
                }
            }
            finally
            {
                // Clearing the flag in finally means a throwing callback does not leave later
                // calls only enqueueing; requests still in the queue wait for the next
                // RequestPath.
                isProcessingPath = false;
            }
        }

        private static Vector3[] FindPath (Vector3 startPos, Vector3 targetPos)
        {
            if (grid == null)
            {
                grid = Object.FindObjectOfType<Grid>();
                if (grid == null) return null;
            }

            Node startNode = grid.NodeFromWorldPoint(startPos);
            Node targetNode = grid.NodeFromWorldPoint(targetPos);

            if (!startNode.walkable || !targetNode.walkable) return null;

            List<Node> openSet = new List<Node>();
            HashSet<Node> inOpenSet = new HashSet<Node>();
            HashSet<Node> closedSet = new HashSet<Node>();

            // Costs are reset only for the start; other nodes keep values from earlier searches,
            // which is why a neighbour not in the open set is re-scored whatever its old gCost.
            startNode.gCost = 0;
            startNode.hCost = GetDistance(startNode, targetNode);
            startNode.parent = null;
            openSet.Add(startNode);
            inOpenSet.Add(startNode);

            while (openSet.Count > 0)
            {
                // A linear scan of the open set for the lowest fCost, with ties going to the lower
                // hCost.
                int best = 0;
                for (int i = 1; i < openSet.Count; i++)
                {
                    if (openSet[i].fCost < openSet[best].fCost || openSet[i].fCost == openSet[best].fCost && openSet[i].hCost < openSet[best].hCost)
                    {
                        best = i;
                    }
                }

                Node currentNode = openSet[best];
                openSet.RemoveAt(best);
                inOpenSet.Remove(currentNode);
                closedSet.Add(currentNode);

                // Stopping when the target is taken from the open set, not when first reached,
                // keeps the path shortest under this heuristic.
                if (currentNode == targetNode)
                {
                    return RetracePath(startNode, targetNode);
                }

                foreach (Node neighbour in grid.GetNeighbours(currentNode))
                {
                    if (!neighbour.walkable || closedSet.Contains(neighbour)) continue;

                    int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
                    if (newCost < neighbour.gCost || !inOpenSet.Contains(neighbour))
                    {
                        neighbour.gCost = newCost;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;

                        if (inOpenSet.Add(neighbour))
                        {
                            openSet.Add(neighbour);
                        }
                    }
                }
            }
            return null;
        }

        // Waypoints from the start to the end: the nodes where the path changes direction, and the last node
        private static Vector3[] RetracePath (Node startNode, Node endNode)
        {
            List<Node> path = new List<Node>();
            for (Node node = endNode; node != startNode; node = node.parent)
            {
                path.Add(node);
            }
            path.Reverse();

            // If the start and end share a cell, the loop adds nothing, so the end's centre is the
            // only waypoint.
            if (path.Count == 0)
            {
                return new Vector3[] { endNode.worldPosition };
            }

            List<Vector3> waypoints = new List<Vector3>();
            Node previous = startNode;
            for (int i = 0; i < path.Count; i++)
            {
                Node next = i + 1 < path.Count ? path[i + 1] : null;
                // A node is kept where its incoming and outgoing steps differ, or when it is last;
                // e.g. from (0,0) through (1,0),(2,0),(3,1) only (2,0) and (3,1) are kept.
                if (next == null || next.gridX - path[i].gridX != path[i].gridX - previous.gridX || next.gridY - path[i].gridY != path[i].gridY - previous.gridY)
                {
                    waypoints.Add(path[i].worldPosition);
                }
                previous = path[i];
            }
            return waypoints.ToArray();
        }

        private static int GetDistance (Node a, Node b)
        {
            int dstX = Mathf.Abs(a.gridX - b.gridX);
            int dstY = Mathf.Abs(a.gridY - b.gridY);

            // Octile distance scaled by 10: a diagonal step costs 14 and a straight one 10; e.g.
            // dx 5 and dy 2 give 14*2 + 10*3 = 58.
            return dstX > dstY ? 14 * dstY + 10 * (dstX - dstY) : 14 * dstX + 10 * (dstY - dstX);
        }
    }
}
