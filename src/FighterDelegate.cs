/*
 * Declares the void callback signatures that a battle fighter raises for energy, position, damage,
 * buffs, death, skills, kills, item use and model changes, and the animation states a fighter can
 * be in.
 */
using LogicBattleTool;
using LogicBattleTool.Math;

 //战斗单位方法代理方法
public delegate void FighterEnergyChangeDelegate();           //蓝量发生改变
/// <summary>
/// This is the same energy event as the parameterless delegate above, but it hands the new energy
/// value to the subscriber.
/// </summary>
public delegate void FighterEnergyChangeValueDelegate(int Energy);           //蓝量发生改变
public delegate void FighterIndexChangeDelegate();            //战位发生改变

public delegate void FighterDemageImmDelegate(bool physical);  //怪物免疫伤害
public delegate void FighterBuffDelegate(LogicBuff buff, bool begin);  //buff发生改变
public delegate void FighterMissDelegate();  //miss
public delegate void FighterSuckDemageDelegate(string strKey);  //吸血飘血

public delegate void FighterDeadDelegate(int id, DeadType deadType);        //死亡回调
/// <summary>
/// Carries the damage amount, whether the hit was critical, and how the number should be shown.
/// </summary>
public delegate void FighterDemageDelegate(int demage, bool critical, DemageShowType type);     //扣血

public delegate void FighterSpecialDemageDelegate(LogicFighter target, SpecialDemageEventType type);      //特殊伤害飘字所需回调代理,all,跳弹...

public delegate void FighterSkillBeginDelegate(LogicSkill skill);          //技能开始释放代理方法
public delegate void FighterSkillEndDelegate();            //技能释放结束
public delegate void FighterSufferDelegate();              //受击方法

public delegate void FighterReboundShootDelegate(LogicFighter target, int actionId);  //弹射之神.弹射飘字
public delegate void FighterSkillAoeHit(LogicSkill skill, LogicFighter attacker);   //移动行为到达
public delegate void FighterSkillMapDelegate(Vector2 pos, Vector2 forward, LogicSkill skill);   //技能位移中的回调
public delegate void FighterTeleportDelegate();   //技能位移中的回调

public delegate void FighterKillDelegate();   //击杀

public delegate void FighterUseItemDelegate();              //使用物品回调方法

public delegate void FighterChangeModel(int id);        //时装改变事件

public delegate void FighterReChangeModel();
/// <summary>
/// NONE is 0, so a field of this type that was never assigned reads as NONE.
/// </summary>
public enum FighterAnimationState
{
    NONE = 0,                 //无状态
    STAND = 1,                //休闲
    RUN = 2,                   //跑步
    ATTACK = 3,                //普通攻击
    SUFFER = 4,                //受击
    DEAD = 5,                 //死亡
    VICTORY = 6,               //胜利
}
