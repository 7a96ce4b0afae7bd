/*
 * A load task for one bag item row: it stores the row index and position, and Begin starts the
 * magic team's AddBagItemAsync with them.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Load
{
    public class LJLoadMagicTask : LJLoadTask
    {
        Vector3 vpos;
        public LJLoadMagicTask(int taskid, int id, Vector3 pos, LJLoadTaskTeam taskTeam)
        {
            loadTaskTeam = taskTeam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = id;
            vpos = pos;
        }
        public override void Begin()
        {
            if (loadTaskTeam != null)
            {
                bBegin = true;
                LJLoadMagicTaskTeam htaskTeam = loadTaskTeam as LJLoadMagicTaskTeam;
                // If the team is not a magic team, the task stays begun but never becomes loading
                // or done.
                if (htaskTeam == null)
                {
                    return;
                }
                Loading = true;
                LJCoroutiner.StartCoroutine(htaskTeam.AddBagItemAsync(TaskId, Index, vpos));
            }
        }
    }
}
