/*
 * Holds one maze cell of an LJMazeLogic level: grid position, parent cell, door mask, type, item,
 * boss position and its scene objects. The constructor sets position, ID and the passed flag.
 * SetExtraInfo later fills in type, item and boss position and reapplies the passed flag.
 * SetPassed spawns a pass icon above CellObject when the level's build has all three icons.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using System;

public class GameCellInfo
{

    /// <summary>
    /// Each side is one bit and combined values OR those bits together, so a side is tested with a
    /// bitwise and. For example, UL is 1 | 4 = 5 and UDLR is 15.
    /// </summary>
    [Flags]
    public enum EDoorFlag
    {
        None = 0,
        Up = 1 << 0,
        Down = 1 << 1,
        Left = 1 << 2,
        Right = 1 << 3,

        UD = Up | Down,
        LR = Left | Right,

        UL = Up | Left,
        UR = Up | Right,
        DL = Down | Left,
        DR = Down | Right,

        UDL = Up | Down | Left,
        UDR = Up | Down | Right,
        LRU = Left | Right | Up,
        LRD = Left | Right | Down,

        UDLR = Up | Down | Left | Right,
    }



    private LJMazeLogic mLevel;

    private GameCellInfo mParent;



    private GameObject mEnterDoor;

    public List<GameObject> mIntanceBillborad = new List<GameObject>();

    public bool mBAnimate;
    public bool mBAnimateBridge;
    public float mfTime;
    public Vector3 mOldPosition;
    public Vector3 mOldBridgePos;


    private int mX;
    private int mY;

    private bool mIsPassed;



    /// <summary>
    /// Assigns IsPassed directly instead of calling SetPassed, so no icon is spawned at
    /// construction.
    /// </summary>
    public GameCellInfo(LJMazeLogic level, GameCellInfo parent, int x, int y, int cellID, bool pass)
    {
        mLevel = level;
        mParent = parent;

        mX = x;
        mY = y;
        CellID = cellID;
        IsPassed = pass;

    }

    public GameCellInfo Parent
    {
        get
        {
            return mParent;
        }
    }


    public LJMazeLogic level { get { return mLevel; } }

    public GameObject CellObject { set; get; }
    public GameObject CellBossObject { set; get; }
    public GameObject BridgeObject { set; get; }
    public GameObject BbObject { set; get; }


    public int BridgeListIndex { set; get; }
    public int CellListIndex { set; get; }
    public int X
    {
        get
        {
            return mX;
        }
    }

    public int Y
    {
        get
        {
            return mY;
        }
    }

    public float Heigth { set; get; }

    public EDoorFlag DoorMask { set; get; }

    public int CellID { set; get; }

    public LJMazeCellType CellType { set; get; }

    public LJMazeDirection CellDir { set; get; }

    public int ItemId { set; get; }

    public bool IsPassed { set; get; }

    public Vector3 BossPoss { set; get; }

    public void SetExtraInfo(LJMazeCellType cellType, int itemId, Vector3 skel)
    {
        CellType = cellType;
        ItemId = itemId;
        BossPoss = skel;
        // Reapplies the passed flag now that CellType is set, so a passed cell gets the icon that
        // matches its type.
        SetPassed(IsPassed);
        // The boss object is only switched on here, never off.
        if (this.CellBossObject && cellType == LJMazeCellType.Boss)
        {
            this.CellBossObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the pass.
    /// </summary>
    /// <param name="pass">If set to <c>true</c> pass.</param>
    public void SetPassed(bool pass)
    {
        IsPassed = pass;
        // The level, the passed flag and all three build icons must be present. CellObject must
        // also be set by then, because its position is read.
        if (mLevel && IsPassed && this.mLevel.mBuild.mBoxPassIcon != null && this.mLevel.mBuild.mMonsterPassIcon != null && this.mLevel.mBuild.mBossPassIcon != null)
        {

            Vector3 pos = CellObject.transform.position;
            pos.y += 10.0f;

            // Only Item, Moster and Boss cells get an icon, placed 10 units above the cell on y.
            // The new instance is not kept on the cell.
            if (CellType == LJMazeCellType.Item)
            {
                GameObject prefab = MonoBehaviour.Instantiate(mLevel.mBuild.mBoxPassIcon, pos, Quaternion.identity) as GameObject;
            }
            else if (CellType == LJMazeCellType.Moster)
            {
                GameObject prefab = MonoBehaviour.Instantiate(mLevel.mBuild.mMonsterPassIcon, pos, Quaternion.identity) as GameObject;
            }
            else if (CellType == LJMazeCellType.Boss)
            {
                GameObject prefab = MonoBehaviour.Instantiate(mLevel.mBuild.mBossPassIcon, pos, Quaternion.identity) as GameObject;
            }
        }
    }
}
