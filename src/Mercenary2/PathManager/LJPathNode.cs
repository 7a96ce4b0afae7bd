using System;
using UnityEngine;

namespace Cymevel.Mercenary2.PathManager
{
    /// <summary>
    /// A point of a battle path, placed under the scene's path manager object. Nodes are walked
    /// in Index order; at a Fight node the team stops for a battle. CameraAngle is the camera's
    /// angle while the team is at the node.
    /// </summary>
    public class LJPathNode : MonoBehaviour, IComparable
    {
        public int Index;
        public LJPathNodeType NodeType = LJPathNodeType.Move;
        public float CameraAngle = 30f;

        public int CompareTo(object obj)
        {
            LJPathNode other = obj as LJPathNode;
            if (other == null)
            {
                return 1;
            }
            return Index.CompareTo(other.Index);
        }
    }
}
