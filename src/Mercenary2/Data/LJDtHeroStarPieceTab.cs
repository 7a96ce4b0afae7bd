/*
 * Holds one row of the hero star piece table: a byte Id and ten piece strings, StarPiecePos1 to
 * StarPiecePos10. ReadTitleInfos maps the header into the static titleIndex, ReadInstance fills a
 * row through it, and ReleaseTitleInfos clears it. The calls run in that order, and one layout is
 * shared by every row read in between.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtHeroStarPieceTab : LJDtConfigTab
    {
        /*
         * 英雄星级碎片配置文件属性
        */
        // 唯一索引 ID 
        public byte Id { get; protected set; }
        // 1位碎片
        public string StarPiecePos1 { get; protected set; }
        // 2位碎片
        public string StarPiecePos2 { get; protected set; }
        // 3位碎片
        public string StarPiecePos3 { get; protected set; }

        // 4位碎片
        public string StarPiecePos4 { get; protected set; }
        // 5位碎片
        public string StarPiecePos5 { get; protected set; }
        // 6位碎片
        public string StarPiecePos6 { get; protected set; }

        // 7位碎片
        public string StarPiecePos7 { get; protected set; }
        // 8位碎片
        public string StarPiecePos8 { get; protected set; }
        // 9位碎片
        public string StarPiecePos9 { get; protected set; }
        // 10位碎片
        public string StarPiecePos10 { get; protected set; }

        /*
         * 辅助属性
        */
        // 作为键值的属性
        public override int Key
        {
            // Key widens the byte Id to int, so keys lie between 0 and 255.
            get
            {
                return Id;
            }
        }

        /*
         * 静态方法
        */

        private static List<int> titleIndex;
        /// <summary>
        /// Header names put the digit first (1StarPiecePos) while the properties put it last
        /// (StarPiecePos1). For n from 1 to 10, slot n holds the column of nStarPiecePos. A missing
        /// name yields -1 and a repeated one resolves to its first column. An empty header returns
        /// false and leaves titleIndex empty.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> nameList = new List<string>(titleNames);
            if (nameList.Count < 1)
                return false;

            titleIndex.Add(nameList.IndexOf("Id"));
            titleIndex.Add(nameList.IndexOf("1StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("2StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("3StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("4StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("5StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("6StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("7StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("8StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("9StarPiecePos"));
            titleIndex.Add(nameList.IndexOf("10StarPiecePos"));

            return true;
        }

        /// <summary>
        /// Clears the shared mapping; calling ReadInstance afterwards fails on the null list.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Fills each property whose slot is not -1; the others stay null, or 0 for Id. Every piece
        /// string goes through StringToString with checkSpecialChar. Example: header
        /// ["Id","2StarPiecePos","1StarPiecePos"] gives titleIndex [0, 2, 1, -1, ...], so segments
        /// ["4","b","a"] set Id 4, StarPiecePos1 "a" and StarPiecePos2 "b", and leave positions 3
        /// to 10 null.
        /// </summary>
        public static LJDtHeroStarPieceTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtHeroStarPieceTab data = new LJDtHeroStarPieceTab();

            // 解析属性1
            if (titleIndex[0] > -1)
                data.Id = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]);

            // 解析属性2
            if (titleIndex[1] > -1)
                data.StarPiecePos1 = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);

            // 解析属性3
            if (titleIndex[2] > -1)
                data.StarPiecePos2 = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            // 解析属性4
            if (titleIndex[3] > -1)
                data.StarPiecePos3 = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);

            // 解析属性5
            if (titleIndex[4] > -1)
                data.StarPiecePos4 = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);

            // 解析属性6
            if (titleIndex[5] > -1)
                data.StarPiecePos5 = LJStringConverter.StringToString(segments[titleIndex[5]], checkSpecialChar);

            // 解析属性7
            if (titleIndex[6] > -1)
                data.StarPiecePos6 = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
            // 解析属性8
            if (titleIndex[7] > -1)
                data.StarPiecePos7 = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);

            // 解析属性9
            if (titleIndex[8] > -1)
                data.StarPiecePos8 = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);

            // 解析属性10
            if (titleIndex[9] > -1)
                data.StarPiecePos9 = LJStringConverter.StringToString(segments[titleIndex[9]], checkSpecialChar);

            // 解析属性11
            if (titleIndex[10] > -1)
                data.StarPiecePos10 = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);



            // The row is returned as converted, with no check that any piece position was filled.
            return data;
        }
    }
}
