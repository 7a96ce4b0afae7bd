/*
 * Holds one row of the guide trigger configuration and builds it from a row of text split into
 * columns. ReadTitleInfos first maps each expected header name to its column position in the
 * shared static titleIndex list. ReadInstance then reads each row's segments through that list,
 * converting each value by its property type with LJStringConverter. ReleaseTitleInfos drops the
 * list. The calls must run in that order, and because titleIndex is static, one header layout
 * serves every row read until the next ReadTitleInfos or release.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtGuideTriggerTab : LJDtConfigTab
    {
        /*
        * 引导配置文件属性
        */

        // 唯一索引 ID
        public int Id { get; protected set; }

        // 触发器ID
        public int TriggerId { get; protected set; }

        // 打开面板编码
        public string OpenPanelName { get; protected set; }

        // 界面id
        public int GroupId { get; protected set; }

        // 发送服务器
        public bool IsSend { get; protected set; }
        
        // 是否剧情ID
        public bool isStartId { get; protected set; }

        // 剧情后ID
        public int reloadId { get; protected set; }

        //激活表达式
        public string ActiveInfo { get; protected set; }

        // 是否展现说明界面
        public bool IsScreen { get; protected set; }

        // 是否亮个别界面
        public bool IsHightLight { get; protected set; }

        // 场景名
        public string PanelScene { get; protected set; }

        // 相机位置
        public string CameraPosition { get; protected set; }

        // 世界球旋转
        public string SphereRotataion { get; protected set; }

        // 光圈大小
        public string CircleSize { get; protected set; }

        // 光圈坐标
        public string CirclePosition { get; protected set; }

        // 是否有引导箭头
        public bool IsGuide { get; protected set; }

        // 箭头坐标
        public string GuidePosition { get; protected set; }

        // 箭头方向 0 左 1右
        public int GuideDirection { get; protected set; }

        // 提示文本 
        public string Txt { get; protected set; }

        // 下一个ID
        public int NextId { get; protected set; }
        
        //是否要在副本外发
        public bool IsRepete { get; protected set; }

        // 完成条件
        public string OverCondition { get; protected set; }

        // 高亮区域 
        public List<string> HighLightObject { get; protected set; }

        // 功能执行
        public string FunctionInfo { get; protected set; }

        // 摄像机编码
        public string Campose { get; protected set; }

        // 完成ID
        public string CompleteID { get; protected set; }

        // 子步骤
        public int Step { get; protected set; }

        /*
        * 辅助属性
        */

        // 作为键值的属性
        public override int Key
        {
            // Rows are keyed by their Id column, so two rows with the same Id produce the same
            // key.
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
        /// Rebuilds titleIndex from the header row: slot n holds the column of the n-th expected
        /// name, or -1 when the header lacks it (List.IndexOf), and a repeated header name resolves
        /// to its first occurrence. The order of these Add calls is the contract with ReadInstance,
        /// which reads slots by fixed number, so inserting a name here means shifting every later
        /// slot there too.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The fresh list is created before the empty check, so an empty header returns false
            // and leaves titleIndex empty rather than null; ReadInstance would then fail on
            // titleIndex[0].
            titleIndex = new List<int>();

            List<string> nameList = new List<string>(titleNames);
            if (nameList.Count < 1)
                return false;

            titleIndex.Add(nameList.IndexOf("Id"));
            // The TriggerInfo column feeds the TriggerId property, not a property of the same
            // name.
            titleIndex.Add(nameList.IndexOf("TriggerInfo"));
            titleIndex.Add(nameList.IndexOf("GroupId"));
            titleIndex.Add(nameList.IndexOf("IsSend"));
            titleIndex.Add(nameList.IndexOf("isStartId"));
            titleIndex.Add(nameList.IndexOf("reloadId"));
            titleIndex.Add(nameList.IndexOf("ActiveInfo"));
            titleIndex.Add(nameList.IndexOf("IsScreen"));
            titleIndex.Add(nameList.IndexOf("IsHightLight"));
            titleIndex.Add(nameList.IndexOf("PanelScene"));
            titleIndex.Add(nameList.IndexOf("CameraPosition"));
            titleIndex.Add(nameList.IndexOf("SphereRotataion"));
            titleIndex.Add(nameList.IndexOf("CircleSize"));
            titleIndex.Add(nameList.IndexOf("CirclePosition"));
            titleIndex.Add(nameList.IndexOf("IsGuide"));
            titleIndex.Add(nameList.IndexOf("GuidePosition"));
            titleIndex.Add(nameList.IndexOf("GuideDirection"));
            titleIndex.Add(nameList.IndexOf("Txt"));
            titleIndex.Add(nameList.IndexOf("NextId"));
            titleIndex.Add(nameList.IndexOf("IsRepete"));
            titleIndex.Add(nameList.IndexOf("OverCondition"));
            titleIndex.Add(nameList.IndexOf("HighLightObject"));
            titleIndex.Add(nameList.IndexOf("FunctionInfo"));
            titleIndex.Add(nameList.IndexOf("Campose"));
            // Slot 24 reads the TriggerPanelName column, which ReadInstance stores in
            // OpenPanelName.
            titleIndex.Add(nameList.IndexOf("TriggerPanelName"));
            titleIndex.Add(nameList.IndexOf("CompleteID"));
            titleIndex.Add(nameList.IndexOf("Step"));


            return true;
        }

        /// <summary>
        /// Once the list is dropped, any ReadInstance call before the next ReadTitleInfos throws on
        /// the null titleIndex.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Builds one row object from a row already split into columns, and needs ReadTitleInfos to
        /// have run for the same header. Each slot holding -1 is skipped, which leaves its property
        /// at the default (0, false or null). Example: header ["Id","Txt"] gives slot 0 = 0 and
        /// slot 17 = 1, so segments ["5","hi"] set Id from "5" and Txt from "hi", and every other
        /// property keeps its default. segments must be long enough to reach every mapped column
        /// index.
        /// </summary>
        public static LJDtGuideTriggerTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // String fields pass checkSpecialChar to StringToString; value fields use
            // StringToValue<T> for their declared type, and HighLightObject uses
            // StringToList<string>, and neither of these receives the flag.
            LJDtGuideTriggerTab data = new LJDtGuideTriggerTab();

            // 解析属性1
            if (titleIndex[0] > -1)
                data.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            
            // 解析属性2
            if (titleIndex[1] > -1)
                data.TriggerId = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);

            // 解析属性3
            if (titleIndex[2] > -1)
                data.GroupId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);

            // 解析属性4
            if (titleIndex[3] > -1)
                data.IsSend = LJStringConverter.StringToValue<bool>(segments[titleIndex[3]]);

            // 解析属性5
            if (titleIndex[4] > -1)
                data.isStartId = LJStringConverter.StringToValue<bool>(segments[titleIndex[4]]);

            // 解析属性6
            if (titleIndex[5] > -1)
                data.reloadId = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            
            // 解析属性7
            if (titleIndex[6] > -1)
                data.ActiveInfo = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
         
            // 解析属性8
            if (titleIndex[7] > -1)
                data.IsScreen = LJStringConverter.StringToValue<bool>(segments[titleIndex[7]]);

            // 解析属性9
            if (titleIndex[8] > -1)
                data.IsHightLight = LJStringConverter.StringToValue<bool>(segments[titleIndex[8]]);

            // 解析属性10
            if (titleIndex[9] > -1)
                data.PanelScene = LJStringConverter.StringToString(segments[titleIndex[9]], checkSpecialChar);

            // 解析属性11
            if (titleIndex[10] > -1)
                data.CameraPosition = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);

            // 解析属性12
            if (titleIndex[11] > -1)
                data.SphereRotataion = LJStringConverter.StringToString(segments[titleIndex[11]], checkSpecialChar);

            // 解析属13
            if (titleIndex[12] > -1)
                data.CircleSize = LJStringConverter.StringToString(segments[titleIndex[12]], checkSpecialChar);

            // 解析属性14
            if (titleIndex[13] > -1)
                data.CirclePosition = LJStringConverter.StringToString(segments[titleIndex[13]], checkSpecialChar);

            // 解析属性15
            if (titleIndex[14] > -1)
                data.IsGuide = LJStringConverter.StringToValue<bool>(segments[titleIndex[14]]);

            // 解析属性16
            if (titleIndex[15] > -1)
                data.GuidePosition = LJStringConverter.StringToString(segments[titleIndex[15]], checkSpecialChar);

            // 解析属性17
            if (titleIndex[16] > -1)
                data.GuideDirection = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]);

            // 解析属性18
            if (titleIndex[17] > -1)
                data.Txt = LJStringConverter.StringToString(segments[titleIndex[17]], checkSpecialChar);

            // 解析属性19
            if (titleIndex[18] > -1)
                data.NextId = LJStringConverter.StringToValue<int>(segments[titleIndex[18]]);

            // 解析属性20
            if (titleIndex[19] > -1)
                data.IsRepete = LJStringConverter.StringToValue<bool>(segments[titleIndex[19]]);

            // 解析属性21
            if (titleIndex[20] > -1)
                data.OverCondition = LJStringConverter.StringToString(segments[titleIndex[20]], checkSpecialChar);

            // 解析属性22
            if (titleIndex[21] > -1)
                data.HighLightObject = LJStringConverter.StringToList<string>(segments[titleIndex[21]]);

            // 解析属性23
            if (titleIndex[22] > -1)
                data.FunctionInfo = LJStringConverter.StringToString(segments[titleIndex[22]], checkSpecialChar);

            // 解析属性24
            if (titleIndex[23] > -1)
                data.Campose = LJStringConverter.StringToString(segments[titleIndex[23]], checkSpecialChar);

            // 解析属性25
            if (titleIndex[24] > -1)
                data.OpenPanelName = LJStringConverter.StringToString(segments[titleIndex[24]], checkSpecialChar);

            // 解析属性26
            if (titleIndex[25] > -1)
                data.CompleteID = LJStringConverter.StringToString(segments[titleIndex[25]], checkSpecialChar);
            
             // 解析属性27
            if (titleIndex[26] > -1)
                data.Step = LJStringConverter.StringToValue<int>(segments[titleIndex[26]]);

            // No field is checked after conversion, so a row that matches none of the known
            // columns comes back with all defaults and Key 0.
            return data;
        }
    }
}
