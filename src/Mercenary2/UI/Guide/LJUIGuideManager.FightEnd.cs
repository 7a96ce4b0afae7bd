using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Guide
{
public partial class LJUIGuideManager
{
	/// <summary>
	/// 战斗结束: finishes each guide not yet done whose over condition is the end of a fight in
	/// this mission ("2,missionId").
	/// </summary>
	private void OnFightEnd(LJMsgGuideOnFightEnd arg)
	{
		if (guideTriggerCfg == null)
		{
			return;
		}
		foreach (int guideId in guideTriggerCfg.GetTabKeys())
		{
			LJDtGuideTriggerTab cfg = GetGuideCfgTab(guideId);
			if (cfg == null || doneGuideList.Contains(guideId))
			{
				continue;
			}
			List<int> overValueList = LJStringConverter.StringToList<int>(cfg.OverCondition, ',');
			if (overValueList.Count < 2 || overValueList[0] != (int)GuideOverType.OnFightEnd)
			{
				continue;
			}
			if (checkGuideCanFinish(guideId, arg.missionId, GuideOverType.OnFightEnd))
			{
				OnGuideFinish(new LJMsgGuideFinish(guideId));
			}
		}
	}

	/// <summary>
	/// 通知服务器引导完成: sends every guide done so far, joined with '|', as the guide data's
	/// query; the answer updates the list of guides that are over.
	/// </summary>
	private void sendFinishGuideToServer(int guideId)
	{
		string guideStr = string.Join("|", doneGuideList.ConvertAll(id => id.ToString()).ToArray());
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtGuide, OnGuideResult, new LJDtGuide.QPGuide(guideStr)));
	}
}
}
