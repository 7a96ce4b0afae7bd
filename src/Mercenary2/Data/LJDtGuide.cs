/*
 * Parameter types for guide data. OPGuide asks LJPDtGuide to show a guide panel, or with id -1 to
 * hide it. QPGuide sends finished-guide ids to the server, and QPGuideRes brings back the reply.
 */
using Cymevel.Mercenary2.Data.ProtectedData;

namespace Cymevel.Mercenary2.Data
{
	public class LJDtGuide : LJData
	{
		public LJDtGuide()
		{
		}

        public class OPGuide : LJDtOperationParam
        {
            public int guideId;
        }

        public class OPGuideNotice : LJDtOperationParam
        {
            public int guideId;
        }

        public class QPGuide : LJDtQueryParam
		{
			public string guideStr;

			public QPGuide(string guideList)
			{
				this.guideStr = guideList;
			}
		}

        public class QPGuideRes : LJDtOperationParam
        {
			public QPGuideRes()
			{
			}

			public Mercenary2.Data.Net.LJNetResGuideFinish Res { get; set; }
		}

		/// <summary>
		/// Set from the GuideIds of the server reply carried by QPGuideRes.
		/// </summary>
		public string curFinishGuide { get; set; }
		
	}
}
