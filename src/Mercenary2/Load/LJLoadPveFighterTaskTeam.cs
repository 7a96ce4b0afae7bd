using System.Collections;
using Cymevel.Mercenary2.Logic.Battle;

namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// Builds the monsters of the next PVE wave one per task, while the current wave fights; each
    /// task is done a frame after its monster is built.
    /// </summary>
    public class LJLoadPveFighterTaskTeam : LJLoadTaskTeam
    {
        LJPVEBattle Instance;

        public LJLoadPveFighterTaskTeam(LJPVEBattle battle)
        {
            Instance = battle;
            finishCount = 0;
        }

        public IEnumerator AddFighterAsync(int taskid, int monsterTabId, int groupId, int position)
        {
            if (listTasks.Count > 0 && Instance != null)
            {
                Instance.InitMonsterFighter(monsterTabId, groupId, position);
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
    }
}
