/*
 * A load task that builds one hero row in a list: Begin picks, by summon type, which of the hero
 * team's three row-building coroutines to start, passing this task's id, row index and position.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Load
{
    public class LJLoadHeroTask : LJLoadTask
    {
        ESummonHero sumonType;
        Vector3 vpos;
        public LJLoadHeroTask(int taskid,int id,ESummonHero type,Vector3 pos, LJLoadTaskTeam taskTeam)
        {
            loadTaskTeam = taskTeam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = id;
            sumonType = type;
            vpos = pos;
        }
        public override void Begin()
        {
            if (loadTaskTeam != null)
            {
                bBegin = true;
                LJLoadHeroTaskTeam htaskTeam = loadTaskTeam as LJLoadHeroTaskTeam;
                // bBegin is already set at this point, so a team of another kind leaves the task
                // begun but neither loading nor done.
                if (htaskTeam == null)
                {
                    return;
                }
                Loading = true;
                // A summon type outside the three handled values starts nothing, while Loading
                // stays true.
                if (sumonType == ESummonHero.CanSummon)
                {
                    LJCoroutiner.StartCoroutine(htaskTeam.AppOneCanSummonHero(TaskId, Index, vpos));
                }
                else if (sumonType == ESummonHero.Summon )
                {
                    LJCoroutiner.StartCoroutine(htaskTeam.AppendOneSummonHero(TaskId, Index, vpos));
                }
                else if (sumonType == ESummonHero.UnSummon )
                {
                    LJCoroutiner.StartCoroutine(htaskTeam.AppOneUnSummonHero(TaskId, Index, vpos));
                }
            }
        }
    }
}
