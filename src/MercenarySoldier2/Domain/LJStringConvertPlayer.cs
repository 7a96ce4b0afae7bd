/*
 * Turns a delimited text record of a battle side into parse objects. The static Parse splits the
 * record on '#', reads the first section as an integer version and hands the whole section array
 * to one of two shared converter instances. The default converter reads the second section as a
 * character type and builds either a player with heroes and hero details or an NPC with monsters.
 * Nested records are split with the '&', '|', '@' and ',' separators, and every field goes through
 * StrConvert.
 */
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.MercenarySoldier2.Domain
{
    public abstract class LJStringConvertPlayer
    {
        /// <summary>
        /// Separates the top-level sections. The version comes first, then the character type, then
        /// the sections that depend on that type.
        /// </summary>
        public const char firstSplit = '#';
        /// <summary>
        /// Separates the fields inside one record, such as a hero, an equip or a monster.
        /// </summary>
        public const char subSplit = '|';
        /// <summary>
        /// Separates the records of a list, for example one hero from the next.
        /// </summary>
        public const char heroSplit = '&';
        /// <summary>
        /// Splits one hero detail into its config id, its equip list and its skill list, in that
        /// order.
        /// </summary>
        public const char heroSubSplit = '@';
        /// <summary>
        /// Separates the entries inside the equip list and inside the skill list of a hero detail.
        /// </summary>
        public const char heroDetailSplit = ',';

        /// <summary>
        /// LJDefaultConvertPalyer has no instance fields, so one shared instance serves every call.
        /// </summary>
        protected static LJStringConvertPlayer DefaultConvert = new LJDefaultConvertPalyer();
        protected static LJStringConvertPlayer StringConvertV1 = new LJConvertPalyerForV1();

        /// <summary>
        /// An empty version section converts to 0 and so selects DefaultConvert. "1#..." or any
        /// other nonzero integer selects StringConvertV1. A version that is not an integer, such as
        /// "1.5", throws a FormatException from Convert.ChangeType.
        /// </summary>
        public static LJParseWarBase Parse(string para)
        {
            var parts = para.Split(firstSplit);
            var ver = StrConvert<int>(parts[0]);

            LJStringConvertPlayer obj;
            switch (ver)
            {
                case 0:
                    obj = DefaultConvert;
                    break;
                default:
                    obj = StringConvertV1;
                    break;
            }

            // The full array, version included, is passed on, so the converters index sections
            // from 0.
            return obj.Parse(parts);
        }

        public abstract LJParseWarBase Parse(string[] parts);

        protected abstract LJParsePlayer ParsePlayer(string[] parts);
        protected abstract LJParseNpcPlayer ParseNpcPlayer(string[] parts);

        /// <summary>
        /// A null or empty value returns default(T), so a blank field becomes 0 for numbers and
        /// null for string. For bool, "0" and "1" become "false" and "true" before conversion. Any
        /// type that is not an enum, value type or string throws.
        /// </summary>
        public static T StrConvert<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }

            var type = typeof(T);
            if (type == typeof(bool))
            {
                if (value == "0" || value == "1")
                {
                    if (value == "0")
                    {
                        value = "false";
                    }
                    else
                    {
                        value = "true";
                    }
                }
            }

            // Enum.Parse accepts a member name or a numeric string. For example, "2" yields the
            // value 2 even when no member has that value.
            if (type.IsEnum)
            {
                return (T)Convert.ChangeType(Enum.Parse(type, value), type);
            }

            if (type.IsValueType || type == typeof(string))
            {
                // Convert.ChangeType with no provider uses the current culture, so parsing a float
                // such as "1.5" depends on the thread culture.
                return (T) Convert.ChangeType(value, type);
            }

            throw new Exception(string.Format("无效的转换类型:{0}", type.FullName));
        }
    }

    public class LJDefaultConvertPalyer : LJStringConvertPlayer
    {
        public override LJParseWarBase Parse(string[] parts)
        {
            // A character type other than Player, Npc or MonsterTeam makes this method return
            // null.
            var type = StrConvert<LJCharType>(parts[1]);

            if (type == LJCharType.Player)
            {
                return ParsePlayer(parts);
            }

            if (type == LJCharType.Npc || type == LJCharType.MonsterTeam)
            {
                var npcObj = ParseNpcPlayer(parts);
                // ParseNpcPlayer does not assign CharType, so the type parsed above is stored
                // here.
                npcObj.CharType = type;
                return npcObj;
            }

            return null;
        }

        /// <summary>
        /// Reads sections 0 to 4 by index: version, type, character, heroes and hero details. An
        /// array with fewer than five sections throws IndexOutOfRangeException.
        /// </summary>
        protected override LJParsePlayer ParsePlayer(string[] parts)
        {
            if (parts == null || parts.Length == 0)
            {
                return null;
            }

            var t = new LJParsePlayer();
            // The version is read again here as a float and stored on the result.
            var ver = StrConvert<float>(parts[0]);
            t.Version = ver;

            var type = parts[1];
            t.CharType = StrConvert<LJCharType>(type);
            var charPart = parts[2];
            var heroPart = parts[3];
            var detailPart = parts[4];

            var chr = ParseChar(charPart);
            t.Player = chr;
            // Heroes stays null, not empty, when the hero section is blank. The same holds for
            // HeroDetails below.
            if (!string.IsNullOrEmpty(heroPart))
            {
                t.Heroes = new List<LJParseHero>();
                var parts1 = heroPart.Split(heroSplit);
                foreach (var s in parts1)
                {
                    var hero = ParseHero(s);
                    // ParseHero returns null for empty entries, such as the one a trailing '&'
                    // produces, and these are skipped.
                    if (hero == null)
                        continue;
                    t.Heroes.Add(hero);
                }
            }

            if (!string.IsNullOrEmpty(detailPart))
            {
                t.HeroDetails = new List<LJParseHeroDetail>();
                var parts1 = detailPart.Split(heroSplit);
                foreach (var s in parts1)
                {
                    if (string.IsNullOrEmpty(s)) continue;

                    var hero = ParseHeroDetail(s);
                    if (hero == null)
                        continue;
                    t.HeroDetails.Add(hero);
                }
            }

            return t;
        }

        /// <summary>
        /// Reads sections 0 to 3 by index: version, type, NPC and monsters. Monsters stays null
        /// when its section is blank.
        /// </summary>
        protected override LJParseNpcPlayer ParseNpcPlayer(string[] parts)
        {
            if (parts == null || parts.Length == 0)
            {
                return null;
            }

            var t = new LJParseNpcPlayer();
            var ver = StrConvert<float>(parts[0]);
            t.Version = ver;

            var type = parts[1];
            var charPart = parts[2];
            var monster = parts[3];

            t.Player = ParseNpc(charPart);
            if (!string.IsNullOrEmpty(monster))
            {
                t.Monsters = new List<LJParseMonster>();
                var parts1 = monster.Split(heroSplit);
                foreach (var s in parts1)
                {
                    var hero = ParseMonster(s);
                    if (hero == null)
                        continue;
                    t.Monsters.Add(hero);
                }
            }

            return t;
        }

        /// <summary>
        /// Expects six fields: id, star, quality, level, health and energy. The start floor is read
        /// only when there are exactly seven fields. For example, "12|3|2|40|900|100|5" gives Level
        /// 40 and StartFloor 5. With eight fields, StartFloor stays 0.
        /// </summary>
        protected virtual LJParseHero ParseHero(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var parts = para.Split(subSplit);
            var id = StrConvert<int>(parts[0]);
            var star = StrConvert<LJStarEnum>(parts[1]);
            var quality = StrConvert<LJQualityEnum>(parts[2]);
            var level = StrConvert<short>(parts[3]);
            var health = StrConvert<int>(parts[4]);
            var energy = StrConvert<int>(parts[5]);
            ushort start = 0;
            if (parts.Length == 7)
            {
                start = StrConvert<ushort>(parts[6]);
            }
            var player = new LJParseHero()
            {
                Id=id,
                Star=star,
                Quality=quality,
                Level=level,
                CurHealth=health,
                CurEnergy=energy,
                StartFloor=start,
            };

            return player;
        }

        /// <summary>
        /// Fields are id, name, level, fight value and fragment index. The id and name are kept as
        /// raw strings.
        /// </summary>
        protected virtual LJParseChar ParseChar(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var parts = para.Split(subSplit);
            var id = parts[0];
            var name = parts[1];
            var level = StrConvert<short>(parts[2]);
            var fv = StrConvert<int>(parts[3]);
            var fragindex = StrConvert<byte>(parts[4]);

            var player = new LJParseChar()
            {
                CharId=id,
                CharName=name,
                Level=level,
                FighteValue=fv,
                FragIndex=fragindex,
            };

            return player;
        }

        /// <summary>
        /// Example: "7@1|55|300,2|0|0@1|3" gives ConfigId 7, one equip at position 1 with id 55,
        /// and skill type 1 at level 3. The equip with id 0 is dropped.
        /// </summary>
        protected virtual LJParseHeroDetail ParseHeroDetail(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var player = new LJParseHeroDetail();

            var parts = para.Split(heroSubSplit);
            var confid = StrConvert<int>(parts[0]);
            player.ConfigId = confid;
            if (parts.Length > 1)
            {
                var equips = parts[1];
                if (!string.IsNullOrEmpty(equips))
                {
                    player.Equips = new Dictionary<LJEquipmentPositionEnum, LJParseHeroEquip>();
                    var equipparts = equips.Split(heroDetailSplit);
                    foreach (var equipPart in equipparts)
                    {
                        var equip = ParseHeroEquip(equipPart);
                        // An equip id of 0 or below is treated as an empty slot and is not stored.
                        if (equip == null || equip.EquipId <= 0)
                            continue;

                        // Entries are keyed by position, so when a position repeats, the later
                        // entry overwrites the earlier one.
                        player.Equips[equip.Pos] = equip;
                    }
                }
            }

            if (parts.Length > 2)
            {
                var skill = parts[2];
                if (!string.IsNullOrEmpty(skill))
                {
                    player.Skills = new Dictionary<LJSkillTypeEnum, LJParseSkill>();
                    var skillparts = skill.Split(heroDetailSplit);
                    foreach (var skillPart in skillparts)
                    {
                        var equip = ParseHeroSkill(skillPart);
                        if (equip == null)
                            continue;

                        // Skills are keyed by skill type, so when a type repeats, the last entry
                        // is kept.
                        player.Skills[equip.SkillType] = equip;
                    }
                }
            }

            return player;
        }

        /// <summary>
        /// Fields are position, equip id and experience. Fewer than three fields throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected virtual LJParseHeroEquip ParseHeroEquip(string para)
        {
            if(string.IsNullOrEmpty(para))
            {
                return null;
            }

            var t = new LJParseHeroEquip();
            var parts = para.Split(subSplit);
            t.Pos=StrConvert<LJEquipmentPositionEnum>(parts[0]);
            t.EquipId=StrConvert<int>(parts[1]);
            t.Exp = StrConvert<int>(parts[2]);

            return t;
        }

        protected virtual LJParseSkill ParseHeroSkill(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var t = new LJParseSkill();
            var parts = para.Split(subSplit);
            t.SkillType = StrConvert<LJSkillTypeEnum>(parts[0]);
            t.Level = StrConvert<short>(parts[1]);

            return t;
        }

        /// <summary>
        /// Fields are mission id and fragment index.
        /// </summary>
        protected virtual LJParseNpc ParseNpc(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var t = new LJParseNpc();
            var parts = para.Split(subSplit);
            var missionId = StrConvert<int>(parts[0]);
            var fragIndex = StrConvert<byte>(parts[1]);
            t.MissionId = missionId;
            t.FragIndex = fragIndex;

            return t;
        }

        /// <summary>
        /// Fields are id, current health and current energy, in that order.
        /// </summary>
        protected virtual LJParseMonster ParseMonster(string para)
        {
            if (string.IsNullOrEmpty(para))
            {
                return null;
            }

            var t = new LJParseMonster();
            var parts = para.Split(subSplit);
            var id = StrConvert<int>(parts[0]);
            var health = StrConvert<int>(parts[1]);
            var energy = StrConvert<int>(parts[2]);

            t.CurHealth = health;
            t.CurEnergy = energy;
            t.Id = id;

            return t;
        }
    }
}
