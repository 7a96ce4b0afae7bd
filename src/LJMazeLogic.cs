using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

/// <summary>
/// The maze of the mystic castle battle. It sits on the scene's template object "StandardCell",
/// builds the cells of a castle row under itself and keeps the cell the team stands on. Moves go
/// through open doors only; monsters, bosses and boxes stand on the cells that ExtraInfo names,
/// until the cell is passed.
/// </summary>
public class LJMazeLogic : MonoBehaviour
{
    /// <summary>
    /// The tutorial maze is castle row 1, entered at cell 0.
    /// </summary>
    private const int FakeConfigId = 1;

    public LJMazeBuilder mBuild = new LJMazeBuilder();

    /// <summary>
    /// The cell the team stands on.
    /// </summary>
    public GameCellInfo mStandCell;

    private LJDtConfig mCastleCfg;
    private LJDtMysticCastleTab mMazeConfig;
    private bool mIsVirtualBattle;

    private Dictionary<int, Transform> mMonsters = new Dictionary<int, Transform>();
    private Dictionary<int, int> mMonsterGroupIDs = new Dictionary<int, int>();
    private Dictionary<int, Transform> mBoxes = new Dictionary<int, Transform>();

    public bool IsVirtualBattle
    {
        get
        {
            return mIsVirtualBattle;
        }
    }

    public void SetVirtualBattle(bool isVirtual)
    {
        mIsVirtualBattle = isVirtual;
    }

    /// <summary>
    /// Asks the data layer for the castle table.
    /// </summary>
    public void LoadCfg()
    {
        LJGame.Instance.SendMessage(this, MsgTarget.Data,
            new LJMsgDtQuery(LJDataGlobal.IdDtCfgMysticCastle, OnCfgLoaded, new LJData.QPAll()));
    }

    private void OnCfgLoaded(LJData data)
    {
        mCastleCfg = data as LJDtConfig;
    }

    public LJDtMysticCastleTab GetMazeConfig()
    {
        return mMazeConfig;
    }

    /// <summary>
    /// The tutorial maze: castle row 1 from cell 0.
    /// </summary>
    public void InitFakeMazeLevel(List<int> passPoints)
    {
        InitMazeLevel(FakeConfigId, 0, passPoints);
    }

    /// <summary>
    /// Builds the maze of castle row configId with the team on cell curPointId; the cells in
    /// passPoints are passed and hold no monster or box any more.
    /// </summary>
    public void InitMazeLevel(int configId, int curPointId, List<int> passPoints)
    {
        mMazeConfig = mCastleCfg != null ? mCastleCfg.GetTab(configId) as LJDtMysticCastleTab : null;
        mMonsters.Clear();
        mMonsterGroupIDs.Clear();
        mBoxes.Clear();
        if (mMazeConfig == null)
        {
            Debug.LogError("Maze config is invalid, id=" + configId);
            mBuild.Clear();
            mStandCell = null;
            return;
        }

        mBuild.Build(this, transform, mMazeConfig, passPoints);
        GameCellInfo[] cells = mBuild.GameCellInfos;
        mStandCell = curPointId >= 0 && curPointId < cells.Length ? cells[curPointId] : cells[0];

        foreach (GameCellInfo cell in cells)
        {
            if (cell.IsPassed)
            {
                continue;
            }
            if (cell.CellType == LJMazeCellType.Moster || cell.CellType == LJMazeCellType.Boss)
            {
                // The monsters face back toward the cell the path came from.
                Transform anchor = CreateAnchor(cell, "Monster");
                anchor.position = cell.CellObject.transform.position + cell.BossPoss;
                if (cell.Parent != null)
                {
                    Vector3 dir = cell.CellObject.transform.position - cell.Parent.CellObject.transform.position;
                    anchor.forward = new Vector3(dir.x, 0, dir.z).normalized;
                }
                mMonsters[cell.CellID] = anchor;
                mMonsterGroupIDs[cell.CellID] = cell.ItemId;
            }
            else if (cell.CellType == LJMazeCellType.Item)
            {
                mBoxes[cell.CellID] = CreateAnchor(cell, "Box");
            }
        }
    }

    private Transform CreateAnchor(GameCellInfo cell, string name)
    {
        GameObject obj = new GameObject(name + cell.CellID);
        obj.transform.parent = cell.CellObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        return obj.transform;
    }

    public GameCellInfo GetCurPoint()
    {
        return mStandCell;
    }

    public LJMazeCellType GetCurPointType()
    {
        return mStandCell != null ? mStandCell.CellType : LJMazeCellType.None;
    }

    /// <summary>
    /// Monster anchors by cell id, for the cells whose monsters are still alive.
    /// </summary>
    public Dictionary<int, Transform> GetMonsters()
    {
        return mMonsters;
    }

    /// <summary>
    /// Monster team ids by cell id, the same cells as GetMonsters.
    /// </summary>
    public Dictionary<int, int> GetMonsterGroupIDs()
    {
        return mMonsterGroupIDs;
    }

    /// <summary>
    /// Box anchors by cell id, for the boxes not yet opened.
    /// </summary>
    public Dictionary<int, Transform> GetBoxes()
    {
        return mBoxes;
    }

    /// <summary>
    /// The box of the standing cell is open: it leaves the box list.
    /// </summary>
    public void SetOpenBox(bool open)
    {
        if (open && mStandCell != null)
        {
            mBoxes.Remove(mStandCell.CellID);
        }
    }

    /// <summary>
    /// The team has come to rest: the cells around it are shown.
    /// </summary>
    public void MoveWait()
    {
        if (mStandCell != null)
        {
            mBuild.ClipCells(mStandCell);
        }
    }

    /// <summary>
    /// Shows the direction arrows of the standing cell, or hides them all.
    /// </summary>
    public void SetBBvis(bool visible)
    {
        foreach (GameCellInfo cell in mBuild.GameCellInfos)
        {
            if (cell.BbObject != null)
            {
                cell.BbObject.SetActive(visible && cell == mStandCell);
            }
        }
    }

    public bool CanMoveWithAbsoluteDir(LJMazeDirection dir)
    {
        return GetNeighbour(dir) != null;
    }

    /// <summary>
    /// Steps onto the neighbour through the door of dir; no step when that door is closed.
    /// </summary>
    public void MoveWithAbsoluteDir(LJMazeDirection dir)
    {
        GameCellInfo next = GetNeighbour(dir);
        if (next != null)
        {
            mStandCell = next;
        }
    }

    private GameCellInfo GetNeighbour(LJMazeDirection dir)
    {
        if (mStandCell == null || (mStandCell.DoorMask & LJMazeBuilder.GetDoor(dir)) == 0)
        {
            return null;
        }
        int x, y;
        LJMazeBuilder.GetOffset(dir, out x, out y);
        return mBuild.GetCell(mStandCell.X + x, mStandCell.Y + y);
    }

    /// <summary>
    /// Called each frame (by the engine and by the battle): moves the rising cells on.
    /// </summary>
    public void Update()
    {
        mBuild.UpdateAnimate(Time.time);
    }
}
