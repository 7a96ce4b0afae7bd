using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.PathManager
{
    /// <summary>
    /// Turns the path nodes into the spline one team member walks: a smooth curve through the
    /// nodes, shifted sideways and back by the member's place in the formation.
    /// </summary>
    public static class LJPathManager
    {
        /// <summary>
        /// Points added on the curve between two nodes.
        /// </summary>
        public const int PointsPerSegment = 4;

        /// <summary>
        /// A point of a walked spline; IsNode marks the point of node NodeIndex.
        /// </summary>
        public struct SplinePoint
        {
            public Vector3 Position;
            public bool IsNode;
            public int NodeIndex;
        }

        /// <summary>
        /// The spline through nodes (sorted) for a member standing back behind and side to the
        /// side of the path.
        /// </summary>
        public static List<SplinePoint> CreateSpline(LJPathNode[] nodes, float back, float side)
        {
            List<SplinePoint> points = new List<SplinePoint>();
            if (nodes == null || nodes.Length == 0)
            {
                return points;
            }

            Vector3[] shifted = new Vector3[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                Vector3 forward = Direction(nodes, i);
                Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;
                shifted[i] = nodes[i].transform.position - forward * back + right * side;
            }

            for (int i = 0; i < shifted.Length; i++)
            {
                SplinePoint node = new SplinePoint();
                node.Position = shifted[i];
                node.IsNode = true;
                node.NodeIndex = i;
                points.Add(node);
                if (i == shifted.Length - 1)
                {
                    break;
                }

                Vector3 p0 = shifted[i > 0 ? i - 1 : i];
                Vector3 p1 = shifted[i];
                Vector3 p2 = shifted[i + 1];
                Vector3 p3 = shifted[i + 2 < shifted.Length ? i + 2 : i + 1];
                for (int k = 1; k <= PointsPerSegment; k++)
                {
                    SplinePoint sp = new SplinePoint();
                    sp.Position = CatmullRom(p0, p1, p2, p3, (float)k / (PointsPerSegment + 1));
                    sp.IsNode = false;
                    sp.NodeIndex = i;
                    points.Add(sp);
                }
            }
            return points;
        }

        /// <summary>
        /// The flat direction of the path at node i (toward the next node; the last node keeps the
        /// direction it was reached from).
        /// </summary>
        public static Vector3 Direction(LJPathNode[] nodes, int i)
        {
            Vector3 dir;
            if (i + 1 < nodes.Length)
            {
                dir = nodes[i + 1].transform.position - nodes[i].transform.position;
            }
            else if (i > 0)
            {
                dir = nodes[i].transform.position - nodes[i - 1].transform.position;
            }
            else
            {
                dir = nodes[i].transform.forward;
            }
            dir.y = 0;
            if (dir.sqrMagnitude < 0.0001f)
            {
                return Vector3.forward;
            }
            return dir.normalized;
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }
    }
}
