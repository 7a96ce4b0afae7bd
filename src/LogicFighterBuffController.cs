/*
 * Keeps the buffs on one fighter and turns them into that fighter's State flags, final attributes
 * and damage absorption. A new buff is first checked against the fighter's immunities, then held
 * in a pending map keyed by SubId, and the next UpDate installs it. UpDate also ticks active
 * buffs, removes expired or broken ones and, when anything changed, rebuilds State and
 * AttributeFinal from scratch through RefreshBuffAttribute. Removals that come up while the active
 * map is being walked are queued in a shared key list and applied afterwards. OnDemage routes
 * incoming damage through shell buffs in a fixed priority order.
 */
using System;
using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;






public class LogicFighterBuffController
{
    /// <summary>
    /// Loads each configured buff with the level at the same index in buffLevels, so buffLevels
    /// needs at least as many entries as buffIds. The fighter itself is the attacker, and the buffs
    /// stay pending until the first UpDate.
    /// </summary>
    public LogicFighterBuffController(LogicFighter f)
    {
        fighter = f;
        for (int i = 0; i < fighter.buffIds.Count; i++)
        {
            AddBuff(LogicBattle.BattleTool.LoadBuff(fighter.buffIds[i], fighter.buffLevels[i]), fighter);
        }
    }

    /// <summary>
    /// Repeats the constructor's loading without clearing anything first. Pending and active buffs
    /// are keyed by SubId, so a reloaded buff replaces the one with the same SubId at the next
    /// UpDate rather than stacking.
    /// </summary>
    public void ReInitFighterBuff()
    {
        for (int i = 0; i < fighter.buffIds.Count; i++)
        {
            AddBuff(LogicBattle.BattleTool.LoadBuff(fighter.buffIds[i], fighter.buffLevels[i]), fighter);
        }
    }

    /// <summary>
    /// The order of steps matters. Pending buffs are installed before ticking, so they tick in the
    /// same frame. Removals run after ticking, so buffDic isn't changed mid-enumeration. The
    /// refresh runs after both, so it sees the final set.
    /// </summary>
    public void UpDate(float deltaTime)
    {
        if (needAdd)
        {
            needAdd = false;
            foreach (KeyValuePair<int, LogicBuff> kvp in addBuffDic)
            {
                // A queued key for this SubId belongs to the replaced effect, which AddBuff has
                // already notified as removed.
                deleteKey.RemoveAll(k => k == kvp.Key);
                buffDic[kvp.Key] = addBuffDic[kvp.Key];
                // OnAddBuff fires only here, when the buff becomes active, not when AddBuff queues
                // it.
                buffDic[kvp.Key].OnAddBuff();
            }
            addBuffDic.Clear();
        }

        // OnUpdate returning true marks the buff as finished. Its key is only queued here because
        // removing from buffDic inside this foreach would throw.
        foreach (KeyValuePair<int, LogicBuff> kvp in buffDic)
        {
            if (kvp.Value.OnUpdate(deltaTime))
            {
                deleteKey.Add(kvp.Key);
                // Expired buffs get OnRemoveBuff here; RemoveBuff itself does not call it, so keys
                // queued elsewhere, such as broken shells from OnDemageBuff, are removed without
                // it.
                kvp.Value.OnRemoveBuff();
            }
        }

        // Also applies keys queued by OnDemageBuff since the last frame. RemoveBuff ignores keys
        // that are no longer active, so a key queued twice only removes once.
        for (int i = 0; i < deleteKey.Count; i++)
        {
            RemoveBuff(deleteKey[i]);
        }

        // Cleared after use so a SubId re-added later is not removed by a stale key.
        deleteKey.Clear();

        // Only runs when a buff was added or removed since the last refresh, because the refresh
        // resets every State flag and recomputes all final attributes.
        if (needRefresh)
        {
            needRefresh = false;
            RefreshBuffAttribute();
        }

        // This comes after the refresh because RefreshBuffAttribute clears all State flags. A dead
        // fighter gets CANNOTSELECT and FAINT reasserted every frame whatever its buffs.
        if (fighter.RevivalState == DeadState.Dead)
        {
            fighter.State[(int)FighterState.CANNOTSELECT] = true;
            fighter.State[(int)FighterState.FAINT] = true;
        }
    }

