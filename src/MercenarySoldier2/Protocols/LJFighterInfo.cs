/*
 * Records one fighter's battle state: the slot index, an id whose meaning depends on whether the
 * fighter is in the lineup or a substitute, current health and energy, an AttackDemage value and a
 * rebirth flag. Fight-end, expedition and relive messages carry it, either in lists or singly.
 */
using System;


namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 雇图
    /// </summary>
    public class LJFighterInfo
    {
        public LJFighterInfo()
        {
        }

        /// <summary>
        /// 上阵位置的Index
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        //上阵的时候填heroID，替补的时候填ConfigId
        public int Id
        {
            get;
            set;
        }

        public int CurHealth
        {
            get;
            set;
        }

        public int CurEnergy
        {
            get;
            set;
        }

        public int AttackDemage
        {
            get;
            set;
        }

        public bool IsReborn
        {
            get;
            set;
        }
    }
}
