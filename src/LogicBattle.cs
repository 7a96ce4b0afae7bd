/*
 * Runs one battle as a fixed-step simulation. Each Update call rebuilds the lists of selectable
 * fighters, advances the battle clocks and any time stop, and updates every fighter. It then
 * applies the buffered player item and drop-item clicks, advances the damage manager and decides
 * the result. The shared static BattleTool supplies frame length, stand positions and loaders.
 * Fighters, items and drops must be added before the first Update; SetItem in particular must run
 * first, because Update calls into ItemSkillUser. Events report summons, item use, drops, time
 * stops and substitutions to whoever subscribes, and FindTarget turns a skill's target type into
 * one fighter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogicBattleTool;
using LogicBattleTool.Math;

/// <summary>
/// Receives the stop length and the left and right bitmasks of fighter indexes that keep acting
/// during the stop, as built by TimeStop.
/// </summary>
public delegate void BattleTimeStopDelegate(float time,int leftindex,int rightIndex);
public delegate void BattleFighterAddDelegate(LogicFighter f,int summonid);
public delegate void BattleUseBossSkillDelegate(float time);
public delegate void BattleUseItemSkillDelegate(LogicSkill skill);
/// <summary>
/// Update raises it with the clicked slot number (0 or 1) as the first argument and 0 as the
/// second.
/// </summary>
public delegate void BattleItemIconChangeDelegate(int item,int curTime);
/// <summary>
/// UseDropItem passes its arguments in this order: the slot the drop went to (1 or 2, or 0 when it
/// was used at once), then the drop's index in the drop list, then the item id.
/// </summary>
public delegate void BattleDropItemChangeDelegate(int item,int slot,int index);
public delegate void BattleDropItemDelegate(int index, Vector2 pos);
public delegate void BattleChangeFighterDelegate(int infighteindex,int outfighterindex);
/// <summary>
/// Raised by ChangeFighterBegin with the requested on-field index, the waiting index and whether
/// the swap was started.
/// </summary>
public delegate void BattleChangeFighterBeginDelegate(int mainFighterindex,int waitFighterindex,bool result);
public delegate void BattleUseItemQuickDelegate(int id);  //快速使用道具

/// <summary>
/// Holds both teams, the left team's bench, the two item slots and the dropped items, and owns the
/// per-frame battle loop.
/// </summary>
public  class LogicBattle
{
    /// <summary>
    /// Static, so every battle instance shares it, and each constructor call replaces it. Frame
    /// length, position tables and the item, skill and monster loaders all come from here.
    /// </summary>
    public static BattleToolBase BattleTool;

    /// <summary>
    /// Created by the constructor with this battle; Update advances it every frame after the
    /// fighters and items have acted.
    /// </summary>
    public LogicBattleDemageManager DemageManager;

    /// <summary>
    /// Fighters on the field. A fighter's Index is its slot in its side's list, and other code uses
    /// that Index to find it again: time-stop masks, self-exclusion in FindTarget and substitution.
    /// Entries are appended, never removed, so dead fighters stay in the list.
    /// </summary>
    public List<LogicFighter> LeftFighters = new List<LogicFighter>();
    public List<LogicFighter> RightFighters = new List<LogicFighter>();

    /// <summary>
    /// Left-side bench used for substitutions; ChangeFighter swaps entries between this list and
    /// LeftFighters.
    /// </summary>
    public List<LogicFighter> LeftWaitFighters = new List<LogicFighter>();

    /// <summary>
    /// Rebuilt at the start of every Update from the fighters whose CanSelect is true. They are the
    /// default candidate pools for the public FindTarget overloads and the only pools used by the
    /// private one.
    /// </summary>
    public List<LogicFighter> LeftActiveFighters = new List<LogicFighter>();
    public List<LogicFighter> RightActiveFighters = new List<LogicFighter>();

    public event BattleTimeStopDelegate OnTimeStop;
    public event BattleFighterAddDelegate  OnFighterAdd;
    public event BattleUseBossSkillDelegate OnUseBossSkill;
    public event BattleUseItemSkillDelegate OnUseItemSkill;
    public event BattleItemIconChangeDelegate OnItemIconChange;
    public event BattleDropItemChangeDelegate OnDropItemChange;
    public event BattleDropItemDelegate OnDropBattleItem;
    public event BattleChangeFighterDelegate OnChangeFighter;
    public event BattleChangeFighterBeginDelegate OnChangeFighterBegin;
    public event BattleUseItemQuickDelegate OnUseItemQuick;    

    public BattleType BattleType { get; private set; }

    public bool IsAutoBattle { get; private set; }

    /// <summary>
    /// Battle clock that pauses while a time stop is active.
    /// </summary>
    public float Time { get; private set; }
    /// <summary>
    /// Wall clock that advances every frame, even during a time stop. Battle end is judged against
    /// this one.
    /// </summary>
    public float TrueTime { get; private set; }

    /// <summary>
    /// True while a time stop is counting down; Update clears it once timeStopLength runs out.
    /// </summary>
    public bool IsTimeStop { get; private set; }

    /// <summary>
    /// Side that started the current time stop. While it holds, a request from the other side is
    /// ignored.
    /// </summary>
    public bool IsLeftTimeStop { get; private set; }
    /// <summary>
    /// Incremented once per Update. Being a ushort, it wraps to 0 after 65535 frames.
    /// </summary>
    public ushort FrameCount { get; private set; }
    /// <summary>
    /// Battle length in seconds. Update ends the battle with TIMEEND once TrueTime exceeds it.
    /// </summary>
    public float battleTime { get; set; }
    /// <summary>
    /// Replaces the length the constructor took from GetFightTime; the next Update compares
    /// TrueTime against the new value.
    /// </summary>
    public void ResetFightTime(float time)
    {
        battleTime = time;
    }

    /// <summary>
    /// Maps a battle type to its default length in seconds. Dungeon, virtual and boss battles get
    /// 150, and every other type gets 90.
    /// </summary>
    public static float GetFightTime(BattleType type)
    {
        switch (type)
        {
            case BattleType.DUNGEON:
            case BattleType.VIRTURL:
            case BattleType.BOSS:
                return 150;
            case BattleType.NORMAL:
            case BattleType.PVP:
            case BattleType.EliteFuben:
            case BattleType.PLUNDER:
            case BattleType.AllianceNormal:  //联盟公会副本
            case BattleType.AllianceBoss:    //联盟boss
                return 90;
            // The default returns the same 90 as the cases listed above, so any type not named
            // here also gets 90 seconds.
            default:
                return 90;
        }
    }

    /// <summary>
    /// Source of every random target choice in FindTarget, all drawn through GerRandomRange.
    /// </summary>
    public LogicBattleTool.Math.Random RandomInstance;

    /// <summary>
    /// Set by UseFighterFinalSkill and reset to 0 at the end of every Update, so a value stored
    /// between frames is seen only during the next Update.
    /// </summary>
    public int PlayerInput;
    /// <summary>
    /// Pending item-slot click: -1 means none, 0 means Item1 and 1 means Item2. Update consumes it
    /// and resets it to -1.
    /// </summary>
    private int PlayerUseItem = -1;
    /// <summary>
    /// Pending click on a drop: an index into DropItems, or -1 for none. Update passes it to
    /// UseDropItem and then resets it.
    /// </summary>
    private int PlayerUseDropItem = -1;

    /// <summary>
    /// Set by either click method and cleared at the end of Update, so only the first item or drop
    /// click between two Updates is kept.
    /// </summary>
    private bool IsUseItem = false;
    /// <summary>
    /// Remaining length of the current time stop; Update lowers it by FrameTime each frame.
    /// </summary>
    private float timeStopLength;

    /// <summary>
    /// Bitmasks over fighter Index for each side. Bit n set means the fighter with Index n keeps
    /// acting during the stop. For example, left fighters 0 and 2 casting final skills give 0b101,
    /// which is 5.
    /// </summary>
    private int leftStopIndex;
    private int rightStopIndex;

    /// <summary>
    /// The two item slots. Update empties a slot after using it, and UseDropItem refills empty
    /// slots with picked-up drops.
    /// </summary>
    public LogicItem Item1, Item2;
    /// <summary>
    /// Drops in the order they appeared. A used entry is set to null rather than removed, so the
    /// index a click refers to stays valid.
    /// </summary>
    private List<LogicItem> DropItems = new List<LogicItem>();

    /// <summary>
    /// Fighter created by SetItem that acts as the attacker for every item skill. Update calls into
    /// it every frame.
    /// </summary>
    public LogicFighter ItemSkillUser;

    /// <summary>
    /// Once set, Update reports WIN every frame, overriding time-out, loss and an undecided result.
    /// </summary>
    private bool mSpecialBattleEnd;

    /// <summary>
    /// Assigning the static BattleTool here means the most recently constructed battle decides the
    /// tool for all instances. The battle length starts from GetFightTime, and auto battle starts
    /// off.
    /// </summary>
    public LogicBattle(LogicBattleTool.BattleType type, LogicBattleTool.Math.Random random, LogicBattleTool.BattleToolBase tool)
    {
        BattleTool = tool;
        DemageManager = new LogicBattleDemageManager(this);
        RandomInstance = random;
        BattleType = type;
        battleTime = GetFightTime(BattleType);
        IsAutoBattle = false;
    }

    public void SetSpecialBattleState(bool isEnd)
    {
        mSpecialBattleEnd = isEnd;
    }

    /// <summary>
    /// Uses stand-position type 0, which is the default table for either side.
    /// </summary>
    public void AddFighter(LogicFighter fighter, bool isleft, AddFighterType type)
    {
        AddFighter(fighter, isleft, type, 0);
    }

    /// <summary>
    /// Appends the fighter to the side given by isleft and places it from the position table chosen
    /// by standPositionType. The left side supports types 0 to 3 and the right side 0 to 5; any
    /// other value leaves Position as it was. The table is indexed by the new Index, so it must
    /// have an entry for it. For example, the third left fighter added with type 1 gets Index 2 and
    /// LeftPostion1[2].
    /// </summary>
    public void AddFighter(LogicFighter fighter, bool isleft, AddFighterType type, ushort standPositionType)
    {
        fighter.IsBornLeft = isleft;
        if (fighter.IsBornLeft)
        {
            LeftFighters.Add(fighter);
            fighter.Index = LeftFighters.Count - 1;
            if (standPositionType == 0)
            {
                fighter.Position = BattleTool.LeftPostion[fighter.Index];
            }
            else if(standPositionType == 1)
            {
                fighter.Position = BattleTool.LeftPostion1[fighter.Index];
            }
            else if(standPositionType == 2)
            {
                fighter.Position = BattleTool.LeftPostion2[fighter.Index];
            }
            else if(standPositionType == 3)
            {
                fighter.Position = BattleTool.LeftPostion3[fighter.Index];
            }
        }
        else
        {
            RightFighters.Add(fighter);
            fighter.Index = RightFighters.Count - 1;
            if (standPositionType == 0)
            {
                fighter.Position = BattleTool.RightPostion[fighter.Index];
            }
            else if(standPositionType == 1)
            {
                fighter.Position = BattleTool.RightPostionBoss1[fighter.Index];
            }
            else if(standPositionType == 2)
            {
                fighter.Position = BattleTool.RightPostionBoss2[fighter.Index];
            }
            else if(standPositionType == 3)
            {
                fighter.Position = BattleTool.RightPostionBoss3[fighter.Index];
            }
            else if (standPositionType == 4)
            {
                fighter.Position = BattleTool.RightPostionBoss4[fighter.Index];
            }
            else if (standPositionType == 5)
            {
                fighter.Position = BattleTool.RightPostionBoss5[fighter.Index];
            }
        }
        // LastPosition starts equal to Position, so the fighter has no movement from before it was
        // placed.
        fighter.LastPosition = fighter.Position;
        fighter.BattleInstance = this;

        // OrgIndex keeps the slot the fighter was added at; ChangeFighter later swaps Index but
        // never touches this.
        fighter.OrgIndex = fighter.Index;
        // FIRST does a full Init and REINIT calls ReInit(false, false). REINIT_HPEP falls back to
        // Init when the fighter has no AiController yet and otherwise calls ReInit(true, false).
        // Any other type skips initialisation.
        if (type == AddFighterType.FIRST)
        {
            fighter.Init();
        }
        else if (type == AddFighterType.REINIT)
        {
            fighter.ReInit(false, false);
        }
        else if (type == AddFighterType.REINIT_HPEP)
        {
            if (fighter.AiController == null)
            {
                fighter.Init();
            }
            else
            {
                fighter.ReInit(true, false);
            }
        }
    }

    /// <summary>
    /// Bench fighters always belong to the left side and sit at the origin until ChangeFighter
    /// gives them a field position.
    /// </summary>
    public void AddWaitFighter(LogicFighter fighter, AddFighterType type)
    {
        LeftWaitFighters.Add(fighter);
        fighter.IsBornLeft = true;
        fighter.Index = LeftWaitFighters.Count - 1;
        // Offset by 10 so that, while the field holds fewer than ten left fighters, bench OrgIndex
        // values never equal field ones. For example, the second bench fighter gets Index 1 and
        // OrgIndex 11.
        fighter.OrgIndex = fighter.Index + 10;
        fighter.Position = new Vector2(0f, 0f);
        fighter.LastPosition = fighter.Position;
        fighter.BattleInstance = this;

        if (type == AddFighterType.FIRST)
        {
            fighter.Init();
        }
        else if (type == AddFighterType.REINIT)
        {
            fighter.ReInit(false, false);
        }
        else if (type == AddFighterType.REINIT_HPEP)
        {
            if (fighter.AiController == null)
            {
                fighter.Init();
            }
            else
            {
                fighter.ReInit(true, false);
            }
        }
    }

    /// <summary>
    /// Loads both item slots by id and creates ItemSkillUser. Update uses ItemSkillUser
    /// unconditionally, so this must run before the first frame.
    /// </summary>
    public void SetItem(int item1, int item2)
    {
        Item1 = BattleTool.LoadBattleItem(item1);
        Item2 = BattleTool.LoadBattleItem(item2);
        ItemSkillUser = new LogicFighter(this);
    }

    /// <summary>
    /// Attaches drops to right-side fighters by their Index, so those fighters must already be
    /// added. An entry with Hp 0 adds Count separately loaded items to deadDropItem. Any other Hp
    /// adds Count HpDropItem entries carrying that Hp. Entries whose Index is not below
    /// RightFighters.Count are skipped. A null list does nothing.
    /// </summary>
    public void SetDropItem(List<DropItemDate> drops)
    {
        if (drops == null)
        {
            return;
        }
        for (int i = 0; i < drops.Count; i++)
        {
            // Example: an entry with Index 1, Hp 0 and Count 2 puts two loaded copies of the item
            // into RightFighters[1].deadDropItem.
            if (drops[i].Hp == 0)
            {
                for (int j = 0; j < drops[i].Count; j++)
                {
                    if (drops[i].Index < RightFighters.Count)
                    {
                        RightFighters[drops[i].Index].deadDropItem.Add(BattleTool.LoadBattleItem(drops[i].Id));
                    }
                }
            }
            else
            {
                for (int j = 0; j < drops[i].Count; j++)
                {
                    if (drops[i].Index < RightFighters.Count)
                    {
                        RightFighters[drops[i].Index].hpDropItems.Add(new HpDropItem(drops[i].Id, drops[i].Hp));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The side comes from the attacker's current IsLeft rather than its born side. Position is not
    /// assigned here, so callers such as Sommon set it first. SummonMaster is set, and that
    /// excludes the summon from the all-dead checks in Update and from the WITHOUT_SUMMON target
    /// types.
    /// </summary>
    public void AddFighterSummon(LogicFighter fighter, LogicFighter attacker)
    {
        fighter.IsBornLeft = attacker.IsLeft;
        if (fighter.IsBornLeft)
        {
            LeftFighters.Add(fighter);
            fighter.Index = LeftFighters.Count - 1;
        }
        else
        {
            RightFighters.Add(fighter);
            fighter.Index = RightFighters.Count - 1;
        }
        fighter.BattleInstance = this;
        fighter.SummonMaster = attacker;
        fighter.Init();
    }

    /// <summary>
    /// One simulation step. The order is: refresh the active lists, advance the clocks or the time
    /// stop, update fighters, bench, and item user, apply the buffered clicks, advance damage, and
    /// decide the result. Finally, clear the per-frame input.
    /// </summary>
    public void Update(ref BattleResult result)
    {

        //更新列表
        LeftActiveFighters.Clear();
        // The active lists are rebuilt before anything acts, so targets chosen during this frame
        // come from fighters selectable at the frame start.
        RightActiveFighters.Clear();

        for (int i = 0; i < LeftFighters.Count; i++)
        {
            if (LeftFighters[i].CanSelect)
            {
                LeftActiveFighters.Add(LeftFighters[i]);
            }
        }
        for (int i = 0; i < RightFighters.Count; i++)
        {
            if (RightFighters[i].CanSelect)
            {
                RightActiveFighters.Add(RightFighters[i]);
            }
        }

        // During a stop only the stop counter drops and Time stays put. The frame in which the
        // stop ends clears it without advancing Time, and fighters then update normally in that
        // same frame.
        if (IsTimeStop)
        {
            timeStopLength -= BattleTool.FrameTime;
            // The small threshold ends the stop even when float subtraction leaves a tiny positive
            // remainder. For example, a length of 1.0 with a FrameTime of 0.05 can leave a residue
            // near zero after 20 frames instead of exactly 0. The masks are cleared so the next
            // stop starts empty.
            if (timeStopLength < 1e-05f)
            {
                IsTimeStop = false;
                timeStopLength = 0;

                leftStopIndex = 0;
                rightStopIndex = 0;
            }
        }
        else
        {
            // Both clocks are rounded again after every addition, so rounding applies to the
            // running total each frame.
            Time += BattleTool.FrameTime;
            Time = LJMath.Round(Time,4);
        }
        TrueTime += BattleTool.FrameTime;
        TrueTime = LJMath.Round(TrueTime,4);


        // A fighter frozen by the time stop still gets its Update call, but with a zero time step.
        for (int i = 0; i < LeftFighters.Count; i++)
        {
            if (IsFighterTimeStop(LeftFighters[i]))
            {
                LeftFighters[i].Update(0);
            }
            else
            {
                LeftFighters[i].Update(BattleTool.FrameTime);
            }
        }
        for (int i = 0; i < RightFighters.Count; i++)
        {
            if (IsFighterTimeStop(RightFighters[i]))
            {
                RightFighters[i].Update(0);
            }
            else
            {
                RightFighters[i].Update(BattleTool.FrameTime);
            }
        }
        // Bench fighters get only WaiterUpdate and take no part in damage or targeting.
        for (int i = 0; i < LeftWaitFighters.Count; i++)
        {
            LeftWaitFighters[i].WaiterUpdate();
        }
        ItemSkillUser.UpdateItemUser(BattleTool.FrameTime);

        // A click on slot 0 or 1 uses that item and empties the slot. OnItemIconChange fires for
        // any non-negative click, including one on an already empty slot.
        if (PlayerUseItem >= 0)
        {
            if (PlayerUseItem == 0 && Item1 != null)
            {
                UseItem(Item1);
                Item1 = null;
            }
            else if (PlayerUseItem == 1 && Item2 != null)
            {
                UseItem(Item2);
                Item2 = null;
            }
            if (OnItemIconChange != null)
            {
                OnItemIconChange(PlayerUseItem, 0);
            }
        }

        // Runs every frame. With no pending drop click the index is -1, and the bounds check in
        // UseDropItem makes it a no-op.
        UseDropItem(PlayerUseDropItem);

        // During a stop the damage manager receives the two masks. Otherwise it receives -1, which
        // has every bit set.
        DemageManager.Update(BattleTool.FrameTime, IsTimeStop ? leftStopIndex : -1, IsTimeStop ? rightStopIndex : -1);


        // A side counts as dead when every non-summon fighter in it is dead, so surviving summons
        // cannot keep a side alive.
        bool isallleftdead = true;
        bool isallrightdead = true;

        // Only the left side is checked for revival. A left fighter whose RevivalState is Dead
        // blocks a WIN this frame, even when every right fighter is dead.
        bool hasRevivalDead = false;

        for (int i = 0; i < LeftFighters.Count; i++)
        {
            if (!LeftFighters[i].IsDead && LeftFighters[i].SummonMaster == null)
            {
                isallleftdead = false;
            }

            if (LeftFighters[i].RevivalState == DeadState.Dead)
            {
                hasRevivalDead = true;
            }
        }
        for (int i = 0; i < RightFighters.Count; i++)
        {
            if (!RightFighters[i].IsDead && RightFighters[i].SummonMaster == null)
            {
                isallrightdead = false;
            }
        }

        // Results are checked in priority order: time-out first, then loss, then win. If both
        // sides fall in the same frame, the result is LOSE. Each ending result first spends
        // remaining drops; drops consumed in an earlier frame are already null and are skipped.
        if (TrueTime > battleTime)
        {
            result = BattleResult.TIMEEND;
            UseDropItemBeforeBattleEnd();
        }
        else if (isallleftdead)
        {
            result = BattleResult.LOSE;
            UseDropItemBeforeBattleEnd();
        }
        else if (isallrightdead && !hasRevivalDead)
        {
            result = BattleResult.WIN;

            UseDropItemBeforeBattleEnd();
        }
        else
        {
            result = BattleResult.NONE;
        }

        // Applied last, so it replaces any result computed above, including NONE.
        if (mSpecialBattleEnd)
        {
            result = BattleResult.WIN;
        }

        // Input is cleared only after everything has used it. A click made between frames
        // therefore affects exactly one Update.
        FrameCount++;
        PlayerInput = 0;
        PlayerUseItem = -1;
        PlayerUseDropItem = -1;
        IsUseItem = false;
    }

    /// <summary>
    /// Notifies field fighters on both sides. Bench fighters and ItemSkillUser are not notified.
    /// </summary>
    public void OnBattleEnd()
    {
        for (int i = 0; i < LeftFighters.Count; i++)
        {
            LeftFighters[i].OnBattleEnd();
        }
        for (int i = 0; i < RightFighters.Count; i++)
        {
            RightFighters[i].OnBattleEnd();
        }
    }

    /// <summary>
    /// Walks every drop not yet taken and sends it through UseDropItem, so each one either fills an
    /// empty slot or is used at once.
    /// </summary>
    public void UseDropItemBeforeBattleEnd()
    {
        for (int i = 0; i < DropItems.Count; i++)
        {
            if(DropItems[i] != null)
            {
                UseDropItem(i);
            }
        }
    }

    /// <summary>
    /// Starts or extends a time stop. While a stop is active, a request from the other side is
    /// ignored. A request from the same side restarts the length at the new value and adds more
    /// bits to the existing masks. On that side, each fighter currently casting a FINAL_SKILL gets
    /// its Index bit set and keeps acting. Everyone else is frozen.
    /// </summary>
    public void TimeStop(float time, int index, bool isleft)
    {
        if(IsTimeStop && IsLeftTimeStop != isleft)
        {
            return;
        }
        IsTimeStop = true;
        timeStopLength = time;
        IsLeftTimeStop = isleft;

        if (isleft)
        {
            for (int i = 0; i < LeftFighters.Count; i++)
            {
                if(LeftFighters[i] != null && LeftFighters[i].AiController != null && LeftFighters[i].AiController.curSkill != null && LeftFighters[i].AiController.curSkill.SkillUseType == LogicBattleTool.SkillType.FINAL_SKILL)
                {
                    // The shift uses Index & 31 because the mask is a 32-bit int. For example,
                    // Index 3 sets bit 3, which adds 8 to the mask.
                    leftStopIndex |= (1 << (LeftFighters[i].Index & 31));
                }
            }
        }
        else
        {
            for (int i = 0; i < RightFighters.Count; i++)
            {
                if(RightFighters[i] != null && RightFighters[i].AiController != null && RightFighters[i].AiController.curSkill != null && RightFighters[i].AiController.curSkill.SkillUseType == LogicBattleTool.SkillType.FINAL_SKILL)
                {
                    rightStopIndex |= (1 << (RightFighters[i].Index & 31));
                }
            }
        }

        if (OnTimeStop != null)
        {
            OnTimeStop(time,leftStopIndex,rightStopIndex);
        }
    }

    /// <summary>
    /// Decides whether a fighter should update with zero time. With no stop, nobody is frozen.
    /// During a stop, every fighter born on the other side is frozen. On the stopping side, only
    /// the fighters whose Index bit is set keep acting.
    /// </summary>
    public bool IsFighterTimeStop(LogicFighter f)
    {
        if (!IsTimeStop)
            return false;

        // The comparison uses IsBornLeft, so a fighter's born side decides which mask applies.
        if (f.IsBornLeft != IsLeftTimeStop)
        {
            return true;
        }

        if (f.IsBornLeft)
        {
            return (leftStopIndex & (1 << f.Index)) == 0;
        }
        else
        {
            return (rightStopIndex & (1 << f.Index)) == 0;
        }
    }

    /// <summary>
    /// Loads the monster, places it at pos before AddFighterSummon runs Init, and then announces it
    /// with the monster id.
    /// </summary>
    public void Sommon(int id, LogicFighter attacker,int skilllevel,Vector2 pos)
    {
        LogicFighter f = BattleTool.LoadMonster(id,skilllevel);

        f.LastPosition = pos;
        f.Position = pos;

        AddFighterSummon(f, attacker);
        if (OnFighterAdd != null)
        {
            OnFighterAdd(f,id);
        }
    }

    /// <summary>
    /// Appends the clone on the side its own IsLeft reports, gives it the next Index there, and
    /// announces it with summon id 0.
    /// </summary>
    public void Copy(LogicFighter f, LogicFighter attacker)
    {
        LogicFighter clone = new LogicFighter(f, attacker);

        if (clone.IsLeft)
        {
            LeftFighters.Add(clone);
            clone.Index = LeftFighters.Count - 1;
        }
        else
        {
            RightFighters.Add(clone);
            clone.Index = RightFighters.Count - 1;
        }
        if (OnFighterAdd != null)
        {
            OnFighterAdd(clone,0);
        }
    }

    /// <summary>
    /// Stores the index in PlayerInput, where it is visible only until the end of the next Update.
    /// </summary>
    public void UseFighterFinalSkill(int index)
    {
        PlayerInput = index;
    }

    public void SetAutoBattle(bool auto)
    {
        IsAutoBattle = auto;
    }

    /// <summary>
    /// Buffers a click on item slot 0 or 1. A click is ignored when an item or drop click is
    /// already waiting for this frame.
    /// </summary>
    public void ClickItem(int index)
    {
        if (IsUseItem)
            return;

        PlayerUseItem = index;
        IsUseItem = true;
    }

    /// <summary>
    /// Buffers a click on a drop's index in DropItems. It shares the one-click-per-frame guard with
    /// ClickItem.
    /// </summary>
    public void ClickDropItem(int index)
    {
        if (IsUseItem)
            return;

        PlayerUseDropItem = index;
        IsUseItem = true;
    }

    /// <summary>
    /// Loads the item's battle skill. For each entry in its DemageTime list, it picks a target with
    /// the left-side FindTarget overload using the matching DemageTarget entry. It then schedules
    /// one damage event from ItemSkillUser at that entry's position, and finally announces the
    /// skill. A target can be null when no active fighter matches.
    /// </summary>
    private void UseItem(LogicItem item)
    {
        if (item == null)
        {
            return;
        }
        LogicSkill f = BattleTool.LoadSkill(item.BattleSkillId, 0, null);
        if (f != null)
        {
            for (int i = 0; i < f.DemageTime.Count; i++)
            {
                f.SkillTarget.Add(FindTarget(f.DemageTarget[i]));

                DemageManager.AddDemageEvent(f, ItemSkillUser, f.SkillTarget[i], i);
            }
            if (OnUseItemSkill != null)
            {
                OnUseItemSkill(f);
            }
        }
    }

    /// <summary>
    /// Null items are ignored. The item's position in DropItems becomes the index a later
    /// ClickDropItem must use, and the event carries the item id and the drop position.
    /// </summary>
    public void DropItem(LogicItem item,Vector2 pos)
    {
        if (item == null)
        {
            return;
        }
        DropItems.Add(item);
        if (OnDropBattleItem != null)
        {
            OnDropBattleItem(item.Id, pos);
        }
    }

    /// <summary>
    /// Decides what a picked-up drop does. An item that is not marked UseImmediately goes into
    /// Item1 if it is empty, or else into Item2. Otherwise it is used at once and also raises
    /// OnUseItemQuick. Out-of-range or already used indexes do nothing.
    /// </summary>
    private void UseDropItem(int index)
    {

        if(index >=0 && index < DropItems.Count && DropItems[index] != null)
        {
            bool useImediately = DropItems[index].UseImmediately;

            // For example, with Item1 taken and Item2 empty, a normal drop moves into Item2 and
            // OnDropItemChange reports slot 2. With both slots full, it is used now and reports
            // slot 0.
            if (Item1 == null && !useImediately)
            {
                Item1 = DropItems[index];

                if (OnDropItemChange != null)
                {
                    OnDropItemChange(1, index, Item1.Id);
                }
            }
            else if (Item2 == null && !useImediately)
            {
                Item2 = DropItems[index];
                if (OnDropItemChange != null)
                {
                    OnDropItemChange(2, index, Item2.Id);
                }
            }
            else
            {
                UseItem(DropItems[index]);

                if (OnDropItemChange != null)
                {
                    OnDropItemChange(0, index, DropItems[index].Id);
                }

                // 填充道具的icon会显示不出来     直接快速使用
                if(OnUseItemQuick != null)
                {
                    OnUseItemQuick(DropItems[index].Id);
                }
            }

            // Nulling the entry instead of removing it keeps every other drop index valid and
            // makes a second click on this index do nothing.
            DropItems[index] = null;


        }
    }

    public void UseBossSkill(float time)
    {
        if (OnUseBossSkill != null)
        {
            OnUseBossSkill(time);
        }
    }

    /// <summary>
    /// Passes null as first, so the FIRST target type returns null through this overload.
    /// </summary>
    public LogicFighter FindTarget(LogicFighter fighter, SkillDemageTargetEnum targettype)
    {
        return FindTarget(fighter, targettype, null);
    }

    /// <summary>
    /// Searches among this frame's active fighters rather than every fighter in the side lists.
    /// </summary>
    public LogicFighter FindTarget(LogicFighter fighter, SkillDemageTargetEnum targettype, LogicFighter first)
    {
        return FindTarget(fighter, targettype, first, LeftActiveFighters, RightActiveFighters);
    }

    /// <summary>
    /// Returns one fighter for a skill target type, using left and right as the two candidate
    /// pools. The side is chosen from the caller's current IsLeft. Ties in the min and max searches
    /// keep the earliest candidate in the list, because the comparisons are strict. Empty pools
    /// give null.
    /// </summary>
    public LogicFighter FindTarget(LogicFighter fighter, SkillDemageTargetEnum targettype, LogicFighter first,List<LogicFighter> left,List<LogicFighter> right )
    {
        // A selectable taunt target is returned for every target type, including friendly and self
        // types.
        if (fighter.TauntTarget != null && fighter.TauntTarget.CanSelect)
        {
            return fighter.TauntTarget;
        }

        switch (targettype)
        {
            case SkillDemageTargetEnum.NEAREST_ENEMY:
            case SkillDemageTargetEnum.NEAREST_FRIEND:
                LogicFighter nearest = null;
                int nearestIndex = -1;
                float nearestLength = float.MaxValue;
                // For the paired enemy and friend types, this test picks the pool. A left fighter
                // asking for a friend, or a right fighter asking for an enemy, gets the left pool;
                // the other two cases get the right pool. The same pattern recurs below.
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.NEAREST_FRIEND))
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        // Squared distance is used because it ranks candidates in the same order
                        // as the true distance.
                        float distance = (fighter.Position - left[i].Position).SqrLength();
                        if (distance < nearestLength)
                        {
                            // The caller is recognised by born side plus Index and skipped, so a
                            // friendly search never returns the caller itself.
                            if (fighter.IsBornLeft == left[i].IsBornLeft && fighter.Index == left[i].Index)
                            {
                                continue;
                            }
                            nearestIndex = i;
                            nearestLength = distance;
                        }
                    }
                    if (nearestIndex > -1)
                    {
                        nearest = left[nearestIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        float distance = (fighter.Position - right[i].Position).SqrLength();
                        if (distance < nearestLength)
                        {
                            if (fighter.IsBornLeft == right[i].IsBornLeft && fighter.Index == right[i].Index)
                            {
                                continue;
                            }
                            nearestIndex = i;
                            nearestLength = distance;
                        }
                    }
                    if (nearestIndex > -1)
                    {
                        nearest = right[nearestIndex];
                    }
                }
                return nearest;
            case SkillDemageTargetEnum.HP_LOWEST_ENEMY:
            case SkillDemageTargetEnum.HP_LOWEST_FRIEND:
                LogicFighter hpLowest = null;
                int hpIndex = -1;
                float hpPer = float.MaxValue;
                // Ranks by the fraction Hp / MaxHp. For example, 300 of 1000 gives 0.3, which
                // beats 500 of 1000, which gives 0.5.
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.HP_LOWEST_FRIEND))
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        float per = left[i].Hp / left[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                        if (per < hpPer)
                        {
                            hpIndex = i;
                            hpPer = per;
                        }
                    }
                    if (hpIndex > -1)
                    {
                        hpLowest = left[hpIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        float per = right[i].Hp / right[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                        if (per < hpPer)
                        {
                            hpIndex = i;
                            hpPer = per;
                        }
                    }
                    if (hpIndex > -1)
                    {
                        hpLowest = right[hpIndex];
                    }
                }
                return hpLowest;
            // This type and the next three always search the enemy pool, comparing only the named
            // value.
            case SkillDemageTargetEnum.ENERGY_HIGHEST_ENEMY:
                LogicFighter epMost = null;
                int epIndex = -1;
                float epValue = float.MinValue;
                if (!fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].Ep > epValue)
                        {
                            epIndex = i;
                            epValue = left[i].Ep;
                        }
                    }
                    if (epIndex > -1)
                    {
                        epMost = left[epIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].Ep > epValue)
                        {
                            epIndex = i;
                            epValue = right[i].Ep;
                        }
                    }
                    if (epIndex > -1)
                    {
                        epMost = right[epIndex];
                    }
                }
                return epMost;
            case SkillDemageTargetEnum.STRENGTH_HIGHEST_ENEMY:
                LogicFighter stronggestFired = null;
                int strongestIndex = -1;
                float strongestValue = float.MinValue;
                if (!fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].AttributeFinal[(int)FighterAttribute.Strength] > strongestValue)
                        {
                            strongestIndex = i;
                            strongestValue = left[i].AttributeFinal[(int)FighterAttribute.Strength];
                        }
                    }
                    if (strongestIndex > -1)
                    {
                        stronggestFired = left[strongestIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].AttributeFinal[(int)FighterAttribute.Strength] > strongestValue)
                        {
                            strongestIndex = i;
                            strongestValue = right[i].AttributeFinal[(int)FighterAttribute.Strength];
                        }
                    }
                    if (strongestIndex > -1)
                    {
                        stronggestFired = right[strongestIndex];
                    }
                }
                return stronggestFired;
            case SkillDemageTargetEnum.AGILITY_HIGHEST_ENEMY:
                LogicFighter agilestFired = null;
                int agilestIndex = -1;
                float agilestValue = float.MinValue;
                if (!fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].AttributeFinal[(int)FighterAttribute.Agility] > agilestValue)
                        {
                            agilestIndex = i;
                            agilestValue = left[i].AttributeFinal[(int)FighterAttribute.Agility];
                        }
                    }
                    if (agilestIndex > -1)
                    {
                        agilestFired = left[agilestIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].AttributeFinal[(int)FighterAttribute.Agility] > agilestValue)
                        {
                            agilestIndex = i;
                            agilestValue = right[i].AttributeFinal[(int)FighterAttribute.Agility];
                        }
                    }
                    if (agilestIndex > -1)
                    {
                        agilestFired = right[agilestIndex];
                    }
                }
                return agilestFired;
            case SkillDemageTargetEnum.INTELLIGENCE_HIGHEST_ENEMY:
                LogicFighter intelFired = null;
                int intelIndex = -1;
                float intelValue = float.MinValue;
                if (!fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].AttributeFinal[(int)FighterAttribute.Intelligence] > intelValue)
                        {
                            intelIndex = i;
                            intelValue = left[i].AttributeFinal[(int)FighterAttribute.Intelligence];
                        }
                    }
                    if (intelIndex > -1)
                    {
                        intelFired = left[intelIndex];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].AttributeFinal[(int)FighterAttribute.Intelligence] > intelValue)
                        {
                            intelIndex = i;
                            intelValue = right[i].AttributeFinal[(int)FighterAttribute.Intelligence];
                        }
                    }
                    if (intelIndex > -1)
                    {
                        intelFired = right[intelIndex];
                    }
                }
                return intelFired;
            // Farthest means the extreme x on the enemy side, not the largest distance. A
            // right-side caller gets the left fighter with the smallest x, and a left-side caller
            // gets the right fighter with the largest x.
            case SkillDemageTargetEnum.FAREST_ENEMY:
                LogicFighter fared = null;
                int faredIndex = -1;
                if (!fighter.IsLeft)
                {
                    float faredPositionValue = float.MaxValue;
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].Position.x < faredPositionValue)
                        {
                            faredIndex = i;
                            faredPositionValue = left[i].Position.x;
                        }
                    }
                    if (faredIndex > -1)
                    {
                        fared = left[faredIndex];
                    }
                }
                else
                {
                    float faredPositionValue = float.MinValue;
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].Position.x > faredPositionValue)
                        {
                            faredIndex = i;
                            faredPositionValue = right[i].Position.x;
                        }
                    }
                    if (faredIndex > -1)
                    {
                        fared = right[faredIndex];
                    }
                }
                return fared;
            // Groups enemies by stand row and draws uniformly from the back row. It falls back to
            // the middle row, then the front row, if the earlier rows are empty. Fighters with any
            // other stand type are never chosen.
            case SkillDemageTargetEnum.RANGE_RANDOM_ENEMY:
                List<LogicFighter> backFighters = new List<LogicFighter>();
                List<LogicFighter> middelFighters = new List<LogicFighter>();
                List<LogicFighter> frontFighters = new List<LogicFighter>();
                LogicFighter range = null;
                if (!fighter.IsLeft)
                {

                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].fighterStandType == FighterStandType.Front)
                        {
                            frontFighters.Add(left[i]);
                        }
                        else if (left[i].fighterStandType == FighterStandType.Middle)
                        {
                            middelFighters.Add(left[i]);
                        }
                        else if (left[i].fighterStandType == FighterStandType.Back)
                        {
                            backFighters.Add(left[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].fighterStandType == FighterStandType.Front)
                        {
                            frontFighters.Add(right[i]);
                        }
                        else if (right[i].fighterStandType == FighterStandType.Middle)
                        {
                            middelFighters.Add(right[i]);
                        }
                        else if (right[i].fighterStandType == FighterStandType.Back)
                        {
                            backFighters.Add(right[i]);
                        }
                    }
                }

                if (backFighters.Count > 0)
                {
                    // The draw is used directly as a list index, so GerRandomRange(0, n) must
                    // return a value below n.
                    range = backFighters[RandomInstance.GerRandomRange(0, backFighters.Count)];
                }
                else if (middelFighters.Count > 0)
                {
                    range = middelFighters[RandomInstance.GerRandomRange(0, middelFighters.Count)];
                }
                else if (frontFighters.Count > 0)
                {
                    range = frontFighters[RandomInstance.GerRandomRange(0, frontFighters.Count)];
                }

                return range;
            // Draws uniformly from the chosen side's front row; the middle and back variants below
            // work the same way with their own rows.
            case SkillDemageTargetEnum.RANDOM_FRONT_ENEMY:
            case SkillDemageTargetEnum.RANDOM_FRONT_FRIEND:
                List<LogicFighter> frFighters = new List<LogicFighter>();
                LogicFighter random = null;
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.RANDOM_FRONT_FRIEND))
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].fighterStandType == FighterStandType.Front)
                        {
                            frFighters.Add(left[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].fighterStandType == FighterStandType.Front)
                        {
                            frFighters.Add(right[i]);
                        }
                    }
                }
                if (frFighters.Count > 0)
                {
                    random = frFighters[RandomInstance.GerRandomRange(0, frFighters.Count)];
                }
                return random;
            case SkillDemageTargetEnum.RANDOM_MIDDLE_ENEMY:
            case SkillDemageTargetEnum.RANDOM_MIDDLE_FRIEND:
                List<LogicFighter> mdFighters = new List<LogicFighter>();
                LogicFighter mdRandom = null;
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.RANDOM_MIDDLE_FRIEND))
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].fighterStandType == FighterStandType.Middle)
                        {
                            mdFighters.Add(left[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].fighterStandType == FighterStandType.Middle)
                        {
                            mdFighters.Add(right[i]);
                        }
                    }
                }
                if (mdFighters.Count > 0)
                {
                    mdRandom = mdFighters[RandomInstance.GerRandomRange(0, mdFighters.Count)];
                }
                return mdRandom;
            case SkillDemageTargetEnum.RANDOM_FAR_ENEMY:
            case SkillDemageTargetEnum.RANDOM_FAR_FRIEND:
                List<LogicFighter> badFighters = new List<LogicFighter>();
                LogicFighter bdRandom = null;
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.RANDOM_FAR_FRIEND))
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].fighterStandType == FighterStandType.Back)
                        {
                            badFighters.Add(left[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].fighterStandType == FighterStandType.Back)
                        {
                            badFighters.Add(right[i]);
                        }
                    }
                }
                if (badFighters.Count > 0)
                {
                    bdRandom = badFighters[RandomInstance.GerRandomRange(0, badFighters.Count)];
                }
                return bdRandom;
            // Always searches the caller's own side, and skips summons, so only fighters with no
            // SummonMaster can be returned.
            case SkillDemageTargetEnum.HP_LOWEST_FRIEND_WITHOUT_SUMMON:
                LogicFighter hpLowest4 = null;
                int hpIndex4 = -1;
                float hpPer4 = float.MaxValue;
                if (fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        float per = left[i].Hp / left[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                        if (per < hpPer4 && left[i].SummonMaster == null)
                        {
                            hpIndex4 = i;
                            hpPer4 = per;
                        }
                    }
                    if (hpIndex4 > -1)
                    {
                        hpLowest4 = left[hpIndex4];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        float per = right[i].Hp / right[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                        if (per < hpPer4 && right[i].SummonMaster == null)
                        {
                            hpIndex4 = i;
                            hpPer4 = per;
                        }
                    }
                    if (hpIndex4 > -1)
                    {
                        hpLowest4 = right[hpIndex4];
                    }
                }
                return hpLowest4;
            // Draws uniformly from the whole chosen pool, ignoring rows.
            case SkillDemageTargetEnum.RANDOM_ENEMY:
            case SkillDemageTargetEnum.RANDOM_FRIEND:
                if (fighter.IsLeft == (targettype == SkillDemageTargetEnum.RANDOM_FRIEND))
                {
                    if (left.Count > 0)
                    {
                        int randomIndex = RandomInstance.GerRandomRange(0, left.Count);
                        return left[randomIndex];
                    }
                }
                else
                {
                    if (right.Count > 0)
                    {
                        int randomIndex = RandomInstance.GerRandomRange(0, right.Count);
                        return right[randomIndex];
                    }
                }
                return null;
            // Collects the list positions of the enemies that are not summons and draws one of
            // those positions.
            case SkillDemageTargetEnum.RANDOM_ENEMY_WITHOUT_SUMMON:
                List<int> leftAlives4 = new List<int>();
                if (!fighter.IsLeft)
                {
                    for (int i = 0; i < left.Count; i++)
                    {
                        if (left[i].SummonMaster == null)
                        {
                            leftAlives4.Add(i);
                        }
                    }
                    if (leftAlives4.Count > 0)
                    {
                        int randomIndex = RandomInstance.GerRandomRange(0, leftAlives4.Count);
                        return left[leftAlives4[randomIndex]];
                    }
                }
                else
                {
                    for (int i = 0; i < right.Count; i++)
                    {
                        if (right[i].SummonMaster == null)
                        {
                            leftAlives4.Add(i);
                        }
                    }
                    if (leftAlives4.Count > 0)
                    {
                        int randomIndex = RandomInstance.GerRandomRange(0, leftAlives4.Count);
                        return right[leftAlives4[randomIndex]];
                    }
                }
                return null;
            // Both types return the caller itself.
            case SkillDemageTargetEnum.SELF:
            case SkillDemageTargetEnum.SELF_ENEMY:
                return fighter;
            // Returns whatever was passed as first, which may be null.
            case SkillDemageTargetEnum.FIRST:
                return first;
            default:
                return null;
        }
    }

    /// <summary>
    /// Target picker for item skills. The perspective is fixed: enemies are RightActiveFighters and
    /// friends are LeftActiveFighters. There is no taunt check and no caller to exclude. SELF,
    /// SELF_ENEMY, FIRST and RANDOM_ENEMY_WITHOUT_SUMMON are not handled, so they fall through to
    /// null.
    /// </summary>
    LogicFighter FindTarget(SkillDemageTargetEnum targettype)
	{
        List<LogicFighter> leftFighters = LeftActiveFighters;
        List<LogicFighter> rightFighters = RightActiveFighters;
		switch (targettype)
		{
			// With no caller position, nearest is judged by x alone: the right fighter with the
			// smallest x.
			case SkillDemageTargetEnum.NEAREST_ENEMY:
				LogicFighter nearest = null;
				int nearestIndex = -1;
				float nearestLength = float.MaxValue;
				for (int i = 0; i < rightFighters.Count; i++)
				{
					if (rightFighters[i].Position.x < nearestLength)
					{
						nearestIndex = i;
						nearestLength = rightFighters[i].Position.x;
					}
				}
				if (nearestIndex > -1)
				{
					nearest = rightFighters[nearestIndex];
				}
				return nearest;
            // The right fighter with the largest x.
            case SkillDemageTargetEnum.FAREST_ENEMY:
				LogicFighter fared = null;
				int faredIndex = -1;
                float faredPositionValue = float.MinValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].Position.x > faredPositionValue)
                    {
                        faredIndex = i;
                        faredPositionValue = rightFighters[i].Position.x;
                    }
                }
                if (faredIndex > -1)
                {
                    fared = rightFighters[faredIndex];
                }
				return fared;
            // Same row priority as the public overload: back row first, then middle, then front,
            // drawn from the right pool.
            case SkillDemageTargetEnum.RANGE_RANDOM_ENEMY:
                List<LogicFighter> backFighters = new List<LogicFighter>();
                List<LogicFighter> middelFighters = new List<LogicFighter>();
                List<LogicFighter> frontFighters = new List<LogicFighter>();
                LogicFighter range = null;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].fighterStandType == FighterStandType.Front)
                    {
                        frontFighters.Add(rightFighters[i]);
                    }
                    else if (rightFighters[i].fighterStandType == FighterStandType.Middle)
                    {
                        middelFighters.Add(rightFighters[i]);
                    }
                    else if (rightFighters[i].fighterStandType == FighterStandType.Back)
                    {
                        backFighters.Add(rightFighters[i]);
                    }
                }
                if (backFighters.Count > 0)
                {
                    range = backFighters[RandomInstance.GerRandomRange(0, backFighters.Count)];
                }
                else if (middelFighters.Count > 0)
                {
                    range = middelFighters[RandomInstance.GerRandomRange(0, middelFighters.Count)];
                }
                else if (frontFighters.Count > 0)
                {
                    range = frontFighters[RandomInstance.GerRandomRange(0, frontFighters.Count)];
                }
                return range;
            case SkillDemageTargetEnum.RANDOM_FRONT_ENEMY:
                List<LogicFighter> wFighters = new List<LogicFighter>();
                LogicFighter randomW = null;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].fighterStandType == FighterStandType.Front)
                    {
                        wFighters.Add(rightFighters[i]);
                    }
                }

                if (wFighters.Count > 0)
                {
                    randomW = wFighters[RandomInstance.GerRandomRange(0, wFighters.Count)];
                }

                return randomW;
            case SkillDemageTargetEnum.RANDOM_FRONT_FRIEND:
                List<LogicFighter> wFightersFriend = new List<LogicFighter>();
                LogicFighter randomWFriend = null;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    if (leftFighters[i].fighterStandType == FighterStandType.Front)
                    {
                        wFightersFriend.Add(leftFighters[i]);
                    }
                }
                if (wFightersFriend.Count > 0)
                {
                    randomWFriend = wFightersFriend[RandomInstance.GerRandomRange(0, wFightersFriend.Count)];
                }
                return randomWFriend;
            case SkillDemageTargetEnum.RANDOM_MIDDLE_ENEMY:
                List<LogicFighter> mFighters = new List<LogicFighter>();
                LogicFighter randomM = null;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].fighterStandType == FighterStandType.Middle)
                    {
                        mFighters.Add(rightFighters[i]);
                    }
                }
                if (mFighters.Count > 0)
                {
                    randomM = mFighters[RandomInstance.GerRandomRange(0, mFighters.Count)];
                }
                return randomM;
            case SkillDemageTargetEnum.RANDOM_MIDDLE_FRIEND:
                List<LogicFighter> mFightersFriend = new List<LogicFighter>();
                LogicFighter randomMFriend = null;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    if (leftFighters[i].fighterStandType == FighterStandType.Middle)
                    {
                        mFightersFriend.Add(leftFighters[i]);
                    }
                }
                if (mFightersFriend.Count > 0)
                {
                    randomMFriend = mFightersFriend[RandomInstance.GerRandomRange(0, mFightersFriend.Count)];
                }
                return randomMFriend;
            case SkillDemageTargetEnum.RANDOM_FAR_ENEMY:
                List<LogicFighter> bFighters = new List<LogicFighter>();
                LogicFighter randomB = null;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].fighterStandType == FighterStandType.Back)
                    {
                        bFighters.Add(rightFighters[i]);
                    }
                }
                if (bFighters.Count > 0)
                {
                    randomB = bFighters[RandomInstance.GerRandomRange(0, bFighters.Count)];
                }
                return randomB;
            case SkillDemageTargetEnum.RANDOM_FAR_FRIEND:
                List<LogicFighter> bFightersFriend = new List<LogicFighter>();
                LogicFighter randomBFriend = null;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    if (leftFighters[i].fighterStandType == FighterStandType.Back)
                    {
                        bFightersFriend.Add(leftFighters[i]);
                    }
                }
                if (bFightersFriend.Count > 0)
                {
                    randomBFriend = bFightersFriend[RandomInstance.GerRandomRange(0, bFightersFriend.Count)];
                }
                return randomBFriend;
            // The left fighter with the largest x, judged by x alone.
            case SkillDemageTargetEnum.NEAREST_FRIEND:
                LogicFighter nearestfriend = null;
                int nearestfriendIndex = -1;
                float nearestfriendLength = float.MinValue;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    if (leftFighters[i].Position.x > nearestfriendLength)
                    {
                        nearestfriendIndex = i;
                        nearestfriendLength = leftFighters[i].Position.x;
                    }
                }
                if (nearestfriendIndex > -1)
                {
                    nearestfriend = leftFighters[nearestfriendIndex];
                }
                return nearestfriend;
            // Ranks by Hp / MaxHp, as in the public overload.
            case SkillDemageTargetEnum.HP_LOWEST_ENEMY:
                LogicFighter hpLowest = null;
                int hpIndex = -1;
                float hpPer = float.MaxValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    float per = rightFighters[i].Hp / rightFighters[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                    if (per < hpPer)
                    {
                        hpIndex = i;
                        hpPer = per;
                    }
                }
                if (hpIndex > -1)
                {
                    hpLowest = rightFighters[hpIndex];
                }
                return hpLowest;
            case SkillDemageTargetEnum.ENERGY_HIGHEST_ENEMY:
                LogicFighter epMost = null;
                int epIndex = -1;
                float epValue = float.MinValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].Ep > epValue)
                    {
                        epIndex = i;
                        epValue = rightFighters[i].Ep;
                    }
                }
                if (epIndex > -1)
                {
                    epMost = rightFighters[epIndex];
                }
                return epMost;
            case SkillDemageTargetEnum.STRENGTH_HIGHEST_ENEMY:
                LogicFighter stronggestFired = null;
                int strongestIndex = -1;
                float strongestValue = float.MinValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].AttributeFinal[(int)FighterAttribute.Strength] > strongestValue)
                    {
                        strongestIndex = i;
                        strongestValue = rightFighters[i].AttributeFinal[(int)FighterAttribute.Strength];
                    }
                }
                if (strongestIndex > -1)
                {
                    stronggestFired = rightFighters[strongestIndex];
                }
                return stronggestFired;
            case SkillDemageTargetEnum.AGILITY_HIGHEST_ENEMY:
                LogicFighter agilestFired = null;
                int agilestIndex = -1;
                float agilestValue = float.MinValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].AttributeFinal[(int)FighterAttribute.Agility] > agilestValue)
                    {
                        agilestIndex = i;
                        agilestValue = rightFighters[i].AttributeFinal[(int)FighterAttribute.Agility];
                    }
                }
                if (agilestIndex > -1)
                {
                    agilestFired = rightFighters[agilestIndex];
                }
                return agilestFired;
            case SkillDemageTargetEnum.INTELLIGENCE_HIGHEST_ENEMY:
                LogicFighter intelFired = null;
                int intelIndex = -1;
                float intelValue = float.MinValue;
                for (int i = 0; i < rightFighters.Count; i++)
                {
                    if (rightFighters[i].AttributeFinal[(int)FighterAttribute.Intelligence] > intelValue)
                    {
                        intelIndex = i;
                        intelValue = rightFighters[i].AttributeFinal[(int)FighterAttribute.Intelligence];
                    }
                }
                if (intelIndex > -1)
                {
                    intelFired = rightFighters[intelIndex];
                }
                return intelFired;
            case SkillDemageTargetEnum.HP_LOWEST_FRIEND:
                LogicFighter hpLowest2 = null;
                int hpIndex2 = -1;
                float hpPer2 = float.MaxValue;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    float per = leftFighters[i].Hp / leftFighters[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                    if (per < hpPer2)
                    {
                        hpIndex2 = i;
                        hpPer2 = per;
                    }
                }
                if (hpIndex2 > -1)
                {
                    hpLowest2 = leftFighters[hpIndex2];
                }
                return hpLowest2;
            // Skips summons, so only left fighters with no SummonMaster can be returned.
            case SkillDemageTargetEnum.HP_LOWEST_FRIEND_WITHOUT_SUMMON:
                LogicFighter hpLowest3 = null;
                int hpIndex3 = -1;
                float hpPer3 = float.MaxValue;
                for (int i = 0; i < leftFighters.Count; i++)
                {
                    float per = leftFighters[i].Hp / leftFighters[i].AttributeFinal[(int)FighterAttribute.MaxHp];

                    if (per < hpPer3 && leftFighters[i].SummonMaster == null)
                    {
                        hpIndex3 = i;
                        hpPer3 = per;
                    }
                }
                if (hpIndex3 > -1)
                {
                    hpLowest3 = leftFighters[hpIndex3];
                }
                return hpLowest3;
            case SkillDemageTargetEnum.RANDOM_ENEMY:
                if (rightFighters.Count > 0)
                {
                    int randomIndex = RandomInstance.GerRandomRange(0, rightFighters.Count);
                    return rightFighters[randomIndex];
                }
                return null;
            case SkillDemageTargetEnum.RANDOM_FRIEND:
                if (leftFighters.Count > 0)
                {
                    int randomIndex = RandomInstance.GerRandomRange(0, leftFighters.Count);
                    return leftFighters[randomIndex];
                }
                return null;
            default:
                return null;
        }
	}

	/// <summary>
	/// Starts a substitution of left field slot index with bench slot waitIndex. Both indexes must
	/// be in range, and the field fighter must have an AiController. Nothing starts if that fighter
	/// already has a change pending, or if the bench fighter is missing or dead. A dead field
	/// fighter is swapped at once; a living one hands the change to its AiController. The begin
	/// event always fires with the outcome.
	/// </summary>
	public void ChangeFighterBegin(int index,int waitIndex)
    {
        LogicFighter fighter = LeftFighters[index];
        LogicFighter wait = LeftWaitFighters[waitIndex];
        bool result = false;
        if (fighter != null && fighter.AiController.CurChangeFighter == null && wait != null && !wait.IsDead)
        {
            if (fighter.IsDead)
            {
                ChangeFighter(fighter, wait);
            }
            else
            {
                fighter.AiController.ChangeFighter(wait);
            }
            result = true;
        }

        if (OnChangeFighterBegin != null)
        {
            OnChangeFighterBegin(index, waitIndex, result);
        }
    }

    /// <summary>
    /// Swaps a field fighter and a bench fighter in place. Both lists are written using the old
    /// indexes before the indexes are exchanged. For example, with outfighter at field Index 2 and
    /// infighter at bench Index 0: LeftFighters[2] becomes infighter and LeftWaitFighters[0]
    /// becomes outfighter. Then outfighter.Index becomes 0 and infighter.Index becomes 2.
    /// </summary>
    public void ChangeFighter(LogicFighter outfighter, LogicFighter infighter)
    {
        LeftFighters[outfighter.Index] = infighter;
        LeftWaitFighters[infighter.Index] = outfighter;
        int curIndex = outfighter.Index;

        outfighter.Index = infighter.Index;
        infighter.Index = curIndex;

        // The incoming fighter keeps the outgoing fighter's y and starts at x 0, with LastPosition
        // matching so it has no prior movement.
        infighter.Position = new Vector2(0f, outfighter.Position.y);
        infighter.LastPosition = infighter.Position;
        infighter.ReInit(false,true);

        // Called after Index has changed, so it sees the new slot.
        infighter.FighterIndexChange();

        // Both indexes are the ones after the swap: the field slot now held by infighter and the
        // bench slot now held by outfighter.
        if (OnChangeFighter != null)
        {
            OnChangeFighter(infighter.Index,outfighter.Index);
        }
    }
}
