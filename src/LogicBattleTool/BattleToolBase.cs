using System.Collections.Generic;
using LogicBattleTool.Math;

namespace LogicBattleTool
{
    /// <summary>
    /// The rules and numbers the battle logic runs by, and the loading of its skills, buffs,
    /// monsters and items. The logic itself reads no tables: a subclass (BattleTool) loads the
    /// records from where the game keeps them.
    /// </summary>
    public abstract class BattleToolBase
    {
        #region Time and energy

        /// <summary>
        /// Length of one logic frame in seconds.
        /// </summary>
        public float FrameTime = 0.0333f;

        /// <summary>
        /// Energy one final skill needs; up to three of it can be stored (MaxEnergy).
        /// </summary>
        public int FinalSkillEnergy = 100;
        public int MaxEnergy = 300;

        /// <summary>
        /// Energy a fighter gets for a kill.
        /// </summary>
        public int KillEnergy = 30;

        /// <summary>
        /// Energy a waiting (reserve) fighter gets each second.
        /// </summary>
        public float WaiterAddMp = 5;

        /// <summary>
        /// Share of energy stored above one and two FinalSkillEnergy that is added to a final
        /// skill's level.
        /// </summary>
        public float EnergyPower2 = 0.5f;
        public float EnergyPower3 = 1f;

        /// <summary>
        /// Scale of the energy got from damage taken, per battle type.
        /// </summary>
        public float DemageEnergyRatioPve = 1f;
        public float DemageEnergyRatioPvp = 1f;
        public float DemageEnergyRatioDungeons = 1f;
        public float DemageEnergyRatioVirtual = 1f;

        /// <summary>
        /// Scale of the energy got from using skills, per battle type.
        /// </summary>
        public float SkillEnergyRatioPve = 1f;
        public float SkillEnergyRatioPvp = 1f;
        public float SkillEnergyRatioDungeons = 1f;
        public float SkillEnergyRatioPlunder = 1f;

        #endregion

        #region Movement

        /// <summary>
        /// How far from its edge a fighter walks in before it looks for a target.
        /// </summary>
        public float PreMoveLength = 4f;

        /// <summary>
        /// Squared distance under which two fighters of one side step aside from each other.
        /// </summary>
        public float HeroRadiusSqr = 0.25f;

        /// <summary>
        /// A side-step turns around the target by AdjustMoveAngle degrees at distance
        /// AdjustMoveLenght.
        /// </summary>
        public float AdjustMoveAngle = 30f;
        public float AdjustMoveLenght = 1f;

        #endregion

        #region Rules

        /// <summary>
        /// Share of max HP that one hit must take to interrupt a skill that damage can interrupt.
        /// </summary>
        public float InterruptDemage = 0.1f;

        /// <summary>
        /// Lowest factor buffs may scale an attribute by.
        /// </summary>
        public float MinAttribute = 0.1f;

        #endregion

        #region Positions

        /// <summary>
        /// Starting places by team index; the field runs from x 0 (left edge) to 21 (right edge)
        /// and y 0 to 5. LeftPostion1-3 and RightPostionBoss1-5 are the other formations.
        /// </summary>
        public Vector2[] LeftPostion = Formation(false, 3f, 2.5f, 2.5f, 1f, 2.5f, 4f, 1f, 1.5f, 1f, 3.5f, 0f, 2.5f);
        public Vector2[] LeftPostion1 = Formation(false, 3f, 1f, 3f, 2.5f, 3f, 4f, 1f, 1.5f, 1f, 3.5f, 0f, 2.5f);
        public Vector2[] LeftPostion2 = Formation(false, 3f, 2.5f, 2f, 1.5f, 2f, 3.5f, 1f, 0.5f, 1f, 4.5f, 0f, 2.5f);
        public Vector2[] LeftPostion3 = Formation(false, 2f, 2.5f, 2f, 1f, 2f, 4f, 0.5f, 1.5f, 0.5f, 3.5f, 0f, 2.5f);

