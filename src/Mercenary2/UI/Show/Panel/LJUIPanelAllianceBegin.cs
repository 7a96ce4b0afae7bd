/*
 * Runs the alliance entry panel, which has three tabs: a list of alliances to join, a form to
 * create one, and a search by numeric id. IntialValues looks up the widgets, registers a change
 * handler and builds one row wrapper per slot in the master table. Show then queries player and
 * alliance data, and FillData runs only after both answers have arrived. The join, create and
 * search buttons send operations on the same data id that the change handler watches, and
 * OnDataChange handles their results by filling the search result, showing messages or asking the
 * parent to switch panels. Destroy unregisters the handler and releases the wrappers, but it waits
 * until scaling is done.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelAllianceBegin : LJUIPanel
	{
		public const string BtnQuitEvent = "BtnQuitEvent";
		/// <summary>
		/// Sent to the parent after a create result arrives and after a join whose type lets the
		/// player in at once.
		/// </summary>
		public const string ShowAllianceMain = "ShowAllianceMain";
		/// <summary>
		/// Sent when the sign button on the create tab is clicked.
		/// </summary>
		public const string ChangeAllianceIconEvent = "ChangeAllianceIconEvent";

		private Transform _trsJoin;

		private Transform _trsCreate;

		private Transform _trsFind;

		private LJUIButton _btnQuit;

		private LJUITab _tabGroup;

		private LJUIScrollist _scrollListJoinTab;

		private LJUILabel _noAlliance;

		/// <summary>
		/// Starts at 0, the join tab, which matches the visibility that IntialValues sets.
		/// </summary>
		private int _selectedTabIndex;

		/// <summary>
		/// Row i belongs to the scroll item "Item"+i, and its join button carries i as userData.
		/// </summary>
		private List<JoinAllianceWrapper> _listAllianceWrapper = new List<JoinAllianceWrapper>();

		private LJDtAllianceMasterTab _allianceMasterTab;

		private LJDtAlliance _DtAlliance;

		private LJDtPlayerMe _playerme;

		private CreatAllianceWrapper _creatAllianceWrapper = new CreatAllianceWrapper();

		private FindAllianceWrapper _findAllianceWrapper = new FindAllianceWrapper();

		/// <summary>
		/// The logo sent with a create request. Each Show resets it to the first shown icon, and
		/// SetCreatIconId replaces it.
		/// </summary>
		private int _NowIconId;

		public LJUIPanelAllianceBegin(int id) : base(id)
		{
		}

		/// <summary>
		/// Creates AllianceInfoNumber scroll items and wraps each one. With 3 slots it makes Item0,
		/// Item1 and Item2, whose buttons carry "0", "1" and "2". Rows start hidden and only appear
		/// once FillData fills them.
		/// </summary>
		private void FindJoinTabWrapper()
		{
			int num = _allianceMasterTab.AllianceInfoNumber;
			_scrollListJoinTab.CreateItems(num, "Item");

			for(int i = 0; i < num; i++)
			{
				string text = "Item" + i;
				JoinAllianceWrapper joinAllianceWrapper = new JoinAllianceWrapper();
				// The row object is searched under the whole panel, while its widgets are searched
				// inside the scroll list.
				joinAllianceWrapper.go = FindChild(text, cachedTransform, false).gameObject;
				joinAllianceWrapper.labelAllianceDesc = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelDesc");
				joinAllianceWrapper.labelAllianceMemberNum = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelNumber");
				joinAllianceWrapper.labelAllianceName = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelArmyName");
				joinAllianceWrapper.labelJoinBtn = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelJoinControl");
				joinAllianceWrapper.labelJoinLimitLevel = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelLimitValue");
				joinAllianceWrapper.labelJoinLimit = _scrollListJoinTab.FindWidget<LJUILabel>(text, "LJUILabelLimit");
				joinAllianceWrapper.imgAllianceIcon = _scrollListJoinTab.FindWidget<LJUIImage>(text, "LJUIImageEquipIcon");
				joinAllianceWrapper.btnJoin = _scrollListJoinTab.FindWidget<LJUIButton>(text, "LJUIButtonJoin");
				// OnJoinAllianceBtnClick parses this index back to pick the matching entry from
				// GetAllianceInfos.
				joinAllianceWrapper.btnJoin.userData = i.ToString();
				joinAllianceWrapper.btnJoin.AddMsgHandler(OnJoinAllianceBtnClick);
				_listAllianceWrapper.Add(joinAllianceWrapper);
				joinAllianceWrapper.go.SetActive(false);
			}
		}

		/// <summary>
		/// Every create tab widget is searched only under _trsCreate, so the same names on other
		/// tabs are not picked up.
		/// </summary>
		private void FindCreatTabWrapper()
		{
			_creatAllianceWrapper.labelCreatAllianceCost = this.FindWidget<LJUILabel>("LJUILabelSpendValue", _trsCreate, false);
			_creatAllianceWrapper.inputAllianceName = this.FindWidget<LJUIInput>("LJUIInputAllianceID", _trsCreate, false);
			_creatAllianceWrapper.btnChangeAllianceIcon = this.FindWidget<LJUIButton>("LJUIButtonSelectSign", _trsCreate, false);
			_creatAllianceWrapper.btnCreatAlliance = this.FindWidget<LJUIButton>("LJUIButtonCreate", _trsCreate, false);
			_creatAllianceWrapper.imgIcon = this.FindWidget<LJUIImage>("LJUIImageSignIcon", _trsCreate, false);
			_creatAllianceWrapper.trsInput = FindChild("LJUIInputAllianceID", _trsCreate, false);
			_creatAllianceWrapper.btnChangeAllianceIcon.AddMsgHandler(OnChangeAllianceIconBtnClick);
			_creatAllianceWrapper.btnCreatAlliance.AddMsgHandler(OnCreatAllianceBtnClick);
		}

		/// <summary>
		/// The info button stays hidden until a search result fills this wrapper.
		/// </summary>
		private void FindFindingTabWrapper()
		{
			_findAllianceWrapper.inputAllianceName = this.FindWidget<LJUIInput>("LJUIInputAllianceID", _trsFind, false);
			_findAllianceWrapper.btnFind = this.FindWidget<LJUIButton>("LJUIButtonFindControl", _trsFind, false);
			_findAllianceWrapper.btnAllianceInfo = this.FindWidget<LJUIButton>("LJUIButtonAlliance", _trsFind, false);
			_findAllianceWrapper.labelAllianceDesc = this.FindWidget<LJUILabel>("LJUILabelDesc", _trsFind, false);
			_findAllianceWrapper.labelAllianceMemberNum = this.FindWidget<LJUILabel>("LJUILabelNumber", _trsFind, false);
			_findAllianceWrapper.labelAllianceName = this.FindWidget<LJUILabel>("LJUILabelArmyName", _trsFind, false);
			_findAllianceWrapper.labelJoinBtn = this.FindWidget<LJUILabel>("LJUILabelJoinControl", _trsFind, false);
			_findAllianceWrapper.labelJoinLimitLevel = this.FindWidget<LJUILabel>("LJUILabelLimitValue", _trsFind, false);
			_findAllianceWrapper.imgAllianceIcon = this.FindWidget<LJUIImage>("LJUIImageEquipIcon", _trsFind, false);
			_findAllianceWrapper.btnJoin = this.FindWidget<LJUIButton>("LJUIButtonJoin", _trsFind, false);
			_findAllianceWrapper.btnJoin.AddMsgHandler(OnJoinFindingAllianceClick);
			_findAllianceWrapper.btnAllianceInfo.Visible = false;
			_findAllianceWrapper.btnFind.AddMsgHandler(OnFindAllianceBtnClick);
		}

		/// <summary>
		/// Order matters here. The tab transforms are found before the wrappers use them, and the
		/// master tab must be loaded before FindJoinTabWrapper reads AllianceInfoNumber to decide
		/// how many rows to build.
		/// </summary>
		public override void IntialValues()
		{
			_trsJoin = FindChild("LJUIScrollPanelActiveList", cachedTransform, false);
			_trsCreate = FindChild("LJUICreate", cachedTransform, false);
			_trsFind = FindChild("LJUIFind", cachedTransform, false);
			_btnQuit = this.FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
			_tabGroup = this.FindWidget<LJUITab>("LJUIAlliance", (UnityEngine.Transform)null, true);
			_scrollListJoinTab = this.FindWidget<LJUIScrollist>("ScrollPanel", (UnityEngine.Transform)null, true);
			_noAlliance = FindWidget<LJUILabel>("LJUILabelNoAlliance", (UnityEngine.Transform)null, true);
			_btnQuit.AddMsgHandler(OnClickQuitBtn);
			// Selects _selectedTabIndex, which is 0 on first use, so the join tab is active below.
			_tabGroup.SelectTab(_selectedTabIndex);
			_tabGroup.AddMsgHandler(OnTabChange);
			UIUtils.SetActive(_trsJoin.gameObject, true);
			UIUtils.SetActive(_trsCreate.gameObject, false);
			UIUtils.SetActive(_trsFind.gameObject, false);
			_allianceMasterTab = LJUIUtils.Instance.GetAllianceMasterTab();
			// The matching removal happens in Destroy, so this handler lives as long as the panel.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(195, OnDataChange));
			FindJoinTabWrapper();
			FindCreatTabWrapper();
			FindFindingTabWrapper();
		}

		/// <summary>
		/// Stops if the base panel refuses to show. Otherwise it refreshes the icon list, resets
		/// the create icon to its first entry (which needs a non-empty list), and sends both
		/// queries so their answers reach OnDataQuery.
		/// </summary>
		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if(!base.Show(arg))
				return false;
			
			LJUIDataAlliance.Instance.GetIcons();
			_NowIconId = LJUIDataAlliance.Instance.IconListShow[0];
			
			// request.
			LJDtAlliance.QPAllianceBefor param = new LJDtAlliance.QPAllianceBefor();
			// Asks for a fresh alliance list instead of whatever was held before.
			param.Refresh = true;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayer.QPBase()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(195, OnDataQuery, param));
			return true;
		}

		/// <summary>
		/// While scaling is unfinished, this only sets delayDestroy and returns, so nothing below
		/// is released on that call.
		/// </summary>
		public override void Destroy()
		{
			if(!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtDelChangeHandler(195, OnDataChange));
			_trsJoin = null;
			_trsCreate = null;
			_trsFind = null;
			_btnQuit = null;
			_tabGroup = null;
			_scrollListJoinTab = null;
			_noAlliance = null;
			// Each row's Release destroys its icon image before the list is dropped.
			if(_listAllianceWrapper != null)
			{
				for(int i = 0; i < _listAllianceWrapper.Count; i++)
				{
					_listAllianceWrapper[i].Release();
					_listAllianceWrapper[i] = null;
				}
				_listAllianceWrapper.Clear();
				_listAllianceWrapper = null;
			}
			if(_creatAllianceWrapper != null)
			{
				_creatAllianceWrapper.Release();
				_creatAllianceWrapper = null;
			}
			if(_findAllianceWrapper != null)
			{
				_findAllianceWrapper.Release();
				_findAllianceWrapper = null;
			}
			_allianceMasterTab = null;
			_DtAlliance = null;
			_playerme = null;
			base.Destroy();
		}

		/// <summary>
		/// Keeps whichever data type arrived. FillData waits until both are non-null, so the order
		/// of the two answers does not matter, and any later answer fills the panel again.
		/// </summary>
		private void OnDataQuery(LJData data)
		{
			if(data is LJDtAlliance)
			{
				_DtAlliance = data as LJDtAlliance;
			}
			if(data is LJDtPlayerMe)
			{
				_playerme = data as LJDtPlayerMe;
			}
			if(_DtAlliance != null && _playerme != null)
			{
				FillData();
			}
		}

		/// <summary>
		/// Only alliance data is handled, and each change param is processed in list order.
		/// </summary>
		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			if(data is LJDtAlliance)
			{
				for(int i = 0; i < changeParams.Count; i++)
				{
					LJDtOperationParam param = changeParams[i];
					if(param is LJDtAlliance.OPAllianceCreateRes)
					{
						// A create result shows message 57 and asks the parent to open the
						// alliance main panel.
						LJUIUtils.Instance.ShowUIErrorInfo(57, string.Empty);
						SendMessage(ShowAllianceMain);
					}
					else if(param is LJDtAlliance.OPAllianceSearchRes)
					{
						LJDtAlliance.OPAllianceSearchRes searchRes = param as LJDtAlliance.OPAllianceSearchRes;
						LJAllianceInfo allianceinfo = searchRes.Res.AllianceInfo;
						// Unlike the join rows, which get the player level as the last argument,
						// the search result passes the alliance id so that the find tab's join
						// button can use it.
						_findAllianceWrapper.FillData(allianceinfo.LogoId, allianceinfo.Name,
							allianceinfo.Number, allianceinfo.JoinLevel.ToString(), allianceinfo.Manifesto,
							allianceinfo.AllianceType, _allianceMasterTab.MaxNumber, allianceinfo.Id);
					}
					else if(param is LJDtAlliance.OPAllianceJoinRes)
					{
						LJDtAlliance.OPAllianceJoinRes joinRes = param as LJDtAlliance.OPAllianceJoinRes;
						// Type All joins at once, so the main panel is requested now. Type Request
						// only shows message 49. Any other type is ignored.
						if(joinRes.Res.JoinType == LJAllianceSettingType.All)
						{
							// The success message is shown 0.3 seconds later, after
							// ShowAllianceMain has already been sent.
							LJBhvDelaySystem.Instance.DelayTime(DelayShowSucceedJoinErr, 0.3f);
							SendMessage(ShowAllianceMain);
						}
						else if(joinRes.Res.JoinType == LJAllianceSettingType.Request)
						{
							LJUIUtils.Instance.ShowUIErrorInfo(49, string.Empty);
						}
					}
				}
			}
		}

		private void DelayShowSucceedJoinErr()
		{
			LJUIUtils.Instance.ShowUIErrorInfo(63, string.Empty);
		}

		/// <summary>
		/// Hides the previous search info, fills one row per alliance, switches the empty label,
		/// lays out the table again and writes the create cost and icon. Row i is filled from entry
		/// i, so the list must not hold more entries than the AllianceInfoNumber rows that were
		/// built. Rows past the list count keep their earlier state.
		/// </summary>
		private void FillData()
		{
			_findAllianceWrapper.Hide();
			List<LJAllianceInfo> allinfo = _DtAlliance.GetAllianceInfos();
			if(allinfo != null && allinfo.Count != 0)
			{
				for(int i = 0; i < allinfo.Count; i++)
				{
					LJAllianceInfo allianceinfo = allinfo[i];
					_listAllianceWrapper[i].FillData(allianceinfo.LogoId, allianceinfo.Name,
						allianceinfo.Number, allianceinfo.JoinLevel.ToString(), allianceinfo.Manifesto, allianceinfo.AllianceType, _allianceMasterTab.MaxNumber, _playerme.Level);
				}
				_noAlliance.Visible = false;
			}
			else
			{
				_noAlliance.Visible = true;
			}

			// Runs after the rows are shown or hidden, so the table positions only the active
			// rows.
			ResetNGUITable("ScrollPanel");
			_creatAllianceWrapper.FillCreatCost(_allianceMasterTab.CreateAllianceSpend, _NowIconId);
		}

		private void OnClickQuitBtn(object data)
		{
			// Uses the same bound that built the rows, so every row is hidden before the panel is
			// asked to close.
			for(int i = 0; i < _allianceMasterTab.AllianceInfoNumber; i++)
			{
				_listAllianceWrapper[i].Hide();
			}
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.LJUIPanelAllianceBegin));
		}

		/// <summary>
		/// Reacts only to a real change of index, so selecting the current tab again does nothing.
		/// </summary>
		private void OnTabChange(object obj)
		{
			LJUITab tab = (LJUITab)obj;
			int index = tab.GetSelectedIndex();
			if(_selectedTabIndex != index)
			{
				_selectedTabIndex = index;
				OnSelectTab(_selectedTabIndex);
			}
		}

		/// <summary>
		/// Index 0 shows join, 1 shows create and 2 shows find. Any other index leaves visibility
		/// unchanged.
		/// </summary>
		private void OnSelectTab(int tabIndex)
		{
			if(tabIndex == 0)
			{
				UIUtils.SetActive(_trsJoin.gameObject, true);
				UIUtils.SetActive(_trsCreate.gameObject, false);
				UIUtils.SetActive(_trsFind.gameObject, false);
			}
			if(tabIndex == 1)
			{
				UIUtils.SetActive(_trsJoin.gameObject, false);
				UIUtils.SetActive(_trsCreate.gameObject, true);
				UIUtils.SetActive(_trsFind.gameObject, false);
			}
			if(tabIndex == 2)
			{
				UIUtils.SetActive(_trsJoin.gameObject, false);
				UIUtils.SetActive(_trsCreate.gameObject, false);
				UIUtils.SetActive(_trsFind.gameObject, true);
				// Entering the find tab hides the info button of any earlier result.
				_findAllianceWrapper.Hide();
			}
		}

		/// <summary>
		/// Uses the AllianceId stored by the last search fill, which is 0 if no search has filled
		/// it yet.
		/// </summary>
		private void OnJoinFindingAllianceClick(object obj)
		{
			LJDtAlliance.OPAllianceJoin param = new LJDtAlliance.OPAllianceJoin();
			param.AllianceId = _findAllianceWrapper.AllianceId;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtOperation(195, param));
		}

		/// <summary>
		/// The index comes from the button's userData. It is checked against the current list, so
		/// with 2 entries a click carrying "2" sends nothing.
		/// </summary>
		private void OnJoinAllianceBtnClick(object obj)
		{
			LJUIButton clickBtn = (LJUIButton)obj;
			int id = int.Parse(clickBtn.userData);
			if(id < 0 || id >= _DtAlliance.GetAllianceInfos().Count)
			{
				return;
			}
			LJDtAlliance.OPAllianceJoin param = new LJDtAlliance.OPAllianceJoin();
			param.AllianceId = _DtAlliance.GetAllianceInfos()[id].Id;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtOperation(195, param));
		}

		private void OnChangeAllianceIconBtnClick(object obj)
		{
			SendMessage(ChangeAllianceIconEvent);
		}

		/// <summary>
		/// Returns true when the name is rejected, after showing why: 48 for a null or empty name,
		/// 51 for a space, and 51 for a bad word. Only the ' ' character counts as a space.
		/// </summary>
		private bool CheckAllianceName(string name)
		{
			if(name == null || name.Length == 0)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(48, string.Empty);
				return true;
			}
			for(int i = 0; i < name.Length; i++)
			{
				if(name[i].Equals(' '))
				{
					LJUIUtils.Instance.ShowUIErrorInfo(51, string.Empty);
					return true;
				}
			}
			bool ret = false;
			// Only the out flag is used, and the replaced text that comes back is thrown away.
			LJUIDataChatWorldsReplace.Instance.ReplaceBadWord(name, out ret);
			if(ret)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(51, string.Empty);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks diamonds against the cost, which is parsed from a string, then the name rules,
		/// then the length, and opens the confirmation dialog only if all of them pass. A rejected
		/// name clears the input, but a name that is too long does not. With NameLength 8, a
		/// 9-character name shows 135.
		/// </summary>
		private void OnCreatAllianceBtnClick(object obj)
		{
			if(_playerme.Diamond < int.Parse(_allianceMasterTab.CreateAllianceSpend))
			{
				LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"),
					LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
					DialogStyle.OK_CLOSE, OnCallBackDialogLackDiamond);
				return;
			}
			string name = _creatAllianceWrapper.inputAllianceName.GetText();
			if(CheckAllianceName(name))
			{
				_creatAllianceWrapper.inputAllianceName.ClearText();
				return;
			}
			if(name.Length > _allianceMasterTab.NameLength)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(135, string.Empty);
				return;
			}
			LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("IsCreatAlliance"),
				LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
				DialogStyle.OK_CLOSE, OnCallBackDialogCheck);
		}

		/// <summary>
		/// Nothing happens unless the dialog returned Ok. The name is read from the input again at
		/// confirm time, and the input is cleared after the request is sent. The result comes back
		/// as OPAllianceCreateRes in OnDataChange.
		/// </summary>
		private void OnCallBackDialogCheck(object obj)
		{
			if(LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJTalkingDataShareSdkScript.Instance.OnPurchase("Diamond-创建公会", 1, 1000);
				LJDtAlliance.OPAllianceCreate param = new LJDtAlliance.OPAllianceCreate();
				param.Name = _creatAllianceWrapper.inputAllianceName.GetText();
				param.LogoId = _NowIconId;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtOperation(195, param));
				_creatAllianceWrapper.inputAllianceName.ClearText();
			}
		}

		/// <summary>
		/// On Ok, opens the recharge panel as a modal that does not close automatically.
		/// </summary>
		private void OnCallBackDialogLackDiamond(object obj)
		{
			if(LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = false;
				LJGame.Instance.SendMessage(this, MsgTarget.UI,
					new LJMsgUIShow((byte)LJUIDefine.PanelId.LJUIPanelRecharge, arg));
			}
		}

		/// <summary>
		/// The text must parse as an int and is sent as an alliance id, so "1024" searches id 1024
		/// while "abc" shows message 79. The input is cleared in both cases.
		/// </summary>
		private void OnFindAllianceBtnClick(object obj)
		{
			string allianceName = _findAllianceWrapper.inputAllianceName.GetText();
			int id = 0;
			if(int.TryParse(allianceName, out id))
			{
				LJDtAlliance.OPAllianceSearch param = new LJDtAlliance.OPAllianceSearch();
				param.AllianceId = id;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtOperation(195, param));
			}
			else
			{
				LJUIUtils.Instance.ShowUIErrorInfo(79, string.Empty);
			}
			_findAllianceWrapper.inputAllianceName.ClearText();
		}

		/// <summary>
		/// Holds the widgets of one join list row.
		/// </summary>
		private class JoinAllianceWrapper
		{
			public GameObject go;
			public LJUIImage imgAllianceIcon;
			public LJUILabel labelAllianceName;
			public LJUILabel labelAllianceMemberNum;
			public LJUILabel labelJoinLimit;
			public LJUILabel labelJoinLimitLevel;
			public LJUILabel labelLimit;
			public LJUILabel labelAllianceDesc;
			public LJUILabel labelJoinBtn;
			public LJUIButton btnJoin;

			public JoinAllianceWrapper() {}

			/// <summary>
			/// A zero icon or member count, or a null string, skips that widget so it keeps its
			/// earlier text. The join level string is parsed with int.Parse and compared with
			/// teamLevel. With teamLevel 10 and a limit of "15", both limit labels turn red
			/// (204/255, 0, 0); at 15 or above they turn green.
			/// </summary>
			public void FillData(int iconId, string allianceName,
				int allianceMemberNum, string allianceJoinLimitLevel, string allianceDesc, LJAllianceSettingType type, int maxNum, int teamLevel)
			{
				go.SetActive(true);
				btnJoin.SetEnable(true);
				btnJoin.Visible = true;
				if(iconId != 0)
				{
					imgAllianceIcon.SetIcon(iconId);
				}
				if(allianceName != null)
				{
					labelAllianceName.SetText(allianceName);
				}
				if(allianceMemberNum != 0)
				{
					labelAllianceMemberNum.SetText(allianceMemberNum.ToString());
				}
				if(allianceJoinLimitLevel != null)
				{
					labelJoinLimitLevel.SetText(allianceJoinLimitLevel);
					if(teamLevel < int.Parse(allianceJoinLimitLevel))
					{
						labelJoinLimitLevel.SetColor(new Color(204f / 255f, 0, 0));
						labelJoinLimit.SetColor(new Color(204f / 255f, 0, 0));
					}
					else
					{
						labelJoinLimitLevel.SetColor(new Color(0, 153f / 255f, 0));
						labelJoinLimit.SetColor(new Color(0, 153f / 255f, 0));
					}
				}
				if(allianceDesc != null)
				{
					labelAllianceDesc.SetText(allianceDesc);
				}
				// A full alliance, or one that accepts no members, hides the join button. The
				// button is enabled and made visible again at the start of the next fill.
				if(allianceMemberNum >= maxNum || type == LJAllianceSettingType.No)
				{
					btnJoin.Visible = false;
					return;
				}
				// Only All and Request give the button a caption. Any other type hides it and logs
				// an error.
				if(type == LJAllianceSettingType.All)
				{
					labelJoinBtn.SetTextByKeyWord("JoinAllianceNow", string.Empty, string.Empty);
				}
				else if(type == LJAllianceSettingType.Request)
				{
					labelJoinBtn.SetTextByKeyWord("ApplyForJoinAlliance", string.Empty, string.Empty);
				}
				else
				{
					btnJoin.Visible = false;
					Debug.LogError("server alliance type wrong!!!");
				}
			}

			public void Hide()
			{
				go.SetActive(false);
			}

			/// <summary>
			/// Only the icon image is destroyed here, and the other references are just dropped.
			/// </summary>
			public void Release()
			{
				this.go = null;
				if(this.imgAllianceIcon != null)
				{
					this.imgAllianceIcon.Destroy();
					this.imgAllianceIcon = null;
				}
				this.labelAllianceName = null;
				this.labelAllianceMemberNum = null;
				this.labelJoinLimitLevel = null;
				this.labelJoinLimit = null;
				this.labelAllianceDesc = null;
				this.labelJoinBtn = null;
				this.btnJoin = null;
			}
		}

		/// <summary>
		/// Holds the create tab widgets.
		/// </summary>
		private class CreatAllianceWrapper
		{
			public LJUIInput inputAllianceName;
			public Transform trsInput;
			public LJUIButton btnChangeAllianceIcon;
			public LJUIButton btnCreatAlliance;
			public LJUILabel labelCreatAllianceCost;
			public LJUIImage imgIcon;

			public CreatAllianceWrapper() {}

			/// <summary>
			/// A null cost or a zero icon leaves the shown value unchanged.
			/// </summary>
			public void FillCreatCost(string CreatCost, int iconId)
			{
				if(CreatCost != null)
				{
					labelCreatAllianceCost.SetText(CreatCost);
				}
				if(iconId != 0)
				{
					imgIcon.SetIcon(iconId);
				}
			}

			public void FillCreatIcon(int iconId)
			{
				if(iconId != 0)
				{
					imgIcon.SetIcon(iconId);
				}
			}

			public void Release()
			{
				this.inputAllianceName = null;
				this.trsInput = null;
				this.btnChangeAllianceIcon = null;
				this.btnCreatAlliance = null;
				this.labelCreatAllianceCost = null;
				if(this.imgIcon != null)
				{
					this.imgIcon.Destroy();
					this.imgIcon = null;
				}
			}
		}

		/// <summary>
		/// Holds the find tab widgets plus AllianceId, the alliance from the last search that the
		/// join button will request.
		/// </summary>
		private class FindAllianceWrapper
		{
			public LJUIInput inputAllianceName;
			public LJUIImage imgAllianceIcon;
			public LJUILabel labelAllianceName;
			public LJUILabel labelAllianceMemberNum;
			public LJUILabel labelJoinLimitLevel;
			public LJUILabel labelAllianceDesc;
			public LJUILabel labelJoinBtn;
			public LJUIButton btnJoin;
			public LJUIButton btnFind;
			public LJUIButton btnAllianceInfo;
			public int AllianceId;

			public FindAllianceWrapper() {}

			/// <summary>
			/// Follows the same skip and button rules as the join row but does no level coloring.
			/// It stores allianceId and shows the info button again, which Hide had hidden.
			/// </summary>
			public void FillData(int iconId, string allianceName, int allianceMemberNum,
				string allianceJoinLimitLevel, string allianceDesc, LJAllianceSettingType type, int maxNum, int allianceId)
			{
				AllianceId = allianceId;
				btnAllianceInfo.Visible = true;
				btnJoin.Visible = true;
				if(iconId != 0)
				{
					imgAllianceIcon.SetIcon(iconId);
				}
				if(allianceName != null)
				{
					labelAllianceName.SetText(allianceName);
				}
				if(allianceMemberNum != 0)
				{
					labelAllianceMemberNum.SetText(allianceMemberNum.ToString());
				}
				if(allianceJoinLimitLevel != null)
				{
					labelJoinLimitLevel.SetText(allianceJoinLimitLevel);
				}
				if(allianceDesc != null)
				{
					labelAllianceDesc.SetText(allianceDesc);
				}
				if(allianceMemberNum >= maxNum || type == LJAllianceSettingType.No)
				{
					btnJoin.Visible = false;
					return;
				}
				if(type == LJAllianceSettingType.All)
				{
					labelJoinBtn.SetTextByKeyWord("JoinAllianceNow", string.Empty, string.Empty);
				}
				else if(type == LJAllianceSettingType.Request)
				{
					labelJoinBtn.SetTextByKeyWord("ApplyForJoinAlliance", string.Empty, string.Empty);
				}
				else
				{
					btnJoin.Visible = false;
					Debug.LogError("server alliance type wrong!!!");
				}
			}

			/// <summary>
			/// Only the info button is hidden, and the labels keep the last result.
			/// </summary>
			public void Hide()
			{
				btnAllianceInfo.Visible = false;
			}

			public void Release()
			{
				this.inputAllianceName = null;
				if(this.imgAllianceIcon != null)
				{
					this.imgAllianceIcon.Destroy();
					this.imgAllianceIcon = null;
				}
				this.labelAllianceName = null;
				this.labelAllianceMemberNum = null;
				this.labelJoinLimitLevel = null;
				this.labelAllianceDesc = null;
				this.labelJoinBtn = null;
				this.btnJoin = null;
				this.btnFind = null;
				this.btnAllianceInfo = null;
			}
		}

		/// <summary>
		/// A zero id is ignored. Any other id becomes the logo for the next create request until
		/// Show resets it.
		/// </summary>
		public void SetCreatIconId(int id)
		{
			if(id == 0)
			{
				return;
			}
			_NowIconId = id;
			_creatAllianceWrapper.FillCreatIcon(_NowIconId);
		}
	}
}
