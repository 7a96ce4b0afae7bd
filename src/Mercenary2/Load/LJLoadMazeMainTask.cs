/*
 * A load task for one maze main row. The constructor stores the row index, config id, position and
 * the row's MazeMainInfo. Begin passes these with the task id to the maze team's
 * AddMazeMainItemAsync.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Load
{
    public  class LJLoadMazeMainTask : LJLoadTask
    {
        LJUIDataMaze.MazeMainInfo Info;
        Vector3 vpos;
        int CfgId;
        public LJLoadMazeMainTask(int taskid, int id,int cfgId,Vector3 pos, LJLoadTaskTeam taskTeam,LJUIDataMaze.MazeMainInfo info)
        {
            loadTaskTeam = taskTeam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = id;
            vpos = pos;
            Info = info;
            CfgId = cfgId;
        }
        public override void Begin()
        {
            if (loadTaskTeam != null)
            {
                bBegin = true;
                LJLoadMazeMainTaskTeam htaskTeam = loadTaskTeam as LJLoadMazeMainTaskTeam;
                // A team of another type leaves the task begun but not loading.
                if (htaskTeam == null)
                {
                    return;
                }
                Loading = true;
                LJCoroutiner.StartCoroutine(htaskTeam.AddMazeMainItemAsync(TaskId, Index,CfgId,vpos,Info));
            }
        }
    }
}
