// Stand-in for the A* Pathfinding Project: one 2D grid graph scanned against Physics2D, A* paths, seekers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);
    public delegate void OnScanDelegate(AstarPath script);

    public abstract class GraphNode
    {
        internal GridGraph graph;
        internal Vector3 position;
        internal int area;
        bool walkable;

        public bool Walkable
        {
            get { return walkable; }
            set
            {
                walkable = value;
                if (graph != null)
                {
                    graph.areasDirty = true;
                }
            }
        }

        public uint Tag { get; set; }
    }

    public class GridNodeBase : GraphNode
    {
        internal int x;
        internal int z;
    }

    public class GridNode : GridNodeBase { }

    public struct NNInfo
    {
        public GraphNode node;
    }

    public abstract class NavGraph { }

    public class GridGraph : NavGraph
    {
        public int width;
        public int depth;
        public Vector3 center;
        public GridNode[] nodes;
        internal float nodeSize = 1f;
        internal bool areasDirty;

        static readonly int[] dx = { 1, -1, 0, 0, 1, 1, -1, -1 };
        static readonly int[] dz = { 0, 0, 1, -1, 1, -1, 1, -1 };

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
        }

        // Row 0 is the top row (highest world y), as TG_MapManager's restricted-tile and passable-tile loops expect.
        internal void Scan()
        {
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    var node = new GridNode { x = x, z = z };
                    // In this stub nodes always lie in the XY plane at center.z. The real
                    // GridGraph places its nodes by its center, rotation and node size, and by
                    // default in the XZ plane.
                    node.position = new Vector3(
                        center.x + (x + 0.5f - width * 0.5f) * nodeSize,
                        center.y - (z + 0.5f - depth * 0.5f) * nodeSize,
                        center.z);
                    node.Walkable = IsClear(node.position);
                    node.graph = this;
                    nodes[z * width + x] = node;
                }
            }
            areasDirty = true;
        }

        internal void UpdateArea(Bounds bounds)
        {
            if (nodes == null)
            {
                return;
            }
            Vector3 c = bounds.center;
            Vector3 s = bounds.size;
            float hx = s.x * 0.5f + nodeSize * 0.25f;
            float hy = s.y * 0.5f + nodeSize * 0.25f;
            foreach (GridNode node in nodes)
            {
                if (Math.Abs(node.position.x - c.x) <= hx && Math.Abs(node.position.y - c.y) <= hy)
                {
                    node.Walkable = IsClear(node.position);
                }
            }
        }

        bool IsClear(Vector3 p)
        {
            // This stub always tests a box half a node wide against two fixed layer names. The
            // real GridGraph takes its layer mask and collider shape and size from the graph's
            // collision settings.
            int mask = (1 << LayerMask.NameToLayer("ObstacleWall")) | (1 << LayerMask.NameToLayer("ObstacleLevelObject"));
            float side = nodeSize * 0.5f;
            return Physics2D.OverlapBox(new Vector2(p.x, p.y), new Vector2(side, side), 0f, mask) == null;
        }

        internal GridNode Nearest(Vector3 position)
        {
            if (nodes == null || nodes.Length == 0)
            {
                return null;
            }
            int x = Math.Clamp((int)Math.Round((position.x - center.x) / nodeSize + width * 0.5f - 0.5f), 0, width - 1);
            int z = Math.Clamp((int)Math.Round((center.y - position.y) / nodeSize + depth * 0.5f - 0.5f), 0, depth - 1);
            GridNode best = nodes[z * width + x];
            if (best.Walkable)
            {
                return best;
            }
            best = null;
            double bestDist = double.MaxValue;
            foreach (GridNode node in nodes)
            {
                if (!node.Walkable)
                {
                    continue;
                }
                double d = SqrDistance(node.position, position);
                if (d < bestDist)
                {
                    bestDist = d;
                    best = node;
                }
            }
            return best;
        }

        internal void RecomputeAreas()
        {
            areasDirty = false;
            if (nodes == null)
            {
                return;
            }
            foreach (GridNode node in nodes)
            {
                node.area = 0;
            }
            int area = 0;
            var stack = new Stack<GridNode>();
            foreach (GridNode seed in nodes)
            {
                if (!seed.Walkable || seed.area != 0)
                {
                    continue;
                }
                area++;
                seed.area = area;
                stack.Push(seed);
                while (stack.Count > 0)
                {
                    GridNode node = stack.Pop();
                    for (int i = 0; i < 4; i++)
                    {
                        GridNode other = At(node.x + dx[i], node.z + dz[i]);
                        if (other != null && other.Walkable && other.area == 0)
                        {
                            other.area = area;
                            stack.Push(other);
                        }
                    }
                }
            }
        }

        GridNode At(int x, int z)
        {
            if (x < 0 || z < 0 || x >= width || z >= depth)
            {
                return null;
            }
            return nodes[z * width + x];
        }

        // Neighbours in 8 directions; a diagonal step needs both side nodes walkable.
        internal IEnumerable<(GridNode node, long cost)> Neighbours(GridNode node, int[] tagPenalties)
        {
            long straight = (long)Math.Round(nodeSize * 1000.0);
            long diagonal = (long)Math.Round(nodeSize * 1000.0 * Math.Sqrt(2.0));
            for (int i = 0; i < 8; i++)
            {
                GridNode other = At(node.x + dx[i], node.z + dz[i]);
                if (other == null || !other.Walkable)
                {
                    continue;
                }
                if (i >= 4)
                {
                    GridNode a = At(node.x + dx[i], node.z);
                    GridNode b = At(node.x, node.z + dz[i]);
                    if (!a.Walkable || !b.Walkable)
                    {
                        continue;
                    }
                }
                // Here a step costs its distance plus the tag penalty only. In the real graph a
                // step also adds the node's own penalty, which this stub's nodes lack.
                long cost = i < 4 ? straight : diagonal;
                if (tagPenalties != null && other.Tag < tagPenalties.Length)
                {
                    cost += tagPenalties[other.Tag];
                }
                yield return (other, cost);
            }
        }

        internal static double SqrDistance(Vector3 a, Vector3 b)
        {
            double x = a.x - b.x, y = a.y - b.y, z = a.z - b.z;
            return x * x + y * y + z * z;
        }

        // Best-first search from start; stops at the first node isTarget accepts. Returns null if none is reached.
        internal List<GridNode> Search(GridNode start, GridNode goal, Func<GridNode, bool> isTarget, int[] tagPenalties)
        {
            var g = new Dictionary<GridNode, long> { [start] = 0 };
            var parent = new Dictionary<GridNode, GridNode>();
            var closed = new HashSet<GridNode>();
            var open = new PriorityQueue<GridNode, long>();
            open.Enqueue(start, Heuristic(start, goal));
            while (open.Count > 0)
            {
                GridNode node = open.Dequeue();
                if (!closed.Add(node))
                {
                    continue;
                }
                if (isTarget(node))
                {
                    return Trace(node, parent);
                }
                foreach (var (other, cost) in Neighbours(node, tagPenalties))
                {
                    long ng = g[node] + cost;
                    if (closed.Contains(other) || (g.TryGetValue(other, out long old) && old <= ng))
                    {
                        continue;
                    }
                    g[other] = ng;
                    parent[other] = node;
                    open.Enqueue(other, ng + Heuristic(other, goal));
                }
            }
            return null;
        }

        long Heuristic(GridNode node, GridNode goal)
        {
            return goal == null ? 0 : (long)(Math.Sqrt(SqrDistance(node.position, goal.position)) * 1000.0);
        }

        // Costs of every node reachable from start with a cost up to maxCost, with their predecessors.
        internal Dictionary<GridNode, long> Explore(GridNode start, long maxCost, int[] tagPenalties, Dictionary<GridNode, GridNode> parent)
        {
            var g = new Dictionary<GridNode, long> { [start] = 0 };
            var closed = new Dictionary<GridNode, long>();
            var open = new PriorityQueue<GridNode, long>();
            open.Enqueue(start, 0);
            while (open.Count > 0)
            {
                open.TryDequeue(out GridNode node, out long cost);
                if (closed.ContainsKey(node))
                {
                    continue;
                }
                closed[node] = cost;
                foreach (var (other, step) in Neighbours(node, tagPenalties))
                {
                    long ng = cost + step;
                    if (ng > maxCost || closed.ContainsKey(other) || (g.TryGetValue(other, out long old) && old <= ng))
                    {
                        continue;
                    }
                    g[other] = ng;
                    parent[other] = node;
                    open.Enqueue(other, ng);
                }
            }
            return closed;
        }

        internal static List<GridNode> Trace(GridNode node, Dictionary<GridNode, GridNode> parent)
        {
            var list = new List<GridNode> { node };
            while (parent.TryGetValue(node, out node))
            {
                list.Add(node);
            }
            list.Reverse();
            return list;
        }
    }

    public class AstarData
    {
        public GridGraph gridGraph = new GridGraph();
    }

    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode n1, GraphNode n2)
        {
            if (n1.graph != null && n1.graph.areasDirty)
            {
                n1.graph.RecomputeAreas();
            }
            return n1.Walkable && n2.Walkable && n1.area == n2.area;
        }
    }

    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        internal bool failed;
        internal OnPathDelegate callback;
        internal Seeker seeker;
        internal OnPathDelegate seekerCallback;
        internal int[] tagPenalties;

        public bool error => failed;

        internal abstract void Calculate(GridGraph graph);

        internal void Finish(List<GridNode> nodes)
        {
            vectorPath = new List<Vector3>();
            if (nodes == null || nodes.Count == 0)
            {
                failed = true;
                return;
            }
            foreach (GridNode node in nodes)
            {
                vectorPath.Add(node.position);
            }
            if (vectorPath.Count == 1)
            {
                vectorPath.Add(vectorPath[0]);
            }
        }
    }

    public class ABPath : Path
    {
        internal Vector3 startPoint;
        internal Vector3 endPoint;
        internal GridNode endNode;

        internal void Setup(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            startPoint = start;
            endPoint = end;
            this.callback = callback;
        }

        internal override void Calculate(GridGraph graph)
        {
            GridNode startNode = graph.Nearest(startPoint);
            endNode = graph.Nearest(endPoint);
            if (startNode == null || endNode == null || !PathUtilities.IsPathPossible(startNode, endNode))
            {
                Finish(null);
                return;
            }
            Finish(graph.Search(startNode, endNode, node => node == endNode, tagPenalties));
        }
    }

    public abstract class PathEndingCondition
    {
        internal abstract bool TargetFound(GraphNode node);
    }

    public class ABPathEndingCondition : PathEndingCondition
    {
        protected ABPath abPath;

        public ABPathEndingCondition(ABPath p)
        {
            abPath = p;
        }

        internal override bool TargetFound(GraphNode node)
        {
            return node == abPath.endNode;
        }
    }

    public class EndingConditionProximity : ABPathEndingCondition
    {
        public float maxDistance = 10;

        public EndingConditionProximity(ABPath p, float maxDistance) : base(p)
        {
            this.maxDistance = maxDistance;
        }

        // Compared in whole millimetres, so a neighbour exactly maxDistance away counts despite float rounding.
        internal override bool TargetFound(GraphNode node)
        {
            double x = Math.Round(node.position.x * 1000.0) - Math.Round(abPath.endPoint.x * 1000.0);
            double y = Math.Round(node.position.y * 1000.0) - Math.Round(abPath.endPoint.y * 1000.0);
            double z = Math.Round(node.position.z * 1000.0) - Math.Round(abPath.endPoint.z * 1000.0);
            double max = Math.Round(maxDistance * 1000.0);
            return x * x + y * y + z * z <= max * max;
        }
    }

    public class XPath : ABPath
    {
        public PathEndingCondition endingCondition;

        public static XPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var path = new XPath();
            path.Setup(start, end, callback);
            return path;
        }

        internal override void Calculate(GridGraph graph)
        {
            GridNode startNode = graph.Nearest(startPoint);
            endNode = graph.Nearest(endPoint);
            if (startNode == null || endNode == null)
            {
                Finish(null);
                return;
            }
            PathEndingCondition condition = endingCondition ?? new ABPathEndingCondition(this);
            Finish(graph.Search(startNode, endNode, node => condition.TargetFound(node), tagPenalties));
        }
    }

    public class RandomPath : ABPath
    {
        public int spread = 5000;
        public float aimStrength;
    }

    public class FleePath : RandomPath
    {
        internal static System.Random random = new System.Random(0);
        Vector3 avoid;
        int searchLength;

        public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null)
        {
            var path = new FleePath { avoid = avoid, searchLength = searchLength };
            path.Setup(start, avoid, callback);
            return path;
        }

        // Explores up to searchLength + spread and ends at the node past searchLength farthest from avoid;
        // aimStrength below 1 mixes in up to (1 - aimStrength) * spread of randomness.
        internal override void Calculate(GridGraph graph)
        {
            GridNode startNode = graph.Nearest(startPoint);
            if (startNode == null)
            {
                Finish(null);
                return;
            }
            var parent = new Dictionary<GridNode, GridNode>();
            Dictionary<GridNode, long> reached = graph.Explore(startNode, (long)searchLength + Math.Max(spread, 0), tagPenalties, parent);
            bool anyFar = false;
            foreach (long cost in reached.Values)
            {
                anyFar |= cost >= searchLength;
            }
            GridNode best = startNode;
            double bestScore = double.MinValue;
            foreach (var pair in reached)
            {
                if ((anyFar && pair.Value < searchLength) || (!anyFar && pair.Key == startNode && reached.Count > 1))
                {
                    continue;
                }
                double score = Math.Clamp(aimStrength, 0f, 1f) * Math.Sqrt(GridGraph.SqrDistance(pair.Key.position, avoid)) * 1000.0;
                if (aimStrength < 1f)
                {
                    score += random.NextDouble() * (1f - Math.Max(aimStrength, 0f)) * spread;
                }
                if (score > bestScore)
                {
                    bestScore = score;
                    best = pair.Key;
                }
            }
            Finish(GridGraph.Trace(best, parent));
        }
    }

    public abstract class VersionedMonoBehaviour : MonoBehaviour { }

    public class Seeker : VersionedMonoBehaviour
    {
        public int[] tagPenalties = new int[32];
        internal Path current;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new ABPath();
            path.Setup(start, end, null);
            return StartPath(path, callback);
        }

        // The path is calculated and handed to the callbacks by AstarPath a frame or two later.
        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            current = p;
            p.seeker = this;
            p.seekerCallback = callback;
            p.tagPenalties = (int[])tagPenalties.Clone();
            AstarPath.active.Enqueue(p);
            return p;
        }
    }

    public class AstarPath : VersionedMonoBehaviour
    {
        public static AstarPath active;
        public static event OnScanDelegate OnLatePostScan;

        AstarData astarData;
        List<object> pending = new List<object>();
        List<object> ready = new List<object>();

        static AstarPath()
        {
            EngineHost.Resetting += () =>
            {
                active = null;
                OnLatePostScan = null;
                FleePath.random = new System.Random(0);
            };
        }

        public AstarData data => astarData ??= new AstarData();

        public void Scan()
        {
            data.gridGraph.Scan();
            OnLatePostScan?.Invoke(this);
        }

        // Applied with the queued paths on a later frame, after a Destroy in this frame has taken effect.
        public void UpdateGraphs(Bounds b)
        {
            pending.Add(b);
        }

        public NNInfo GetNearest(Vector3 position)
        {
            return new NNInfo { node = data.gridGraph.Nearest(position) };
        }

        internal void Enqueue(Path p)
        {
            pending.Add(p);
        }

        void Awake()
        {
            active = this;
        }

        void OnDestroy()
        {
            if (active == this)
            {
                active = null;
            }
        }

        // Work queued in one frame is done on the next Update that starts after that frame.
        void Update()
        {
            List<object> work = ready;
            ready = pending;
            pending = new List<object>();
            foreach (object item in work)
            {
                if (item is Bounds bounds)
                {
                    data.gridGraph.UpdateArea(bounds);
                    continue;
                }
                var path = (Path)item;
                Seeker seeker = path.seeker;
                if (seeker == null || seeker.current != path)
                {
                    continue;
                }
                path.Calculate(data.gridGraph);
                seeker.current = null;
                path.callback?.Invoke(path);
                path.seekerCallback?.Invoke(path);
            }
        }
    }
}

// The scripts name these namespaces in using-directives only; a namespace exists in an assembly only through a type.
namespace Pathfinding.Util
{
    internal static class UtilNamespace
    {
    }
}

namespace Pathfinding.RVO.Sampled
{
    internal static class SampledNamespace
    {
    }
}

namespace Pathfinding.RVO.Examples
{
    internal static class ExamplesNamespace
    {
    }
}
