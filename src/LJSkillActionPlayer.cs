/*
 * Drives the skill presentation for one fighter. It holds at most one LJSkillAction, advances it
 * in OnUpdate, and ends it when the action reports it is done or when EndAction or OnDestroy is
 * called. It also spawns the map and AOE hit effects named in a skill's action table and registers
 * them with LJSingleBattle. Static editor helpers instantiate prefabs by asset path and keep them
 * in parallel lists that UpdateEffectEditor destroys after a fixed lifetime, and InitEffectEditor
 * must run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Effect;



public class LJSkillActionPlayer
{
    private LJSkillAction curAction;
    private LJFighter fighter;
    /// <summary>
    /// Set by PlayActionMapEffect and cleared by each PlayAction, so a table with IsReplayMapEffect
    /// false plays its map effect once per action.
    /// </summary>
    private bool IsPlayMapEffect = false;
    /// <summary>
    /// Static, so it is shared by every player, and any PlayAction call re-arms the editor map
    /// effect for all of them.
    /// </summary>
    private static bool IsPlayMapEffectEditor = false;
    private Cymevel.Mercenary2.Effect.LJBattleEffect mapEffect;
    private Cymevel.Mercenary2.Effect.LJBattleEffect hitEffect;
    private Cymevel.Mercenary2.Effect.LJBattleEffect hitChestEffect;
    public LJSkillActionPlayer(LJFighter f)
    {
        this.fighter = f;
    }

    public void OnUpdate()
    {
        // An action whose OnUpdate returns false has finished, and it is ended and cleared in the
        // same frame.
        if (curAction != null && !curAction.OnUpdate())
        {
            curAction.OnEndAction();
            curAction = null;
        }
    }

    public bool IsPlaying()
    {
        return curAction != null && curAction.IsPlaying();
    }

    public void PlayAction(int id, List<LogicFighter> targets)
    {
        this.IsPlayMapEffect = false;
        LJSkillActionPlayer.IsPlayMapEffectEditor = false;
        // The acting fighter goes first in the list, followed by each target in order, looked up
        // from its logic fighter.
        List<LJFighter> fighterList = new List<LJFighter>();
        fighterList.Add(fighter);
        for (int i = 0; i < targets.Count; ++i)
        {
            fighterList.Add(LJSingleBattle.Instance.GetFighter(targets[i]));
        }
        LJSkillAction action = new LJSkillAction(id, LJSkillAction.ActionTypeEnum.Skill, fighter, fighterList);

        // An action without a table is dropped and the current action is kept; otherwise the new
        // action replaces curAction directly.
        if (action.actionTab != null)
        {
            this.curAction = action;
        }

    }

    public void PlayAction(Cymevel.Mercenary2.Data.LJDtSkillActionTab action, List<LJFighter> targets, bool isbuff)
    {
        // Unlike the id overload, this one ignores the request while an action is running.
        if (curAction != null || action == null)
        {
            return;
        }
        this.IsPlayMapEffect = false;
        LJSkillActionPlayer.IsPlayMapEffectEditor = false;
        this.curAction = new LJSkillAction(action, fighter, targets, isbuff);
    }

    public void PlayActionMapEffect(LogicBattleTool.Math.Vector2 pos, LogicBattleTool.Math.Vector2 forward, LogicSkill skill)
    {
        Cymevel.Mercenary2.Data.LJDtSkillActionTab actionTab = LJBattle.Instance.GetSkillAction(skill.ActionId);
        if (actionTab == null)
        {
            return;
        }

        // Replayable tables play on every call, and the others only on the first call after
        // PlayAction. The flag is set before the empty-name check, so an empty MapEffect still
        // uses up that first call.
        if (actionTab.IsReplayMapEffect == false)
        {
            if (this.IsPlayMapEffect)
            {
                return;
            }
            this.IsPlayMapEffect = true;
        }

        if (actionTab.MapEffect == string.Empty)
        {
            return;
        }
        this.mapEffect = new Cymevel.Mercenary2.Effect.LJBattleEffect();
        if (this.mapEffect.Load(actionTab.MapEffect, null, true))
        {
            this.mapEffect.Init(fighter.LogicFighterDate.ActionTime, fighter.LogicFighterDate, null);
            this.mapEffect.entity.Play();
            LJSingleBattle.Instance.AddEffect(mapEffect);

            // The logic layer works in 2D, and LJSingleBattle converts both the point and the
            // direction into 3D values for the effect entity.
            UnityEngine.Vector3 startPos = LJSingleBattle.Instance.GetPosition(pos.x, pos.y);
            mapEffect.entity.SetPosition(startPos.x, startPos.y, startPos.z);

            UnityEngine.Vector3 forward3d = LJSingleBattle.Instance.GetVector(forward.x, forward.y);
            mapEffect.entity.SetForward(forward3d.x, forward3d.y, forward3d.z);
        }
    }

    public void playActionAoeHit(LogicSkill skill,LogicFighter attacker)
    {
        Cymevel.Mercenary2.Data.LJDtSkillActionTab actionTab = LJBattle.Instance.GetSkillAction(skill.ActionId);
        if (actionTab == null)
        {
            return;
        }

        // The two hit effects are optional and loaded independently. Both are parented to this
        // fighter's entity, with attacker and this fighter passed to Init.
        if (actionTab.AoeHitEffect != string.Empty)
        {
            this.hitEffect = new Cymevel.Mercenary2.Effect.LJBattleEffect();
            if (this.hitEffect.Load(actionTab.AoeHitEffect, null, true))
            {
                LJSingleBattle.Instance.AddEffect(hitEffect);
                this.hitEffect.Init(fighter.LogicFighterDate.ActionTime, attacker, fighter);
                this.hitEffect.entity.Play();
                this.fighter.entity.AttachChild(string.Empty, this.hitEffect.entity);
                
            }
        }
        if (actionTab.AoeHitEffectChest != string.Empty)
        {
            this.hitChestEffect = new Cymevel.Mercenary2.Effect.LJBattleEffect();
            if (this.hitChestEffect.Load(actionTab.AoeHitEffectChest, null, true))
            {
                LJSingleBattle.Instance.AddEffect(hitChestEffect);
                this.hitChestEffect.Init(fighter.LogicFighterDate.ActionTime, attacker, fighter);
                this.hitChestEffect.entity.Play();
                this.fighter.entity.AttachChild(string.Empty, this.hitChestEffect.entity);
            }
        }
    }
    
    public void EndAction()
    {
        if (curAction != null)
        {
            curAction.OnEndAction();
            curAction = null;
        }
    }

    public float GetCurActionTime()
    {
        if (curAction != null)
        {
            return curAction.GetActionTime();
        }
        return 0.0f;
    }

    public static void PlayActionMapEffectEditor(Transform pos, string effect)
    {
        if(LJSkillActionPlayer.IsPlayMapEffectEditor)
        {
            return;
        }
        LJSkillActionPlayer.IsPlayMapEffectEditor = true;
        // The flag is set before the load, so a missing prefab still blocks further editor map
        // effects until the next PlayAction.
        GameObject obj = Resources.LoadAssetAtPath(effect, typeof(GameObject)) as GameObject;
        if (obj == null)
        {
            return;
        }
        GameObject effectObj = GameObject.Instantiate(obj) as GameObject;
        effectObj.transform.parent = pos;
        effectObj.transform.localPosition = UnityEngine.Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;
        LJSkillActionPlayer.effectList.Add(effectObj);
        // Entries in effectList and timeList share an index. The time is the moment after which
        // UpdateEffectEditor destroys the object, here 10 seconds after spawning.
        LJSkillActionPlayer.timeList.Add(Time.time + 10.0f);
    }

    public static void playActionAoeHitEditor(LJFighter fighter, string effect, string effectchest)
    {
        GameObject obj = Resources.LoadAssetAtPath(effect, typeof(GameObject)) as GameObject;
        if (obj != null)
        {
            GameObject effectObj = GameObject.Instantiate(obj) as GameObject;
            // The main effect attaches to the object found under an empty name and the chest
            // effect to the one named chest, and each expires 5 seconds after spawning.
            Transform Parent = fighter.entity.FindGameObject(string.Empty).transform;
            effectObj.transform.parent = Parent;
            effectObj.transform.localPosition = UnityEngine.Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            LJSkillActionPlayer.effectList.Add(effectObj);
            LJSkillActionPlayer.timeList.Add(Time.time + 5.0f);
        }

        obj = Resources.LoadAssetAtPath(effectchest, typeof(GameObject)) as GameObject;
        if (obj != null)
        {
            GameObject effectObj = GameObject.Instantiate(obj) as GameObject;
            Transform Parent = fighter.entity.FindGameObject("chest").transform;
            effectObj.transform.parent = Parent;
            effectObj.transform.localPosition = UnityEngine.Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            LJSkillActionPlayer.effectList.Add(effectObj);
            LJSkillActionPlayer.timeList.Add(Time.time + 5.0f);
        }
    }

    /// <summary>
    /// Parallel lists, where effectList[i] is destroyed once Time.time passes timeList[i]. Both
    /// stay null until InitEffectEditor runs.
    /// </summary>
    private static List<GameObject> effectList;
    private static List<float> timeList;

    public static void InitEffectEditor()
    {
        effectList = new List<GameObject>();
        timeList = new List<float>();
    }

    public static void UpdateEffectEditor()
    {
        // Walking backwards keeps RemoveAt from shifting entries not yet visited. For example, an
        // object spawned at Time.time 12.0 with a 10 second life is destroyed on the first frame
        // where Time.time exceeds 22.0.
        for (int i = timeList.Count - 1; i >= 0; --i)
        {
            if (Time.time > timeList[i])
            {
                GameObject.Destroy(effectList[i]);
                effectList[i] = null;
                effectList.RemoveAt(i);
                timeList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 角色销毁时调用
    /// </summary>
    public void OnDestroy()
    {
        if (curAction != null)
        {
            curAction.OnEndAction();
            curAction = null;
        }
    }




}