        public Vector2[] RightPostion = Formation(true, 3f, 2.5f, 2.5f, 1f, 2.5f, 4f, 1f, 1.5f, 1f, 3.5f, 0f, 2.5f);
        public Vector2[] RightPostionBoss1 = Formation(true, 1.5f, 2.5f, 3f, 1f, 3f, 4f, 3.5f, 2.5f, 2.5f, 0.5f, 2.5f, 4.5f);
        public Vector2[] RightPostionBoss2 = Formation(true, 0.5f, 2.5f, 3f, 1f, 3f, 4f, 3.5f, 2.5f, 2.5f, 0.5f, 2.5f, 4.5f);
        public Vector2[] RightPostionBoss3 = Formation(true, 2f, 2.5f, 3f, 0.5f, 3f, 4.5f, 1f, 1f, 1f, 4f, 0f, 2.5f);
        public Vector2[] RightPostionBoss4 = Formation(true, 1f, 2.5f, 3f, 1.5f, 3f, 3.5f, 2f, 0.5f, 2f, 4.5f, 0f, 2.5f);
        public Vector2[] RightPostionBoss5 = Formation(true, 2.5f, 2.5f, 3f, 1f, 3f, 4f, 2f, 1.5f, 2f, 3.5f, 1f, 2.5f);

        /// <summary>
        /// Middle of each side's formation, where drops marked for the center fall.
        /// </summary>
        public Vector2 LeftCenter = new Vector2(2f, 2.5f);
        public Vector2 RightCenter = new Vector2(19f, 2.5f);

        /// <summary>
        /// Six places from x,y pairs measured from the own edge; a right formation is mirrored to
        /// x = 21 - x.
        /// </summary>
        private static Vector2[] Formation(bool right, params float[] xy)
        {
            Vector2[] positions = new Vector2[xy.Length / 2];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = new Vector2(right ? 21f - xy[i * 2] : xy[i * 2], xy[i * 2 + 1]);
            }
            return positions;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// The part of a second-tier attribute (MaxHp to ActionSpeed) that comes from the three
        /// primary attributes. A fighter's final value is this plus its own base. Monsters (isMonster)
        /// have their values whole in their table, so they get only the base action speed.
        /// </summary>
        public virtual float SecondAttribute(FighterType type, float strength, float intelligence, float agility, FighterAttribute attribute, bool isMonster)
        {
            if (attribute == FighterAttribute.ActionSpeed)
            {
                // 100 is the normal speed: ActionSpeed = 100 / value.
                return isMonster ? 0f : 100f;
            }
            if (isMonster)
            {
                return 0f;
            }

            float main = strength;
            if (type == FighterType.Agility)
            {
                main = agility;
            }
            else if (type == FighterType.Intelligence)
            {
                main = intelligence;
            }

            switch (attribute)
            {
                case FighterAttribute.MaxHp:
                    return strength * 18f;
                case FighterAttribute.Attack:
                    return main * 1f;
                case FighterAttribute.Armor:
                    return strength * 0.1f + agility * 0.05f;
                case FighterAttribute.Critical:
                    return agility * 0.4f;
                case FighterAttribute.MagicPower:
                    return intelligence * 2.4f;
                case FighterAttribute.MagicResistance:
                    return strength * 0.05f + intelligence * 0.1f;
                case FighterAttribute.MagicCritical:
                    return intelligence * 0.4f;
                case FighterAttribute.EpHealth:
                    return agility * 0.02f;
                case FighterAttribute.HpHealth:
                    return strength * 0.1f;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Splits "a|b|c" into its numbers; an empty text gives an empty list.
        /// </summary>
        public List<float> StringToConvert(string text, char separator)
        {
            List<float> values = new List<float>();
            if (string.IsNullOrEmpty(text))
            {
                return values;
            }
            string[] parts = text.Split(separator);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length > 0)
                {
                    values.Add(float.Parse(parts[i], System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return values;
        }

        #endregion

        #region Loading

        /// <summary>
        /// A battle skill at a level; date is the slot it fills (null for skills outside a slot).
        /// Null when the skill is unknown.
        /// </summary>
        public abstract LogicSkill LoadSkill(int id, int level, SkillDate date);

        /// <summary>
        /// A buff at a level; null when unknown.
        /// </summary>
        public abstract LogicBuff LoadBuff(int id, int level);

        /// <summary>
        /// A monster fighter, its skills at the given level (0: the levels of its table).
        /// </summary>
        public abstract LogicFighter LoadMonster(int id, int skillLevel);

        public LogicFighter LoadMonster(int id)
        {
            return LoadMonster(id, 0);
        }

        /// <summary>
        /// A battle item; null when unknown (an empty item slot has id 0).
        /// </summary>
        public abstract LogicItem LoadBattleItem(int id);

        #endregion
    }
}
