using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the SkillAction table, keyed by TabId.
    /// </summary>
    public class LJDtSkillActionTab : LJDtConfigTab
    {
        //0.TabId
        //1.MapEffect
        //2.IsReplayMapEffect
        //3.AoeHitEffect
        //4.AoeHitEffectChest
        //5.Audio
        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                return TabId;
            }
        }

        public int TabId { get; protected set; }

        public string MapEffect { get; protected set; }

        public bool IsReplayMapEffect { get; protected set; }

        public string AoeHitEffect { get; protected set; }

        public string AoeHitEffectChest { get; protected set; }

        public string Audio { get; protected set; }

        /// <summary>
        /// Adds the ids of the effects this action shows: the map effect and the two hit effects,
        /// each column holding ids split by ',' or '|'. Empty columns add nothing.
        /// </summary>
        public void GetPreLoadEffect(ref List<string> effects)
        {
            if (effects == null)
            {
                effects = new List<string>();
            }
            effects.AddRange(LJStringConverter.StringToList<string>(MapEffect));
            effects.AddRange(LJStringConverter.StringToList<string>(AoeHitEffect));
            effects.AddRange(LJStringConverter.StringToList<string>(AoeHitEffectChest));
        }

        /// <summary>
        /// Adds the ids of the sounds this action plays, split by ',' or '|'.
        /// </summary>
        public void GetPreLoadAudio(ref List<string> audios)
        {
            if (audios == null)
            {
                audios = new List<string>();
            }
            audios.AddRange(LJStringConverter.StringToList<string>(Audio));
        }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("TabId"));
            titleIndex.Add(titles.IndexOf("MapEffect"));
            titleIndex.Add(titles.IndexOf("IsReplayMapEffect"));
            titleIndex.Add(titles.IndexOf("AoeHitEffect"));
            titleIndex.Add(titles.IndexOf("AoeHitEffectChest"));
            titleIndex.Add(titles.IndexOf("Audio"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtSkillActionTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtSkillActionTab inst = new LJDtSkillActionTab();

            if (titleIndex[0] > -1)
            {
                inst.TabId = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.MapEffect = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                inst.IsReplayMapEffect = LJStringConverter.StringToValue<bool>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.AoeHitEffect = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            }
            if (titleIndex[4] > -1)
            {
                inst.AoeHitEffectChest = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
            }
            if (titleIndex[5] > -1)
            {
                inst.Audio = LJStringConverter.StringToString(segments[titleIndex[5]], checkSpecialChar);
            }

            return inst;
        }
    }
}
