using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Sits on the object of one maze cell and names the cell (GameCellInfo.CellID) that a ray
    /// hitting the object picks.
    /// </summary>
    public class LJBhvMazeCell : MonoBehaviour
    {
        public int CellID;
    }
}
