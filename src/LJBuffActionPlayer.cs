using System.Collections.Generic;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;

/// <summary>
/// Runs the shown actions of a fighter's buffs side by side: one starts when a buff begins and
/// is ended when the buff ends (by action id).
/// </summary>
public class LJBuffActionPlayer
{
    private LJFighter fighter;
    private List<LJSkillAction> buffActionList = new List<LJSkillAction>();

    public LJBuffActionPlayer(LJFighter f)
    {
        this.fighter = f;
    }

    public void OnUpdate()
    {
        for (int i = buffActionList.Count - 1; i >= 0; --i)
        {
            if (buffActionList[i] != null)
            {
                buffActionList[i].OnUpdate();
            }
        }
    }

    public void PlayAction(int id)
    {
        PlayAction(id, LJSkillAction.ActionTypeEnum.Buff);
    }

    /// <summary>
    /// Starts action id on the fighter; an id of 0 (a buff without action) does nothing.
    /// </summary>
    public void PlayAction(int id, LJSkillAction.ActionTypeEnum type)
    {
        if (id <= 0)
        {
            return;
        }
        List<LJFighter> fighterList = new List<LJFighter>();
        fighterList.Add(fighter);
        buffActionList.Add(new LJSkillAction(id, type, fighter, fighterList));
    }

    /// <summary>
    /// Ends every running action with this table id.
    /// </summary>
    public void EndAction(int id)
    {
        for (int i = buffActionList.Count - 1; i >= 0; --i)
        {
            if (buffActionList[i] != null && buffActionList[i].actionTab != null && buffActionList[i].actionTab.TabId == id)
            {
                buffActionList[i].OnEndAction();
                buffActionList.RemoveAt(i);
            }
        }
    }

    public void OnDestroy()
    {
        for (int i = buffActionList.Count - 1; i >= 0; --i)
        {
            if (buffActionList[i] != null)
            {
                buffActionList[i].OnEndAction();
            }
        }
        buffActionList.Clear();
    }
}
