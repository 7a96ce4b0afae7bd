/*
 * ConvertWarCharacter parses a side's record with LJStringConvertPlayer and queries the hero
 * config table through a data message. It turns each parsed hero into an LJHeroInfo whose
 * equipment and skills are keyed by their enum's byte value as text. From that it prepares a robot
 * LJPDtHero carrying the parsed health and energy.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Domain;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// Turns the text the server gives for a battle's side (LJStringConvertPlayer's record form)
    /// into the heroes that fight.
    /// </summary>
    public static class LJStringConvertToWarCharacter
    {
        /// <summary>
        /// The player side described by record, or null when the record is empty or describes
        /// no player (an NPC side). Each hero takes the skill of its hero table row for each
        /// described skill type and level.
        /// </summary>
        public static LJPlayerWarCharacter ConvertWarCharacter(string record, LJMapTypeEnum mapType)
        {
            if (string.IsNullOrEmpty(record))
            {
                return null;
            }
            LJParsePlayer parsePlayer = LJStringConvertPlayer.Parse(record) as LJParsePlayer;
            if (parsePlayer == null)
            {
                return null;
            }

            LJDtHeroCfg heroCfg = null;
            // The query's callback fills heroCfg. If the callback has not run by the time skills
            // are read, heroCfg stays null and every skill ConfigId is 0.
            LJGame.Instance.SendMessage(typeof(LJStringConvertToWarCharacter), MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, data => { heroCfg = data as LJDtHeroCfg; }, new LJData.QPAll()));

            LJPlayerWarCharacter character = new LJPlayerWarCharacter();
            character.Player = parsePlayer.Player;
            // A player with no hero list still gets a side with Player set and no heroes.
            if (parsePlayer.Heroes == null)
            {
                return character;
            }

            for (int i = 0; i < parsePlayer.Heroes.Count; i++)
            {
                LJParseHero parseHero = parsePlayer.Heroes[i];
                // Details are matched to heroes by list index, so a hero past the end of
                // HeroDetails gets empty equipment and skill maps.
                LJParseHeroDetail detail = parsePlayer.HeroDetails != null && i < parsePlayer.HeroDetails.Count ? parsePlayer.HeroDetails[i] : null;

                LJHeroInfo info = new LJHeroInfo();
                info.HeroId = parseHero.Id;
                info.Quality = parseHero.Quality;
                info.Star = parseHero.Star;
                info.Level = parseHero.Level;
                info.StarPiece = parseHero.StartFloor;
                info.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
                info.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
                if (detail != null && detail.Equips != null)
                {
                    foreach (KeyValuePair<LJEquipmentPositionEnum, LJParseHeroEquip> equip in detail.Equips)
                    {
                        LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                        equipInfo.Position = equip.Key;
                        equipInfo.Config = equip.Value.EquipId;
                        equipInfo.EnhanceExp = equip.Value.Exp;
                        // The key is the position's byte value as decimal text, so a position with
                        // byte value 3 is stored under "3".
                        info.EquipInfos[((byte)equip.Key).ToString()] = equipInfo;
                    }
                }
                if (detail != null && detail.Skills != null)
                {
                    // Looked up once per hero, and only when the hero has skills; a hero id
                    // missing from the table gives null and skill ids of 0.
                    LJDtHeroTab heroTab = heroCfg != null ? heroCfg.GetTab(parseHero.Id) as LJDtHeroTab : null;
                    foreach (KeyValuePair<LJSkillTypeEnum, LJParseSkill> skill in detail.Skills)
                    {
                        LJHeroSkillInfo skillInfo = new LJHeroSkillInfo();
                        skillInfo.Level = skill.Value.Level;
                        // GetSkillByType picks the table skill for the type's byte value at the
                        // described level.
                        skillInfo.ConfigId = heroTab != null ? heroTab.GetSkillByType((byte)skill.Key, skill.Value.Level) : 0;
                        info.SkillInfos[((byte)skill.Key).ToString()] = skillInfo;
                    }
                }

                LJPDtHero hero = new LJPDtHero();
                // Set before Prepare, so Prepare already sees the hero as a robot.
                hero.IsRobot = true;
                hero.Prepare(info, null);
                // Assigned after Prepare, so the described current health and energy replace
                // whatever Prepare set.
                hero.Hp = parseHero.CurHealth;
                hero.Ep = parseHero.CurEnergy;
                character.Heroes.Add(hero);
            }
            return character;
        }
    }
}
