/*
 * Defines the kinds of floating battle text, numbered from 1, and the special damage effect codes
 * 20001 to 20008. FloatTextAndNumType has no member for 0, so its default value matches no name.
 */
using UnityEngine;

public enum FloatTextAndNumType
{ 
    Miss = 1,
    PhysicalDefence = 2,
    MagicDefence = 3,
    Invincibility = 4,
    PhysicalAndMagicDefence = 5,
    RemoveHurt = 6,
    MagicAttack = 7,
    PhysicalAttack = 8,
    AttackSpeed = 9,
    PhysicalAndMagicAttack = 10,
}

public enum SpecailDemageEffect
{
    SPUTTERING = 20001,      //飙血
    REBOUND = 20002,         //弹射
    PARRY_PHYSICAL = 20003,  //物理格挡
    PARRY_MAGIC = 20004,     //魔法弹头
    REFRACTION = 20005,      //折射
    SUCKBLOOD = 20006,       //吸血
    DEMAGECONNECT = 20007,   //连击
    SPECIALEFFECT = 20008,   //连击(光环怪)
}
