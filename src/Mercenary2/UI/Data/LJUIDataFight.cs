/*
 * Holds state for a fight screen and relays notifications through C# events, one event per kind of
 * change. Each Set, Raise or Get method checks its event for null and, if anything is subscribed,
 * invokes it with its arguments, so calls made before any handler subscribes are simply dropped.
 * Callers reach one shared object through Instance. Besides the events, it keeps the auto-fight
 * toggle, per-slot damage totals for both sides, hero lists, experience records and the last
 * mission settings. Reset clears the toggle, the damage totals and most subscriptions.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Each delegate below is the signature of one event on LJUIDataFight, and the matching method
    /// passes its arguments through unchanged.
    /// </summary>
    public delegate void OnTimeChange(int time);

    public delegate void OnValueChange(int index, float value);

    public delegate void OnHpChange(float value);

    public delegate void OnSkillStateChange(int index, LJUISkillState skillState);

    public delegate void OnSkillRelease(int index);

    public delegate void OnItemStateChange(int index, LJUIItemState itemState);

    public delegate void OnItemRelease(int index);

    public delegate void OnItemInit(int index, int itemId);

    /// <summary>
    /// The out parameter lets a handler return a position to the caller of GetItemPostion.
    /// </summary>
    public delegate void OnGetPropsPosition(int index, out Vector3 pos);

    public delegate void OnItemQuickUse(int itemId);

    public delegate void OnProgressChange(int battleIndex, string curProgress, byte missiontype);

    public delegate void OnMoneyChange(int totalMoney);

    public delegate void OnGetMagicBox(int totalCount);

    public delegate void OnHeroDead(int index);

    public delegate void OnFightEnd();

    public delegate void OnFightStart();

    public delegate void OnFightOver();

    public delegate void OnHeroChangeReplay(int mainIndex, int subIndex, bool result);

    public delegate void OnHeroUnLock(int mainIndex, int subIndex);

    public delegate void OnSkillButtonClick(int index);

    public delegate void OnItemButtonClick(int index);

    public delegate void OnAutoToggleClick(bool state);

    public delegate void OnGoButtonClick();

    public delegate void OnHeroChange(int mainIndex, int subIndex);

    public delegate void OnMazeFightResult(int state);

    public delegate void OnPveFightPassBoxState(bool state);

    /// <summary>
    /// Plain data record with public fields and no validation; LeftPartHeros and RightPartHeros
    /// hold these.
    /// </summary>
    public class LJHeroElement
    {
        public int HeroId;
        public int HeroIconId;
        public int HeroQuality;
        public int HeroLevel;
        public int HeroStar;
    }

    /// <summary>
    /// Plain data record with public fields; HerosExp holds these.
    /// </summary>
    public class LJHeroExp
    {
        public int HeroId;
        public int HeroLevel;
        public int HeroExp;
    }

    public class LJUIDataFight : LJUIData
    {
        /// <summary>
        /// Backing field for Instance; it is replaced whenever the held object reports IsDispose.
        /// </summary>
        private static LJUIDataFight _handler = null;
        private bool _isAutoFight = false;

        public readonly int EffectNuqiID = 148123;

        /// <summary>
        /// Only the list references are readonly, so callers can still add, remove and clear
        /// entries.
        /// </summary>
        public readonly List<LJHeroExp> HerosExp = new List<LJHeroExp>();

        public readonly List<LJHeroElement> LeftPartHeros = new List<LJHeroElement>();
        public readonly List<LJHeroElement> RightPartHeros = new List<LJHeroElement>();

        public int LastFightMissionId = 0;

        public bool LastFightIsAutoFight = false;

        public bool LastFightIsAccFight = false;

        public int LastActivityFgihtMissionId = 0;

        public bool LastActivityFightIsAutoFight = false;

        public bool LastActivityFightIsAccFight = false;

        /// <summary>
        /// Both arrays are fixed at five slots, so the damage setters accept only indexes 0 to 4
        /// and throw IndexOutOfRangeException outside that range.
        /// </summary>
        private readonly int[] _challengerHeroDamage = new int[5];
        private readonly int[] _defenderHeroDamage = new int[5];

        public byte fightLoseSkipToPanel = 0;

        public int nBossResID = 0;

        /// <summary>
        /// Lazily creates the shared object, and also creates a new one when the current one
        /// reports IsDispose. Any event subscriptions, hero lists and damage totals on a disposed
        /// object are therefore not carried over.
        /// </summary>
        public static LJUIDataFight Instance
        {
            get { if ((_handler != null) && (_handler.IsDispose)) { _handler = null; } if (_handler == null) { _handler = new LJUIDataFight(); } return _handler; }
        }

        public bool IsBackToAlliance { get; set; }

        public LJUIDataFight() : base() { }

        /// <summary>
        /// Zeroes every damage slot, turns auto-fight off and detaches handlers from most events.
        /// OnWaitHeroMpChange, OnMazeFightResult and OnPveFightPassBoxState are not cleared here,
        /// so their subscribers stay attached across a Reset. Hero lists, experience records and
        /// the LastFight fields are left as they are.
        /// </summary>
        public void Reset()
        {
            _isAutoFight = false;
            // The arrays are zeroed in place rather than reallocated, because arrays returned by
            // the damage getters point at these same instances.
            for (int i = 0; i < _challengerHeroDamage.Length; i++) { _challengerHeroDamage[i] = 0; }
            for (int i = 0; i < _defenderHeroDamage.Length; i++) { _defenderHeroDamage[i] = 0; }
            // A class may assign null to its own field-like events, which detaches every
            // subscriber at once.
            OnFightTimeChange = null;
            OnHeroHpChange = null;
            OnHeroMpChange = null;
            OnBossHpChange = null;
            OnEliteBossHpChange = null;
            OnSkillStateChange = null;
            OnSkillRelease = null;
            OnItemStateChange = null;
            OnItemRelease = null;
            OnItemInit = null;
            OnGetPropsPosition = null;
            OnItemQuickUse = null;
            OnProgressChange = null;
            OnMoneyChange = null;
            OnGetMagicBox = null;
            OnHeroDead = null;
            OnFightEnd = null;
            OnFightStart = null;
            OnFightOver = null;
            OnHeroChangeReplay = null;
            OnHeroUnLock = null;
            OnSkillButtonClick = null;
            OnItemButtonClick = null;
            OnAutoToggleClick = null;
            OnGoButtonClick = null;
            OnHeroChange = null;
        }

        public event OnTimeChange OnFightTimeChange;

        public event OnValueChange OnHeroHpChange;

        public event OnValueChange OnHeroMpChange;

        public event OnValueChange OnWaitHeroMpChange;

        public event OnValueChange OnBossHpChange;

        public event OnHpChange OnEliteBossHpChange;

        public event OnSkillStateChange OnSkillStateChange;

        public event OnSkillRelease OnSkillRelease;

        public event OnItemStateChange OnItemStateChange;

        public event OnItemRelease OnItemRelease;

        public event OnItemInit OnItemInit;

        public event OnGetPropsPosition OnGetPropsPosition;

        public event OnItemQuickUse OnItemQuickUse;

        public event OnProgressChange OnProgressChange;

        public event OnMoneyChange OnMoneyChange;

        public event OnGetMagicBox OnGetMagicBox;

        public event OnHeroDead OnHeroDead;

        public event OnFightEnd OnFightEnd;

        public event OnFightStart OnFightStart;

        public event OnFightOver OnFightOver;

        public event OnHeroChangeReplay OnHeroChangeReplay;

        public event OnHeroUnLock OnHeroUnLock;

        public event OnSkillButtonClick OnSkillButtonClick;

        public event OnItemButtonClick OnItemButtonClick;

        public event OnAutoToggleClick OnAutoToggleClick;

        public event OnGoButtonClick OnGoButtonClick;

        public event OnHeroChange OnHeroChange;

        public event OnMazeFightResult OnMazeFightResult;

        public event OnPveFightPassBoxState OnPveFightPassBoxState;

        public void RaiseSkillButtonClick(int index)
        {
            if (OnSkillButtonClick != null) { OnSkillButtonClick(index); }
        }

        public void RaiseItemButtonClick(int index)
        {
            if (OnItemButtonClick != null) { OnItemButtonClick(index); }
        }

        /// <summary>
        /// The flag is stored before handlers run. That way any handler that calls
        /// GetAutoToggleState during the notification already reads the new value.
        /// </summary>
        public void RaiseAutoToggleClick(bool state)
        {
            _isAutoFight = state;
            if (OnAutoToggleClick != null) { OnAutoToggleClick(state); }
        }

        public void RaiseGoButtonClick()
        {
            if (OnGoButtonClick != null) { OnGoButtonClick(); }
        }

        public void RaiseHeroChange(int mainIndex, int subIndex)
        {
            if (OnHeroChange != null) { OnHeroChange(mainIndex, subIndex); }
        }

        public void RaiseMazeFightResult(int state)
        {
            if (OnMazeFightResult != null) { OnMazeFightResult(state); }
        }

        /// <summary>
        /// Returns the internal array itself, not a copy. Writes by the caller change the stored
        /// totals, and later SetChallengerHeroDamage or Reset calls show up in the array the caller
        /// holds.
        /// </summary>
        public int[] GetChallengerHeroDamage()
        {
            return _challengerHeroDamage;
        }

        /// <summary>
        /// Returns the live internal array, exactly as GetChallengerHeroDamage does.
        /// </summary>
        public int[] GetDefenderHeroDamage()
        {
            return _defenderHeroDamage;
        }

        public void PveFightPassBoxState(bool state)
        {
            if (OnPveFightPassBoxState != null) { OnPveFightPassBoxState(state); }
        }

        public void SetFightTime(int time)
        {
            if (OnFightTimeChange != null) { OnFightTimeChange(time); }
        }

        /// <summary>
        /// The value is passed as given. No range check or clamping happens here, so handlers see
        /// whatever float the caller supplied.
        /// </summary>
        public void SetHeroHp(int index, float newHp)
        {
            if (OnHeroHpChange != null) { OnHeroHpChange(index, newHp); }
        }

        public void SetHeroMp(int index, float newMp)
        {
            if (OnHeroMpChange != null) { OnHeroMpChange(index, newMp); }
        }

        public void SetWaitHeroMp(int index, float newMp)
        {
            if (OnWaitHeroMpChange != null) { OnWaitHeroMpChange(index, newMp); }
        }

        public void SetBossHp(int index, float newHp)
        {
            if (OnBossHpChange != null) { OnBossHpChange(index, newHp); }
        }

        public void SetEliteBossHp(float newHp)
        {
            if (OnEliteBossHpChange != null) { OnEliteBossHpChange(newHp); }
        }

        public void SetSkillState(int index, LJUISkillState skillState)
        {
            if (OnSkillStateChange != null) { OnSkillStateChange(index, skillState); }
        }

        public void SetSkillRelease(int index)
        {
            if (OnSkillRelease != null) { OnSkillRelease(index); }
        }

        public void SetItemState(int index, LJUIItemState itemState)
        {
            if (OnItemStateChange != null) { OnItemStateChange(index, itemState); }
        }

        public void SetItemRelease(int index)
        {
            if (OnItemRelease != null) { OnItemRelease(index); }
        }

        public void SetItemInit(int index, int itemId)
        {
            if (OnItemInit != null) { OnItemInit(index, itemId); }
        }

        /// <summary>
        /// With no subscriber, pos becomes Vector3.zero so the out parameter is always assigned.
        /// With several subscribers, each one runs in turn and the caller receives the position
        /// written by the last one.
        /// </summary>
        public void GetItemPostion(int index, out Vector3 pos)
        {
            if (OnGetPropsPosition != null) { OnGetPropsPosition(index, out pos); }
            else { pos = Vector3.zero; }
        }

        public void SetItemQuickUse(int itemId)
        {
            if (OnItemQuickUse != null) { OnItemQuickUse(itemId); }
        }

        /// <summary>
        /// curProgress and missiontype are forwarded unparsed; only subscribed handlers give them
        /// meaning.
        /// </summary>
        public void SetProgress(int battleIndex, string curProgress, byte missiontype)
        {
            if (OnProgressChange != null) { OnProgressChange(battleIndex, curProgress, missiontype); }
        }

        public void SetMoney(int totalMoney)
        {
            if (OnMoneyChange != null) { OnMoneyChange(totalMoney); }
        }

        public void SetMagicBox(int totalCount)
        {
            if (OnGetMagicBox != null) { OnGetMagicBox(totalCount); }
        }

        public void SetHeroDead(int index)
        {
            if (OnHeroDead != null) { OnHeroDead(index); }
        }

        public void SetHeroChangeReplay(int mainIndex, int subIndex, bool result)
        {
            if (OnHeroChangeReplay != null) { OnHeroChangeReplay(mainIndex, subIndex, result); }
        }

        public void SetHeroUnLock(int mainIndex, int subIndex)
        {
            if (OnHeroUnLock != null) { OnHeroUnLock(mainIndex, subIndex); }
        }

        public void SetFightEnd()
        {
            if (OnFightEnd != null) { OnFightEnd(); }
        }

        public void SetFightStart()
        {
            if (OnFightStart != null) { OnFightStart(); }
        }

        public void SetFightOver()
        {
            if (OnFightOver != null) { OnFightOver(); }
        }

        /// <summary>
        /// Reflects the last RaiseAutoToggleClick call, or false after construction or Reset.
        /// </summary>
        public bool GetAutoToggleState()
        {
            return _isAutoFight;
        }

        /// <summary>
        /// Overwrites the slot with the new total instead of adding to it. For example, calling (2,
        /// 100) and then (2, 150) leaves slot 2 at 150.
        /// </summary>
        public void SetChallengerHeroDamage(int index ,int totalDamage)
        {
            _challengerHeroDamage[index] = totalDamage;
        }

        /// <summary>
        /// Same overwrite rule and 0 to 4 index range as SetChallengerHeroDamage, applied to the
        /// defender array.
        /// </summary>
        public void SetDefenderHeroDamage(int index, int totalDamage)
        {
            _defenderHeroDamage[index] = totalDamage;
        }
    }
}
