using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.MercenarySoldier2.Protocols;

/// <summary>
/// Builds the cells of one maze from its castle row and keeps them. The layout follows from the
/// row alone: from cell 0 at grid (0, 0) a main path of WayLength cells, then ExtraWay side paths
/// of ExtraLength cells, each grown a step at a time in a direction drawn from the row's seed.
/// Cells are numbered in the order they are made, so the ids in ExtraInfo (id|type|param) and
/// those the server reports name the same cells. Grid +Y is world +Z (Up), +X is world +X (Right).
/// </summary>
[Serializable]
public class LJMazeBuilder
{
    /// <summary>
    /// Distance between the centres of two neighbouring cells.
    /// </summary>
    public const float CellWidth = 22.0f;

    /// <summary>
    /// Cells at most this many grid steps from the standing cell are shown.
    /// </summary>
    public const int ViewRange = 2;

    /// <summary>
    /// A newly shown cell rises this far, over RiseTime seconds.
    /// </summary>
    public const float RiseDepth = 5.0f;
    public const float RiseTime = 0.5f;

    //通关标记
    public GameObject mBoxPassIcon;
    public GameObject mMonsterPassIcon;
    public GameObject mBossPassIcon;

    private GameCellInfo[] mCells = new GameCellInfo[0];
    private Dictionary<long, GameCellInfo> mGrid = new Dictionary<long, GameCellInfo>();

    public GameCellInfo[] GameCellInfos
    {
        get
        {
            return mCells;
        }
    }

