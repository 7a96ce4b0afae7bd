/*
 * Wraps one fighter entry to load. The task keeps its TaskId and index, and Begin hands both to
 * its team's AddFighterAsync coroutine. Begin marks bBegin for any attached team, but sets Loading
 * and starts work only when the team is an LJLoadFighterTaskTeam.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Resource;

namespace Cymevel.Mercenary2.Load
{
    internal class LJLoadFighterTask : LJLoadTask
    {
        public LJLoadFighterTask(int taskid, int id, LJLoadFighterTaskTeam taskteam) {
			loadTaskTeam = taskteam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = id;
        }

        public override void Begin()
        {
			if(loadTaskTeam != null) {
				bBegin = true;
				LJLoadFighterTaskTeam taskTeam = loadTaskTeam as LJLoadFighterTaskTeam;
				if(taskTeam == null)
					return;
				Loading = true;
				LJCoroutiner.StartCoroutine(taskTeam.AddFighterAsync(TaskId, Index));
			}
        }
    }
}
