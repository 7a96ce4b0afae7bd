/*
 * Alliance worship panel whose setup, data reply handler and fill step have empty bodies, so
 * showing it only runs the base panel's Show.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceWorship : LJUIPanel
    {
        public const string BtnManagerEvent = "BtnManagerEvent";

        public LJUIButton _btnManager;

        public LJUIPanelAllianceWorship(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
		}

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
			// Returns false when the base panel refuses to show and true otherwise, with no data
			// query sent.
			if (base.Show(arg) == false)
			{
				return false;
			}
			return true;
		}

                private void OnDataQuery(LJData data)
		{
        }

		private void FillData()
		{
		}
    }
}