    #region Add

    /// <summary>
    /// The fighter is told of the new buff at once through FighterBuff(true), but the buff only
    /// becomes active at the next UpDate. If an active buff already has this SubId, the fighter is
    /// told now that it is gone, and it is overwritten on install, so one SubId never holds two
    /// active buffs.
    /// </summary>
    public void AddBuff(LogicBuff buff, LogicFighter attacker)
    {
        if (buff == null || !CanAddBuff(buff))
        {
            return;
        }

        needRefresh = true;
        needAdd = true;
        buff.Attacker = attacker;
        // Starts the buff's remaining time at its full duration.
        buff.timeNow = buff.AllTime;
        buff.Fighter = fighter;
        if (buffDic.ContainsKey(buff.SubId))
        {
            fighter.FighterBuff(buffDic[buff.SubId], false);
        }

        // A second AddBuff with the same SubId before the next UpDate overwrites this pending
        // entry, so only the last one is installed.
        addBuffDic[buff.SubId] = buff;

        fighter.FighterBuff(buff, true);
    }

    /// <summary>
    /// Only STATE and SPECIAL_SKILL buffs can be refused; every other type passes. A STATE buff is
    /// refused when the immunity flag for its damage type or for its specific state is set, and a
    /// flag absent from State counts as not immune. TAUNT has no state-specific check here.
    /// </summary>
    public bool CanAddBuff(LogicBuff buff)
    {
        if (buff.Type == BuffType.STATE)
        {
            var buffPara = buff.BuffPara as LogicStateBuffPara;
            var buffStateType = ((LogicStateBuffPara)buffPara).StateType;
            // Damage-type immunity applies to every state kind, e.g. a PHYSICAL FAINT buff is
            // refused under IMMUNITY_PHYSICAL even without IMMUNITY_FAINT.
            if (buff.DemageType == DemageType.PHYSICAL && fighter.State.ContainsKey((int)FighterState.IMMUNITY_PHYSICAL) && fighter.State[(int)FighterState.IMMUNITY_PHYSICAL])
            {
                return false;
            }

            if (buff.DemageType == DemageType.MAGIC && fighter.State.ContainsKey((int)FighterState.IMMUNITY_MAGIC) && fighter.State[(int)FighterState.IMMUNITY_MAGIC])
            {
                return false;
            }

            if (buffStateType == BuffStateType.CANNOTMOVE && fighter.State.ContainsKey((int)FighterState.IMMUNITY_CANNOTMOVE) && fighter.State[(int)FighterState.IMMUNITY_CANNOTMOVE])
            {
                return false;
            }

            if (buffStateType == BuffStateType.FAINT && fighter.State.ContainsKey((int)FighterState.IMMUNITY_FAINT) && fighter.State[(int)FighterState.IMMUNITY_FAINT])
            {
                return false;
            }

            if (buffStateType == BuffStateType.SHEEP && fighter.State.ContainsKey((int)FighterState.IMMUNITY_SHEEP) && fighter.State[(int)FighterState.IMMUNITY_SHEEP])
            {
                return false;
            }

            if (buffStateType == BuffStateType.SILENT && fighter.State.ContainsKey((int)FighterState.IMMUNITY_SILENT) && fighter.State[(int)FighterState.IMMUNITY_SILENT])
            {
                return false;
            }

            if (buffStateType == BuffStateType.CANNOTSELECT && fighter.State.ContainsKey((int)FighterState.IMMUNITY_CANNOTSELECT) && fighter.State[(int)FighterState.IMMUNITY_CANNOTSELECT])
            {
                return false;
            }

            if (buffStateType == BuffStateType.CHARM && fighter.State.ContainsKey((int)FighterState.IMMUNITY_CHARM) && fighter.State[(int)FighterState.IMMUNITY_CHARM])
            {
                return false;
            }

            if (buffStateType == BuffStateType.STOP && fighter.State.ContainsKey((int)FighterState.IMMUNITY_STOP) && fighter.State[(int)FighterState.IMMUNITY_STOP])
            {
                return false;
            }

            if (buffStateType == BuffStateType.PETRIFACTION && fighter.State.ContainsKey((int)FighterState.IMMUNITY_PETRIFACTION) && fighter.State[(int)FighterState.IMMUNITY_PETRIFACTION])
            {
                return false;
            }
        }
        else if (buff.Type == BuffType.SPECIAL_SKILL)
        {
            var buffPara = buff.BuffPara as LogicSpecialSkillBuffPara;
            var useType = ((LogicSpecialSkillBuffPara)buffPara).UseType;
            if (useType == SpecialSkillUseType.ON_REVIVAL && fighter.RevivalState == DeadState.Revival)
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region Add Remove

    /// <summary>
    /// Only affects active buffs. A SubId still pending in addBuffDic is untouched and will be
    /// installed at the next UpDate, and unknown keys are ignored.
    /// </summary>
    public void RemoveBuff(int subid)
    {
        if (buffDic.ContainsKey(subid))
        {
            fighter.FighterBuff(buffDic[subid], false);
            needRefresh = true;
            buffDic.Remove(subid);
        }
    }

    /// <summary>
    /// Matches by reference rather than by SubId. The break right after Remove is required because
    /// continuing a foreach over a modified Dictionary throws.
    /// </summary>
    public void RemoveBuff(LogicBuff buff)
    {
        foreach (KeyValuePair<int, LogicBuff> kvp in buffDic)
        {
            if (kvp.Value == buff)
            {
                fighter.FighterBuff(buff, false);
                needRefresh = true;
                buffDic.Remove(kvp.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Drops active, pending and queued buffs without calling FighterBuff or OnRemoveBuff for them.
    /// needRefresh makes the next UpDate reset State and recompute attributes from base values.
    /// </summary>
    public void RemoveAllBuff()
    {
        buffDic.Clear();
        addBuffDic.Clear();
        deleteKey.Clear();
        needRefresh = true;
        needAdd = false;
    }

    /// <summary>
    /// Removes at most one dispersible active buff whose IsFriend equals friend, whichever the
    /// dictionary enumerates first; pending buffs are not considered. The break after Remove stops
    /// enumeration of the changed dictionary.
    /// </summary>
    public void DisperseBuffOne(bool friend)
    {
        foreach (KeyValuePair<int, LogicBuff> kvp in buffDic)
        {
            if (kvp.Value.IsFriend == friend && kvp.Value.CanDisperse)
            {
                fighter.FighterBuff(kvp.Value, false);
                needRefresh = true;
                buffDic.Remove(kvp.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Keys are collected first and removed after the loop because removing inside the foreach
    /// would throw.
    /// </summary>
    public void DisperseBuffAll(bool friend)
    {
        List<int> disperseKeys = new List<int>();
        foreach (KeyValuePair<int, LogicBuff> kvp in buffDic)
        {
            if (kvp.Value.IsFriend == friend && kvp.Value.CanDisperse)
            {
                fighter.FighterBuff(kvp.Value, false);
                needRefresh = true;
                disperseKeys.Add(kvp.Key);
            }
        }

        for (int i = 0; i < disperseKeys.Count; i++)
        {
            buffDic.Remove(disperseKeys[i]);
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds State, TauntTarget and AttributeFinal from AttributeBase plus all active buffs,
    /// then rescales Hp to keep its share of MaxHp. Nothing but Hp survives from the previous
    /// refresh, so every buff effect is re-derived here.
    /// </summary>
    public void RefreshBuffAttribute()
    {
        fighter.TauntTarget = null;
        // Keys are copied to an array so the flags can be reset by index without changing the
        // dictionary while enumerating its keys.
        int[] key = new int[fighter.State.Keys.Count];
        fighter.State.Keys.CopyTo(key, 0);
        for (int i = 0; i < fighter.State.Keys.Count; i++)
            fighter.State[key[i]] = false;
        tempPersentAttribute.Clear();
        tempAttribute.Clear();
        // Immunity checks below read flags set earlier in this same loop, so a shell or state buff
        // that sets a flag only affects buffs the dictionary enumerates after it.
        foreach (KeyValuePair<int, LogicBuff> kvp in buffDic)
        {
            if (kvp.Value.Type == BuffType.SHELL)
            {
                int type = 0;
                int hpPercent = 0;
                kvp.Value.GetShell(out type, out hpPercent);
                // A shell of type 4 sets faint immunity until the next refresh.
                if (type == 4)
                {
                    fighter.State[(int)FighterState.IMMUNITY_FAINT] = true;
                }
            }
            else
            {
                if (kvp.Value.Type == BuffType.ATTRIBUTE)
                {
                    var buffPara = kvp.Value.BuffPara as LogicAttrBuffPara;
                    int attrType = ((LogicAttrBuffPara)buffPara).AttrType;
                    // Percent parts start at 1.0 and flat parts at 0, and both sum over all
                    // ATTRIBUTE buffs on the same attribute. E.g. percents +0.2 and -0.1 give a
                    // multiplier of 1.1, and flats +10 and +5 give +15.
                    if (!tempPersentAttribute.ContainsKey(attrType))
                    {
                        tempPersentAttribute[attrType] = 1.0f;
                    }

                    if (!tempAttribute.ContainsKey(attrType))
                    {
                        tempAttribute[attrType] = 0.0f;
                    }

                    tempPersentAttribute[attrType] += ((LogicAttrBuffPara)buffPara).GetValue(kvp.Value.Level, true);
                    tempAttribute[attrType] += ((LogicAttrBuffPara)buffPara).GetValue(kvp.Value.Level, false);
                }

                if (kvp.Value.Type == BuffType.STATE)
                {
                    var buffPara = kvp.Value.BuffPara as LogicStateBuffPara;
                    var buffStateType = ((LogicStateBuffPara)buffPara).StateType;
                    // A buff skipped for immunity sets no flag and stops no skill.
                    if (kvp.Value.DemageType == DemageType.PHYSICAL && fighter.State[(int)FighterState.IMMUNITY_PHYSICAL])
                    {
                        continue;
                    }

                    if (kvp.Value.DemageType == DemageType.MAGIC && fighter.State[(int)FighterState.IMMUNITY_MAGIC])
                    {
                        continue;
                    }

                    if (buffStateType == BuffStateType.CANNOTMOVE && fighter.State[(int)FighterState.IMMUNITY_CANNOTMOVE])
                    {
                        continue;
                    }

                    // Each controlling state that gets through stops the current skill. This
                    // repeats on every refresh while the buff is active, not just when it is first
                    // applied.
                    if (buffStateType == BuffStateType.FAINT)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_FAINT])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    if (buffStateType == BuffStateType.PETRIFACTION)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_PETRIFACTION])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    if (buffStateType == BuffStateType.SHEEP)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_SHEEP])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    if (buffStateType == BuffStateType.SILENT)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_SILENT])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    if (buffStateType == BuffStateType.CANNOTSELECT)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_CANNOTSELECT])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    if (buffStateType == BuffStateType.CHARM)
                    {
                        if (fighter.State[(int)FighterState.IMMUNITY_CHARM])
                        {
                            continue;
                        }
                        else
                        {
                            fighter.AiController.StopSkill();
                        }
                    }

                    // TAUNT has no immunity check here. With several taunts, the attacker of the
                    // last one enumerated becomes TauntTarget.
                    if (buffStateType == BuffStateType.TAUNT)
                    {
                        fighter.AiController.StopSkill();
                        fighter.TauntTarget = kvp.Value.Attacker;
                    }

                    // STOP can be blocked by immunity but, unlike the states above, does not stop
                    // the current skill.
                    if (buffStateType == BuffStateType.STOP && fighter.State[(int)FighterState.IMMUNITY_STOP])
                    {
                        continue;
                    }

                    // The flag is keyed by the BuffStateType's integer value, so a buff's state
                    // type and the FighterState flag it sets share a number.
                    fighter.State[(int)buffStateType] = true;

                }
            }
        }

        // Captured before MaxHp is recomputed so Hp keeps its share of the maximum. E.g. Hp 750 of
        // MaxHp 1000 gives 0.75, and a new MaxHp of 1200 later yields Hp 900.
        float hpPercentage = (float)fighter.Hp / (float)LJMath.Round(fighter.AttributeFinal[(int)FighterAttribute.MaxHp]);
        hpPercentage = LJMath.Round(hpPercentage, 4);

        // The first four attributes start from base and take the summed multiplier, floored at
        // base × MinAttribute and rounded to two places. The flat bonus is added after that, e.g.
        // base 100, multiplier 1.1 and flat +15 give 125.
        for (FighterAttribute i = FighterAttribute.Strength; (int)i < 4; i++)
        {
            fighter.AttributeFinal[(int)i] = fighter.AttributeBase[(int)i];
            if (tempPersentAttribute.ContainsKey((int)i))
            {
                fighter.AttributeFinal[(int)i] = fighter.AttributeFinal[(int)i] * tempPersentAttribute[(int)i];
                if (fighter.AttributeFinal[(int)i] < fighter.AttributeBase[(int)i] * LogicBattle.BattleTool.MinAttribute)
                {
                    fighter.AttributeFinal[(int)i] = fighter.AttributeBase[(int)i] * LogicBattle.BattleTool.MinAttribute;
                }
                fighter.AttributeFinal[(int)i] = LJMath.Round(fighter.AttributeFinal[(int)i], 2);
            }

            if (tempAttribute.ContainsKey((int)i))
            {
                fighter.AttributeFinal[(int)i] = fighter.AttributeFinal[(int)i] + tempAttribute[(int)i];
                fighter.AttributeFinal[(int)i] = LJMath.Round(fighter.AttributeFinal[(int)i], 2);
            }

        }

        // Attributes from MaxHp up to index 20 are derived from the final Strength, Intelligence
        // and Agility just computed, so this loop must follow the one above. The last argument is
        // true only for a fighter not born on the left in a non-PVP battle.
        for (FighterAttribute i = FighterAttribute.MaxHp; (int)i < 21; i++)
        {
            fighter.AttributeFinal[(int)i] = LogicBattle.BattleTool.SecondAttribute(fighter.fighterType, fighter.AttributeFinal[(int)FighterAttribute.Strength], fighter.AttributeFinal[(int)FighterAttribute.Intelligence], fighter.AttributeFinal[(int)FighterAttribute.Agility], i, !fighter.IsBornLeft && (fighter.BattleInstance.BattleType != BattleType.PVP)) + fighter.AttributeBase[(int)i];
            fighter.AttributeFinal[(int)i] = LJMath.Round(fighter.AttributeFinal[(int)i], 2);
        }

        // These ranges restart from base values so the buff passes below apply to a fresh value.
        for (FighterAttribute i = FighterAttribute.HitRatePhysical; (int)i < 115; i++)
        {
            fighter.AttributeFinal[(int)i] = fighter.AttributeBase[(int)i];
        }


        for (FighterAttribute i = FighterAttribute.DemageConnectRatio; (int)i < 214; i++)
        {
            fighter.AttributeFinal[(int)i] = fighter.AttributeBase[(int)i];
        }

        // Multiplies each attribute's final value by its summed multiplier; a multiplier at or
        // below MinAttribute is replaced by MinAttribute itself.
        foreach (KeyValuePair<int, float> kvp in tempPersentAttribute)
        {
            if (tempPersentAttribute[kvp.Key] > LogicBattle.BattleTool.MinAttribute)
            {
                fighter.AttributeFinal[kvp.Key] = fighter.AttributeFinal[kvp.Key] * tempPersentAttribute[kvp.Key];
            }
            else
            {
                fighter.AttributeFinal[kvp.Key] = fighter.AttributeFinal[kvp.Key] * LogicBattle.BattleTool.MinAttribute;
            }
            fighter.AttributeFinal[kvp.Key] = LJMath.Round(fighter.AttributeFinal[kvp.Key], 2);
        }

        foreach (KeyValuePair<int, float> kvp in tempAttribute)
        {
            fighter.AttributeFinal[kvp.Key] = fighter.AttributeFinal[kvp.Key] + tempAttribute[kvp.Key];
            // Negative totals are clamped to zero for every attribute except CriticalDemage, which
            // may stay negative.
            if (fighter.AttributeFinal[kvp.Key] < 0 && kvp.Key != (int)FighterAttribute.CriticalDemage)
            {
                fighter.AttributeFinal[kvp.Key] = 0;
            }

            fighter.AttributeFinal[kvp.Key] = LJMath.Round(fighter.AttributeFinal[kvp.Key], 2);
        }

        // MaxHp below 1, with a small float tolerance, is forced to 1, which keeps the next
        // refresh's Hp ratio from dividing by zero.
        if (fighter.AttributeFinal[(int)FighterAttribute.MaxHp] - 1 < -0.0001f)
        {
            fighter.AttributeFinal[(int)FighterAttribute.MaxHp] = 1;
        }


        // Hp is rescaled from the rounded new MaxHp and clamped so it never exceeds it.
        fighter.Hp = LJMath.Round(LJMath.Round(fighter.AttributeFinal[(int)FighterAttribute.MaxHp]) * hpPercentage);

        int intHp = LJMath.Round(fighter.AttributeFinal[(int)FighterAttribute.MaxHp]);

        if (fighter.Hp > intHp)
        {
            fighter.Hp = intHp;
        }
    }

    /// <summary>
    /// Returns the live active map, not a copy, and pending buffs are not in it. Changing it
    /// directly bypasses FighterBuff notifications and needRefresh.
    /// </summary>
    public Dictionary<int, LogicBuff> GetBuffDic()
    {
        return buffDic;
    }

    /// <summary>
    /// Only a fighter with at least one active SHELL buff sends damage through OnDemageBuff;
    /// otherwise the amount comes back unchanged.
    /// </summary>
    public int OnDemage(int demage, DemageType demagetype)
    {
        bool has = false;
        foreach (var kvp in buffDic)
        {
            if (kvp.Value.Type == BuffType.SHELL)
            {
                has = true;
                break;
            }
        }

        if (has)
        {
            return OnDemageBuff(demage, demagetype);
        }
        else
        {
            return demage;
        }
    }

    /// <summary>
    /// Consults shells in a fixed order: CURE first, then DEFENCENUM, then PHY or MAGIC shells by
    /// damage type, followed by PHYMAGIC. Damage that is neither physical nor magic only meets CURE
    /// and DEFENCENUM. A shell reporting over is queued in deleteKey and stays active until the
    /// next UpDate removes it.
    /// </summary>
    public int OnDemageBuff(int demage, DemageType demagetype)
    {
        Dictionary<LogicBuff, int> buffList1 = new Dictionary<LogicBuff, int>();
        Dictionary<LogicBuff, int> buffList2 = new Dictionary<LogicBuff, int>();
        Dictionary<LogicBuff, int> buffList3 = new Dictionary<LogicBuff, int>();
        Dictionary<LogicBuff, int> buffList4 = new Dictionary<LogicBuff, int>();
        Dictionary<LogicBuff, int> buffList5 = new Dictionary<LogicBuff, int>();
        // Every active buff is asked for shell data. Only those whose GetShell returns true are
        // grouped, and shell types outside the five cases are ignored.
        foreach (var kvp in buffDic)
        {
            int type = 0;
            int valuepercent = 0;
            if (kvp.Value.GetShell(out type, out valuepercent))
            {
                switch ((ShellType)type)
                {
                    case ShellType.CURE:
                        buffList1.Add(kvp.Value, valuepercent);
                        break;
                    case ShellType.PHY:
                        buffList2.Add(kvp.Value, valuepercent);
                        break;
                    case ShellType.MAGIC:
                        buffList3.Add(kvp.Value, valuepercent);
                        break;
                    case ShellType.PHYMAGIC:
                        buffList4.Add(kvp.Value, valuepercent);
                        break;
                    case ShellType.DEFENCENUM:
                        buffList5.Add(kvp.Value, valuepercent);
                        break;
                }
            }
        }

        bool over = false;
        foreach (var kvp in buffList1)
        {
            demage = kvp.Key.OnDemage(demage, out over);
            if (over)
            {
                deleteKey.Add(kvp.Key.SubId);
            }
            // The next shell is consulted only while the returned amount is negative; the first
            // non-negative result is returned at once.
            if (demage >= 0)
            {
                return demage;
            }
        }

        // This loop returns after its first entry whatever the value. At most one DEFENCENUM shell
        // is used, and when one exists, PHY, MAGIC and PHYMAGIC shells are not reached.
        foreach (var kvp in buffList5)
        {
            demage = kvp.Key.OnDemage(demage, out over);
            if (over)
            {
                deleteKey.Add(kvp.Key.SubId);
            }
            return demage;
        }


        if (demagetype == DemageType.PHYSICAL)
        {
            foreach (var kvp in buffList2)
            {
                demage = kvp.Key.OnDemage(demage, out over);
                if (over)
                {
                    deleteKey.Add(kvp.Key.SubId);
                }
                if (demage >= 0)
                {
                    return demage;
                }
            }

            foreach (var kvp in buffList4)
            {
                demage = kvp.Key.OnDemage(demage, out over);
                if (over)
                {
                    deleteKey.Add(kvp.Key.SubId);
                }
                if (demage >= 0)
                {
                    return demage;
                }
            }
        }
        else if (demagetype == DemageType.MAGIC)
        {
            foreach (var kvp in buffList3)
            {
                demage = kvp.Key.OnDemage(demage, out over);
                if (over)
                {
                    deleteKey.Add(kvp.Key.SubId);
                }
                if (demage >= 0)
                {
                    return demage;
                }
            }

            foreach (var kvp in buffList4)
            {
                demage = kvp.Key.OnDemage(demage, out over);
                if (over)
                {
                    deleteKey.Add(kvp.Key.SubId);
                }
                if (demage >= 0)
                {
                    return demage;
                }
            }
        }

        // Reached when no shell matched or every consulted one left a negative amount, which is
        // returned as is.
        return demage;
    }



    /// <summary>
    /// Set by AddBuff so UpDate knows addBuffDic has entries to install.
    /// </summary>
    bool needAdd = false;
    LogicFighter fighter;
    /// <summary>
    /// Active buffs keyed by SubId, with one buff per SubId.
    /// </summary>
    Dictionary<int, LogicBuff> buffDic = new Dictionary<int, LogicBuff>();
    /// <summary>
    /// Buffs accepted by AddBuff that wait here until the next UpDate moves them into buffDic.
    /// </summary>
    Dictionary<int, LogicBuff> addBuffDic = new Dictionary<int, LogicBuff>();
    /// <summary>
    /// SubIds waiting for removal at the next UpDate, filled both by expiry in UpDate and by broken
    /// shells in OnDemageBuff.
    /// </summary>
    List<int> deleteKey = new List<int>();

    /// <summary>
    /// Starts true so the first UpDate computes final attributes even when the fighter has no
    /// buffs.
    /// </summary>
    bool needRefresh = true;
    /// <summary>
    /// Per-attribute multiplier of 1 plus the summed percent values, rebuilt on each refresh.
    /// </summary>
    Dictionary<int, float> tempPersentAttribute = new Dictionary<int, float>();
    /// <summary>
    /// Per-attribute sum of flat bonuses, rebuilt on each refresh.
    /// </summary>
    Dictionary<int, float> tempAttribute = new Dictionary<int, float>();
}
