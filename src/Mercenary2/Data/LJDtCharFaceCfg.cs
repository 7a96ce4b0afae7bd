/*
 * Declares the base config class for a character face table and the row type read from it, keyed
 * by the ushort Id. A row holds an icon resource id, a Name, an IsPurple byte and a HeroId.
 * ReadTitleInfos must first map the header to column positions in a static list. ReadInstance
 * reads each row through that list, and ReleaseTitleInfos drops it when the table is done.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtCharFaceCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCharFaceCfg()
            : base()
        {
        }

        #endregion
    }

    public class LJDtCharFaceTab : LJDtConfigTab
    {
        public override int Key { get { return Id; } }

        #region members

        /// <summary>
        /// Header positions in field order Id, IconResId, Name, IsPurple, HeroId. IndexOf returns
        /// the first case-sensitive match, or -1 when the name is absent.
        /// </summary>
        private static List<int> titleIndex;
		public ushort Id { get; protected set; }
		public int IconResId { get; protected set; }
		public string Name { get; protected set; }
		public byte IsPurple { get; protected set; }
		public ushort HeroId { get; protected set; }

        #endregion

        #region read
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            titleIndex.Add(names.IndexOf("Id"));
            titleIndex.Add(names.IndexOf("IconResId"));
            titleIndex.Add(names.IndexOf("Name"));
            titleIndex.Add(names.IndexOf("IsPurple"));
            titleIndex.Add(names.IndexOf("HeroId"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Example: header [Name, Id] with row [Knight, 7] gives titleIndex[0]=1 and
        /// titleIndex[2]=0, so Id becomes 7 and Name is read from "Knight". A row shorter than any
        /// mapped position throws IndexOutOfRangeException.
        /// </summary>
        public static LJDtCharFaceTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtCharFaceTab instance = new LJDtCharFaceTab();
            if (titleIndex[0] > -1)
            {
                instance.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                instance.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                instance.Name = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                instance.IsPurple = LJStringConverter.StringToValue<byte>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                instance.HeroId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[4]]);
            }
            return instance;
        }
        #endregion
    }
}
