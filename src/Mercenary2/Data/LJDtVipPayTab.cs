/*
 * Holds one VipPay row as typed properties and builds rows from split text. ReadTitleInfos finds
 * where each known column sits in the header and stores the positions in the static titleIndex.
 * ReadInstance then uses those positions to pick and convert each row's segments. Because
 * titleIndex is static, every ReadInstance call uses the header from the most recent
 * ReadTitleInfos, so a table's header must be read before its rows, and ReleaseTitleInfos drops it
 * afterwards. The slot order in titleIndex, the numbered column list and the checks in
 * ReadInstance must stay in the same order.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the VipPay table, keyed by Id.
    /// </summary>
    public class LJDtVipPayTab : LJDtConfigTab
    {
        //0.Id
        //1.GoodId
        //2.GroupId
        //3.Rmb
        //4.DollarNum
        //5.Type
        //6.Caption
        //7.SpendInfo
        //8.FirstInfo
        //9.IsRecommend
        //10.VipLevel
        //11.Icon
        //12.Count
        //13.GeneralAdd
        //14.BuyExp
        //15.FirstAdd
        //16.AcquiesceShow
        //17.DiscountTime
        private static List<int> titleIndex;

        /// <summary>
        /// Rows are keyed by Id; a row whose header has no Id column keeps Id 0 and so has key 0.
        /// </summary>
        public override int Key
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// Setters are protected, so ReadInstance fills these values and outside code can only read
        /// them.
        /// </summary>
        public int Id { get; protected set; }

        public string GoodId { get; protected set; }

        public string GroupId { get; protected set; }

        public int Rmb { get; protected set; }

        public int DollarNum { get; protected set; }

        public int Type { get; protected set; }

        public string Caption { get; protected set; }

        public string SpendInfo { get; protected set; }

        public string FirstInfo { get; protected set; }

        public int IsRecommend { get; protected set; }

        public int VipLevel { get; protected set; }

        public int Icon { get; protected set; }

        public int Count { get; protected set; }

        public int GeneralAdd { get; protected set; }

        public int BuyExp { get; protected set; }

        public int FirstAdd { get; protected set; }

        public int AcquiesceShow { get; protected set; }

        public int DiscountTime { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The list is replaced before the empty check, so after an empty header titleIndex is
            // an empty list rather than the previous table's, and a later ReadInstance throws
            // ArgumentOutOfRangeException on titleIndex[0].
            titleIndex = new List<int>();

            // Copying into a List gives IndexOf, which compares case-sensitively and returns the
            // first match or -1; a null titleNames throws ArgumentNullException here.
            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // Example: the header {"Rmb", "Id"} gives slot 0 (Id) = 1, slot 3 (Rmb) = 0 and -1 in
            // every other slot; slots follow the numbered column list, not header order.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("GoodId"));
            titleIndex.Add(titles.IndexOf("GroupId"));
            titleIndex.Add(titles.IndexOf("Rmb"));
            titleIndex.Add(titles.IndexOf("DollarNum"));
            titleIndex.Add(titles.IndexOf("Type"));
            titleIndex.Add(titles.IndexOf("Caption"));
            titleIndex.Add(titles.IndexOf("SpendInfo"));
            titleIndex.Add(titles.IndexOf("FirstInfo"));
            titleIndex.Add(titles.IndexOf("IsRecommend"));
            titleIndex.Add(titles.IndexOf("VipLevel"));
            titleIndex.Add(titles.IndexOf("Icon"));
            titleIndex.Add(titles.IndexOf("Count"));
            titleIndex.Add(titles.IndexOf("GeneralAdd"));
            titleIndex.Add(titles.IndexOf("BuyExp"));
            titleIndex.Add(titles.IndexOf("FirstAdd"));
            titleIndex.Add(titles.IndexOf("AcquiesceShow"));
            titleIndex.Add(titles.IndexOf("DiscountTime"));

            // True only means the header had at least one name, not that any known column was
            // found.
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // After this, ReadInstance throws NullReferenceException until ReadTitleInfos runs
            // again.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtVipPayTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // A column is read only if its slot is not -1; skipped ints stay 0 and skipped strings
            // stay null. Segments must reach the highest found position, or indexing throws
            // IndexOutOfRangeException.
            LJDtVipPayTab inst = new LJDtVipPayTab();

            if (titleIndex[0] > -1)
            {
                // Example: with Id at position 1 and the row {"60", "7"}, Id is converted from "7"
                // and "60" is ignored unless another column maps to position 0.
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // checkSpecialChar reaches only the string columns GoodId, GroupId, Caption,
                // SpendInfo and FirstInfo; numeric columns ignore it.
                inst.GoodId = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                inst.GroupId = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                inst.Rmb = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.DollarNum = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                inst.Type = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.Caption = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
            }
            if (titleIndex[7] > -1)
            {
                inst.SpendInfo = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar);
            }
            if (titleIndex[8] > -1)
            {
                inst.FirstInfo = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
            }
            if (titleIndex[9] > -1)
            {
                inst.IsRecommend = LJStringConverter.StringToValue<int>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                inst.VipLevel = LJStringConverter.StringToValue<int>(segments[titleIndex[10]]);
            }
            if (titleIndex[11] > -1)
            {
                inst.Icon = LJStringConverter.StringToValue<int>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                inst.Count = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                inst.GeneralAdd = LJStringConverter.StringToValue<int>(segments[titleIndex[13]]);
            }
            if (titleIndex[14] > -1)
            {
                inst.BuyExp = LJStringConverter.StringToValue<int>(segments[titleIndex[14]]);
            }
            if (titleIndex[15] > -1)
            {
                inst.FirstAdd = LJStringConverter.StringToValue<int>(segments[titleIndex[15]]);
            }
            if (titleIndex[16] > -1)
            {
                inst.AcquiesceShow = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                inst.DiscountTime = LJStringConverter.StringToValue<int>(segments[titleIndex[17]]);
            }

            // Each call returns a new instance; nothing is cached here.
            return inst;
        }
    }
}
