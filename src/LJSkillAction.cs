using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Sound;

/// <summary>
/// One shown action of a fighter from a skill action table row: a skill plays the fighter's
/// attack animation and runs until it is over; every kind plays the row's sounds when it starts.
/// Special-damage, buff and editor actions run until they are ended.
/// </summary>
public class LJSkillAction
{
    public enum ActionTypeEnum
    {
        Skill,
        SpecialDemageEvent,
        Buff,
        Editor
    }

    /// <summary>
    /// The animation a skill action plays on its fighter.
    /// </summary>
    public const string SkillAnimation = "attack";

    public LJDtSkillActionTab actionTab;

    private ActionTypeEnum actionType;
    private LJFighter fighter;
    private List<LJFighter> fighters;
    private float startTime;
    private bool started;
    private bool ended;
    private List<LJSound> sounds = new List<LJSound>();

    public LJSkillAction(int id, ActionTypeEnum type, LJFighter fighter, List<LJFighter> fighters)
    {
        actionType = type;
        this.fighter = fighter;
        this.fighters = fighters;
        if (id > 0 && LJBattle.Instance != null)
        {
            actionTab = LJBattle.Instance.GetSkillAction(id);
        }
    }

    public LJSkillAction(LJDtSkillActionTab action, LJFighter fighter, List<LJFighter> targets, bool isbuff)
    {
        actionType = isbuff ? ActionTypeEnum.Buff : ActionTypeEnum.Skill;
        actionTab = action;
        this.fighter = fighter;
        fighters = new List<LJFighter>();
        fighters.Add(fighter);
        if (targets != null)
        {
            fighters.AddRange(targets);
        }
    }

    /// <summary>
    /// Runs the action a frame; false once it is over.
    /// </summary>
    public bool OnUpdate()
    {
        if (ended)
        {
            return false;
        }
        if (!started)
        {
            Begin();
            return true;
        }
        if (actionType == ActionTypeEnum.Skill)
        {
            return fighter != null && fighter.IsPlayingAnimation(SkillAnimation);
        }
        return true;
    }

    private void Begin()
    {
        started = true;
        startTime = Time.time;
        if (actionType == ActionTypeEnum.Skill && fighter != null)
        {
            fighter.PlayAnimation(SkillAnimation, 1, fighter.ActionSpeed > 0f ? 1f / fighter.ActionSpeed : 1f, FighterAnimationLayer.Skill);
        }
        if (actionTab != null && !string.IsNullOrEmpty(actionTab.Audio))
        {
            List<string> audios = new List<string>();
            actionTab.GetPreLoadAudio(ref audios);
            for (int i = 0; i < audios.Count; i++)
            {
                int audioId;
                if (int.TryParse(audios[i], out audioId))
                {
                    LJSound sound = new LJSound();
                    sound.Load(audioId, () => sound.Play());
                    sounds.Add(sound);
                }
            }
        }
    }

    public bool IsPlaying()
    {
        return started && !ended;
    }

    /// <summary>
    /// Seconds since the action started.
    /// </summary>
    public float GetActionTime()
    {
        return started ? Time.time - startTime : 0f;
    }

    public void OnEndAction()
    {
        if (ended)
        {
            return;
        }
        ended = true;
        for (int i = 0; i < sounds.Count; i++)
        {
            sounds[i].Unload(false);
        }
        sounds.Clear();
    }
}
