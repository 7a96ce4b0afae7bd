/*
 * Reads the scene table into rows of Id, Name, an image resource id and a sound resource id, keyed
 * by Id. ReadTitleInfos must run on the header before ReadInstance, and ReleaseTitleInfos clears
 * the shared column positions afterwards.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtSceneTab : LJDtConfigTab 
    {
        //0.Id
        //1.Name
        //2.ResId
        //3.SoundResId
        private static List<int> titleIndex;

        //场景id 对应全局的场景ID
        public override int Key
        {
            get
            {
                // Id is a byte, so there can be at most 256 distinct keys, 0 to 255.
                return Id;
            }
        }

        //场景编号
        public byte Id { get; protected set; }

        //场景名称
        public string Name { get; protected set; }

        //场景图片资源编号
        public int ResId { get; protected set; }

        //场景音效资源编号
        public int SoundResId { get; protected set; }

        /// <summary>
        /// Records four slots in the order Id, Name, ResId, SoundResId. An absent name gives -1,
        /// and that field keeps its default in every row.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("ResId"));
            titleIndex.Add(titles.IndexOf("SoundResId"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtSceneTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtSceneTab inst = new LJDtSceneTab();

            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Name is read with checkSpecialChar forced to false, whatever the caller passes.
                inst.Name = LJStringConverter.StringToString(segments[titleIndex[1]], false);
            }
            if (titleIndex[2] > -1)
            {
                inst.ResId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.SoundResId = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }

            return inst;
        }
    }
}
