// Stand-in for the Unity engine, not the real engine: navigation with straight-line agents that keep to
// the height of their area.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static readonly Dictionary<string, int> areas = new Dictionary<string, int> { ["Walkable"] = 0, ["Not Walkable"] = 1, ["Jump"] = 2 };

        /// <summary>Set by the host: the height of an area (by index) at x, z; NaN where it has none.</summary>
        public static Func<float, float, int, float> surface = (x, z, area) => 0f;

        public static int GetAreaFromName(string areaName) => areas.TryGetValue(areaName, out var area) ? area : -1;

        // The ground when the mask holds Walkable, else the lowest area it holds.
        internal static float Height(Vector3 p, int areaMask)
        {
            int area = 0;
            while (area < 31 && (areaMask & (1 << area)) == 0) area++;
            return surface(p.x, p.z, area);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float baseOffset;
        public int areaMask = NavMesh.AllAreas;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        bool hasPath;
        Vector3 target;

        /// <summary>At infinity until one is set, as for an agent without a path.</summary>
        public Vector3 destination
        {
            get => hasPath ? target : new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            set { target = value; hasPath = true; }
        }

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy && !float.IsNaN(NavMesh.Height(transform.position, areaMask));

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        // Straight toward the destination at the agent's speed, on the area's height plus baseOffset.
        internal void Step()
        {
            var p = transform.position;
            if (hasPath)
            {
                var way = new Vector3(target.x - p.x, 0, target.z - p.z);
                float step = speed * Time.deltaTime;
                p += way.magnitude <= step ? way : way.normalized * step;
            }
            float height = NavMesh.Height(p, areaMask);
            if (!float.IsNaN(height)) p.y = height + baseOffset;
            transform.position = p;
        }
    }
}
