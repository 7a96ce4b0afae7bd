/*
 * Keeps the maze screen's selection state (chosen quality and index, fighting hero ids, assist
 * hero map and a transform used as the team-move centre) in a lazily created shared instance, and
 * defines the maze info records and a plain attach-info record. Instance hands out the current
 * object and builds a new one once the old one reports IsDispose, so state set before disposal is
 * not carried over.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data {  
    public class LJUIDataMaze : LJUIData
    {
        /// <summary>
        /// Values start at 1, so an OpenState field left at its default of 0 matches none of the
        /// named members.
        /// </summary>
        public enum OpenState
        {
            Open = 1,
            NotOpen = 2,
            Searching = 3,
            Success = 4,
        }

        public int selectMazeQuality;   // 选择迷宫的类型Id
        public int selectMazeIndex;    // 选择迷宫的中级ID
        /// <summary>
        /// Readonly fixes only the list reference; callers still add and clear ids on the shared
        /// instance.
        /// </summary>
        public readonly List<int> FightHeroId = new List<int>();
        public readonly Dictionary<int, int> FightAssistHeroId = new Dictionary<int, int>();
        public Transform teamMoveCenter;//迷宫寻找匹配队伍中部中点，以此节点进行随机加减旋转坐标数据

        public class MazeMainInfo
        {
            public OpenState state;
            public int openLevel;
            public int quality;
            public int boxNum;
            public int BossNum;
            public int capacity;
            public byte qualitySide;
            public string name;
            public int iconID;
        }
        #region static

        private static LJUIDataMaze handler =  null;

        /// <summary>
        /// Lazily creates the shared object and swaps a disposed one for a fresh, empty one before
        /// returning it.
        /// </summary>
        public static LJUIDataMaze Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataMaze();
                }
                return handler;
            }
        }
        #endregion
    }

    public class AttachInfo
    {
        public SourceType AttachSource
        {
            get;
            set;
        }
        public byte SourcePos
        {
            get;
            set;
        }
        public byte TargetPos
        {
            get;
            set;
        }
        public int SourceHeroId
        {
            get;
            set;
        }
        public int TargetHeroId
        {
            get;
            set;
        }
    }
}
