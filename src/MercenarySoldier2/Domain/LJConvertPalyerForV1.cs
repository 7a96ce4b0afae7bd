/*
 * Parses one pipe-separated hero record into an LJParseHero, replacing the hero step of the
 * default player converter. Each of the nine fields is read by its position and turned into its
 * target type by LJStringConvertPlayer.StrConvert.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.MercenarySoldier2.Domain
{
    public  class LJConvertPalyerForV1 : LJDefaultConvertPalyer
	{

        /// <summary>
        /// 英雄信息
        /// 英雄ID|英雄星级|品级|等级|血量|能量|出生关卡|专属装备类型|专属装备星级
        /// </summary>
		protected override LJParseHero ParseHero (string para)
		{   
            // A null or empty record gives null instead of a hero, so callers must expect a
            // missing entry.
            if(string.IsNullOrEmpty(para)){
                return null;
            }
            // Fields are read at fixed indexes 0 to 8, so the record needs at least nine segments
            // and any extra ones are ignored. For example, "101|3|2|40|800|50|1|5|2" gives Id 101,
            // Level 40, CurHealth 800 and ExclusiveEquipStar 2.
            string[] heroSegment = para.Split('|');
			int id = LJStringConvertPlayer.StrConvert<int>(heroSegment[0]);
			LJStarEnum star = LJStringConvertPlayer.StrConvert<LJStarEnum>(heroSegment[1]);
			LJQualityEnum quality = LJStringConvertPlayer.StrConvert<LJQualityEnum>(heroSegment[2]);
			short level = LJStringConvertPlayer.StrConvert<short>(heroSegment[3]);
			int curHealth = LJStringConvertPlayer.StrConvert<int>(heroSegment[4]);
			int curEnergy = LJStringConvertPlayer.StrConvert<int>(heroSegment[5]);
			ushort startFloor = LJStringConvertPlayer.StrConvert<ushort>(heroSegment[6]);
			LJEquipmentEnum exclusiveEquip=LJStringConvertPlayer.StrConvert<LJEquipmentEnum>(heroSegment[7]);
			byte exclusiveEquipStar=LJStringConvertPlayer.StrConvert<byte>(heroSegment[8]);    

			LJParseHero hero= new LJParseHero{
				Id = id,
				CurHealth = curHealth,
				CurEnergy = curEnergy,
				Level = level,
				Quality = quality,
				Star =  star,
				StartFloor = startFloor,
                ExclusiveEquip = exclusiveEquip,
                ExclusiveEquipStar = exclusiveEquipStar
			};
			return hero;
		}
	}

}