    /// <summary>
    /// Builds the cells of the row under root. Cells named in passed are marked passed.
    /// </summary>
    public void Build(LJMazeLogic level, Transform root, LJDtMysticCastleTab cfg, List<int> passed)
    {
        Clear();

        List<GameCellInfo> cells = new List<GameCellInfo>();
        LogicBattleTool.Math.Random random = new LogicBattleTool.Math.Random(cfg.Randseed);

        GameCellInfo start = AddCell(level, cells, null, 0, 0, passed);
        GrowPath(level, cells, random, start, cfg.WayLength - 1, passed);
        int mainCount = cells.Count;
        for (int i = 0; i < cfg.ExtraWay; i++)
        {
            GameCellInfo from = cells[random.GerRandomRange(0, mainCount)];
            GrowPath(level, cells, random, from, cfg.ExtraLength, passed);
        }
        mCells = cells.ToArray();

        Vector3 bossSkewing = ParseVector(cfg.BossSkewing);
        foreach (GameCellInfo cell in mCells)
        {
            CreateCellObject(cell, root);
        }

        if (cfg.ExtraInfo != null)
        {
            foreach (List<int> info in cfg.ExtraInfo)
            {
                if (info.Count > 2 && info[0] >= 0 && info[0] < mCells.Length)
                {
                    LJMazeCellType type = (LJMazeCellType)info[1];
                    mCells[info[0]].SetExtraInfo(type, info[2], type == LJMazeCellType.Boss ? bossSkewing : Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Destroys the objects of the cells built last.
    /// </summary>
    public void Clear()
    {
        foreach (GameCellInfo cell in mCells)
        {
            if (cell.CellObject != null)
            {
                UnityEngine.Object.Destroy(cell.CellObject);
            }
        }
        mCells = new GameCellInfo[0];
        mGrid.Clear();
    }

    /// <summary>
    /// The cell at grid x, y, or null.
    /// </summary>
    public GameCellInfo GetCell(int x, int y)
    {
        GameCellInfo cell;
        mGrid.TryGetValue(GridKey(x, y), out cell);
        return cell;
    }

    /// <summary>
    /// The direction of a one-step grid offset: +y Up, -y Down, -x Left, +x Right.
    /// </summary>
    public LJMazeDirection GetDirection(int x, int y)
    {
        if (y > 0)
        {
            return LJMazeDirection.Up;
        }
        if (y < 0)
        {
            return LJMazeDirection.Down;
        }
        if (x < 0)
        {
            return LJMazeDirection.Left;
        }
        return LJMazeDirection.Right;
    }

    public static void GetOffset(LJMazeDirection dir, out int x, out int y)
    {
        x = 0;
        y = 0;
        switch (dir)
        {
            case LJMazeDirection.Up: y = 1; break;
            case LJMazeDirection.Down: y = -1; break;
            case LJMazeDirection.Left: x = -1; break;
            case LJMazeDirection.Right: x = 1; break;
        }
    }

    public static GameCellInfo.EDoorFlag GetDoor(LJMazeDirection dir)
    {
        switch (dir)
        {
            case LJMazeDirection.Up: return GameCellInfo.EDoorFlag.Up;
            case LJMazeDirection.Down: return GameCellInfo.EDoorFlag.Down;
            case LJMazeDirection.Left: return GameCellInfo.EDoorFlag.Left;
            default: return GameCellInfo.EDoorFlag.Right;
        }
    }

    /// <summary>
    /// Shows the cells within ViewRange of cell and hides the others; a cell shown anew rises
    /// into place. The running maze battle then shows the monsters and boxes of the shown cells.
    /// </summary>
    public void ClipCells(GameCellInfo cell)
    {
        List<GameCellInfo> visible = new List<GameCellInfo>();
        foreach (GameCellInfo other in mCells)
        {
            bool show = Mathf.Abs(other.X - cell.X) + Mathf.Abs(other.Y - cell.Y) <= ViewRange;
            if (show)
            {
                visible.Add(other);
                if (!other.CellObject.activeSelf)
                {
                    other.CellObject.SetActive(true);
                    other.mBAnimate = true;
                    other.mfTime = Time.time;
                    other.CellObject.transform.position = other.mOldPosition - Vector3.up * RiseDepth;
                }
            }
            else
            {
                other.mBAnimate = false;
                other.CellObject.transform.position = other.mOldPosition;
                other.CellObject.SetActive(false);
            }
        }

        LJDungeonsBattle battle = LJBattle.Instance as LJDungeonsBattle;
        if (battle != null)
        {
            battle.OnMonsterBoxShow(visible);
        }
    }

    /// <summary>
    /// Moves the rising cells to where they are at time now (mfTime holds when each began), so
    /// more than one call a frame changes nothing.
    /// </summary>
    public void UpdateAnimate(float now)
    {
        foreach (GameCellInfo cell in mCells)
        {
            if (!cell.mBAnimate)
            {
                continue;
            }
            float t = Mathf.Clamp01((now - cell.mfTime) / RiseTime);
            cell.CellObject.transform.position = Vector3.Lerp(cell.mOldPosition - Vector3.up * RiseDepth, cell.mOldPosition, t);
            if (t >= 1)
            {
                cell.mBAnimate = false;
            }
        }
    }

    private void GrowPath(LJMazeLogic level, List<GameCellInfo> cells, LogicBattleTool.Math.Random random,
        GameCellInfo from, int length, List<int> passed)
    {
        GameCellInfo cur = from;
        List<LJMazeDirection> free = new List<LJMazeDirection>();
        for (int i = 0; i < length; i++)
        {
            free.Clear();
            for (int d = 0; d < 4; d++)
            {
                int x, y;
                GetOffset((LJMazeDirection)d, out x, out y);
                if (GetCell(cur.X + x, cur.Y + y) == null)
                {
                    free.Add((LJMazeDirection)d);
                }
            }
            if (free.Count == 0)
            {
                break;
            }
            LJMazeDirection dir = free[random.GerRandomRange(0, free.Count)];
            int dx, dy;
            GetOffset(dir, out dx, out dy);
            GameCellInfo next = AddCell(level, cells, cur, cur.X + dx, cur.Y + dy, passed);
            cur.DoorMask |= GetDoor(dir);
            next.DoorMask |= GetDoor((LJMazeDirection)(((int)dir + 2) % 4));
            next.CellDir = dir;
            cur = next;
        }
    }

    private GameCellInfo AddCell(LJMazeLogic level, List<GameCellInfo> cells, GameCellInfo parent, int x, int y, List<int> passed)
    {
        int id = cells.Count;
        GameCellInfo cell = new GameCellInfo(level, parent, x, y, id, passed != null && passed.Contains(id));
        cell.CellListIndex = id;
        cells.Add(cell);
        mGrid[GridKey(x, y)] = cell;
        return cell;
    }

    /// <summary>
    /// The cell's object, its mini map object (picked by the walk panel's map taps) and its
    /// direction arrows, one a door (clicked to walk that way), shown while the team stands there.
    /// </summary>
    private void CreateCellObject(GameCellInfo cell, Transform root)
    {
        GameObject obj = new GameObject("Cell" + cell.CellID);
        obj.transform.parent = root;
        obj.transform.position = new Vector3(cell.X * CellWidth, cell.Heigth, cell.Y * CellWidth);
        obj.transform.rotation = Quaternion.identity;
        cell.mOldPosition = obj.transform.position;
        cell.CellObject = obj;

        GameObject mini = new GameObject("MiniCell" + cell.CellID);
        mini.transform.parent = obj.transform;
        mini.transform.localPosition = Vector3.zero;
        mini.AddComponent<LJBhvMazeCell>().CellID = cell.CellID;

        GameObject bb = new GameObject("BB" + cell.CellID);
        bb.transform.parent = obj.transform;
        bb.transform.localPosition = Vector3.zero;
        for (int d = 0; d < 4; d++)
        {
            LJMazeDirection dir = (LJMazeDirection)d;
            if ((cell.DoorMask & GetDoor(dir)) == 0)
            {
                continue;
            }
            int x, y;
            GetOffset(dir, out x, out y);
            GameObject arrow = new GameObject("Direction" + dir);
            arrow.transform.parent = bb.transform;
            arrow.transform.localPosition = new Vector3(x, 0, y) * (CellWidth / 4);
            arrow.AddComponent<LJBhvDirectionType>().dir = dir;
        }
        bb.SetActive(false);
        cell.BbObject = bb;
        obj.SetActive(false);
    }

    private static long GridKey(int x, int y)
    {
        return ((long)x << 32) | (uint)y;
    }

    /// <summary>
    /// "x|y|z" to a vector; missing or bad parts are 0.
    /// </summary>
    private static Vector3 ParseVector(string text)
    {
        Vector3 v = Vector3.zero;
        if (string.IsNullOrEmpty(text))
        {
            return v;
        }
        string[] parts = text.Split('|');
        for (int i = 0; i < parts.Length && i < 3; i++)
        {
            float f;
            if (float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                v[i] = f;
            }
        }
        return v;
    }
}
