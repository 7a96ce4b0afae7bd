/*
 * Declares the callback signatures that battle code uses to report time stops, fighters joining or
 * swapping, drops and item or boss skill use. Each is a void delegate, so subscribers return
 * nothing to whoever raises the event.
 */
using LogicBattleTool;
using LogicBattleTool.Math;

public delegate void BattleTimeStopDelegate(float time, int left, int right);
public delegate void BattleFighterAddDelegate(LogicFighter fighter, int id);

public delegate void BattleItemIconChangeDelegate(int itemIndex, int id);     //道具图标改变事件
public delegate void BattleChangeFighterDelegate(int outindex, int inIndex);        //英雄上场、下场事件
public delegate void BattleChangeFighterBeginDelegate(int outindex, int inindex, bool change);

public delegate void BattleDropItemChangeDelegate(int itemIndex, int dropIndex, int itemId);//除了生命药品之外的奖励掉落道具的图标变换委托
public delegate void BattleDropItemDelegate(int id, Vector2 pos);                    //道具掉落的回调
public delegate void BattleUseItemSkillDelegate(LogicSkill skill);                    //使用道具普通攻击事件回调
public delegate void BattleUseItemQuickDelegate(int itemId);                         //道具快捷使用按键的回调

public delegate void BattleUseBossSkillDelegate(float time);                         //BOSS释放技能时的回调
