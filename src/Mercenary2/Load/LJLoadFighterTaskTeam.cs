/*
 * Creates the enemy fighters of an expedition battle one load task at a time. The constructor
 * keeps the battle and the enemy hero list. Each AddFighterAsync run turns enemy entry i into a
 * fighter, adds it to team slot 1 and to the battle's AllFighter list, waits one frame, then marks
 * task taskid as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
namespace Cymevel.Mercenary2.Load
{
    public class LJLoadFighterTaskTeam:LJLoadTaskTeam
    {
        LJExpeditionBattle Instance;
        List<LJDtHero> enemys;
        public LJLoadFighterTaskTeam(LJExpeditionBattle battle,List<LJDtHero> hero)
        {
            Instance = battle;
            enemys = hero;
            finishCount = 0;
        }
        public IEnumerator AddFighterAsync(int taskid, int i)
        {
            if (listTasks.Count > 0)
            {
                // Fighters[i] on the next lines assumes this Add put the new fighter at position
                // i, so runs must go in rising index order from an empty team; with two fighters
                // already present, i = 0 would configure the old first fighter instead.
                Instance.teams[1].Fighters.Add(new LJFighter(Instance.LoadFighter(enemys[i]),enemys[i].Tab.ModelResId,i));
                Instance.teams[1].Fighters[i].StandPosition = enemys[i].StandPosition;
                Instance.teams[1].Fighters[i].TabId = enemys[i].Tab.Id;
                Instance.teams[1].Fighters[i].DeadVoiceId = enemys[i].Tab.DieVoice;
                Instance.teams[1].Fighters[i].IsPlayer = true;
                Instance.AllFighter.Add(Instance.teams[1].Fighters[i]);
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
    }
}
