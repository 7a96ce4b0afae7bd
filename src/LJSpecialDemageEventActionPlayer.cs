/*
 * Keeps any number of special-damage LJSkillActions running side by side for one fighter. Each
 * action gets the fighter first and the optional target second and is updated every frame. An
 * action leaves the list only through EndAction with a matching table id, or through OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Logic.Battle;

public class LJSpecialDemageEventActionPlayer
{
    private LJFighter fighter;
    private List<LJSkillAction> specialActionList = new List<LJSkillAction>();
    public LJSpecialDemageEventActionPlayer(LJFighter f)
    {
        this.fighter = f;
    }

    public void OnUpdate()
    {
        for (int i = specialActionList.Count - 1; i >= 0; -- i)
        {
            if (specialActionList[i] != null)
            {
                // The return value is ignored, so a finished action stays in the list until
                // EndAction or OnDestroy removes it.
                specialActionList[i].OnUpdate();
            }
        }
    }

    public void PlaySpecialDemageEventAction(int id, LogicFighter target)
    {
        List<LJFighter> fighterList = new List<LJFighter>();
        fighterList.Add(fighter);
        if (target != null)
        {
            fighterList.Add(LJSingleBattle.Instance.GetFighter(target));
        }
        LJSkillAction action = new LJSkillAction(id, LJSkillAction.ActionTypeEnum.SpecialDemageEvent, fighter, fighterList);
        specialActionList.Add(action); 
    }

    public void EndAction(int id)
    {
        // Every entry whose table id matches is ended and removed, not only the first, and the
        // backward loop keeps RemoveAt safe.
        for (int i = specialActionList.Count - 1; i >= 0; --i)
        {
            if (specialActionList[i] != null && specialActionList[i].actionTab != null && specialActionList[i].actionTab.TabId == id)
            {
                specialActionList[i].OnEndAction();
                specialActionList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 角色销毁时调用
    /// </summary>
    public void OnDestroy()
    {
        for (int i = specialActionList.Count - 1; i >= 0; --i)
        {
            if (specialActionList[i] != null)
            {
                specialActionList[i].OnEndAction();
            }
        }
        specialActionList.Clear();
    }
}
