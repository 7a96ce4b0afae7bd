using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 剧情数据: 播放剧情的请求, 变化处理器收到要播放的剧情Id.
    /// </summary>
    public abstract class LJDtStory : LJData
    {
        /// <summary>
        /// 播放剧情
        /// </summary>
        public class OPStory : LJDtOperationParam
        {
            public int id;
        }

        /// <summary>
        /// 通知: 播放该剧情
        /// </summary>
        public class OPStoryNotice : LJDtOperationParam
        {
            public int id;
        }

        /// <summary>
        /// 服务器对剧情完成的回应
        /// </summary>
        public class QPStoryRes : LJDtOperationParam
        {
            public LJNetResStoryFinish Res { get; set; }
        }
    }
}
