/*
 * Shows the local player's arena battle records in a fixed pool of ten list rows. OnPanelShow
 * sends two data queries, and OnDataQuery keeps each reply as arena data or local-player data
 * depending on its type. Once both are held, it may raise a new-record notice in the player
 * settings and then calls FillData. FillData walks the records from newest to oldest and fills
 * rows in order with the opponent's details, the result and a relative time. Clicking a row stores
 * that row's record index in LJUIDataArena and opens panel 57.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaRecord : LJUIPanel
    {
		/// <summary>
		/// Number of rows created by the scroll list and wrapped in IntialValues; FillData writes
		/// into these rows by position.
		/// </summary>
		private const int ItemCount = 10;
	    private const string ItemName = "LJUIButtonRecordList";
	    /// <summary>
	    /// Holds the widgets of one list row, plus the record it currently shows, so a click on the
	    /// row can be mapped back to a record.
	    /// </summary>
	    private class RecordPlayerWrapper
	    {
		    /// <summary>
		    /// Index into _dtArena.RecordData, not the row position; OnClickBtnShare reads it.
		    /// </summary>
		    public int RecordIndex;
		    public string PlayerId;
		    public GameObject Go;
		    public LJUILabel LabelPlayerLevel;
		    public LJUILabel LabelPlayerName;
		    public LJUILabel LabelRankNum;
		    public LJUILabel LabelFightTime;
		    public LJUIImage ImgPhoto;
		    public LJUIImage ImgSide;
		    public LJUIImage ImgWin;
		    public LJUIImage ImgLose;
		    public LJUIImage ImgRankUp;
		    public LJUIImage ImgRankDown;

		    /// <summary>
		    /// Activates the row and sets each label or icon that was found; the VIP flag only
		    /// chooses the frame sprite. A win shows the win and rank-up images and hides the other
		    /// two, and a loss does the reverse.
		    /// </summary>
		    public void FillData(int recordIndex, string enemyPlayerId, bool enemyIsVip, int enemyPhotoId, int enemyPlayerLevel,
			    string enemyPlayerName, int rankNum, string fightTime,bool isWin)
		    {
				RecordIndex = recordIndex;
			    PlayerId = enemyPlayerId;
			    UIUtils.SetActive(Go,true);
			    if (LabelPlayerLevel!=null)
			    {
				    LabelPlayerLevel.SetText(enemyPlayerLevel.ToString());
					
			    }
			    if (LabelPlayerName!=null)
			    {
				    LabelPlayerName.SetText(enemyPlayerName);
			    }
			    if (LabelRankNum!=null)
			    {
				    LabelRankNum.SetText(rankNum.ToString());
			    }
			    if (LabelFightTime!=null)
			    {
				    LabelFightTime.SetText(fightTime);
			    }
				if (ImgPhoto!=null)
				{
					ImgPhoto.SetIcon(enemyPhotoId);
				}
				if (ImgSide!=null)
				{
					if (enemyIsVip)
					{
						ImgSide.SetSpriteByName("UINewIconVipSide");
					}
					else
					{
						ImgSide.SetSpriteByName("UINewIconHeroQuality1");
					}
				}
			    if (isWin)
			    {
				    ImgWin.Visible = true;
				    ImgLose.Visible = false;
				    ImgRankUp.Visible = true;
				    ImgRankDown.Visible = false;
			    }
			    else
			    {
					ImgWin.Visible = false;
					ImgLose.Visible = true;
					ImgRankUp.Visible = false;
					ImgRankDown.Visible = true;
			    }
		    }

			/// <summary>
			/// Only hides the row; RecordIndex and PlayerId keep their old values until FillData
			/// overwrites them.
			/// </summary>
			public void Clear()
			{
				UIUtils.SetActive(Go,false);

			}

			/// <summary>
			/// Labels are only dropped, while each image that was found is destroyed through its
			/// own Destroy before being nulled.
			/// </summary>
			public void Release()
			{
				Go = null;
				LabelPlayerLevel = null;
				LabelPlayerName = null;
				LabelRankNum = null;
				LabelFightTime = null;
				if (ImgPhoto!=null)
				{
					ImgPhoto.Destroy();
					ImgPhoto = null;	
				}
				if (ImgSide!=null)
				{
					ImgSide.Destroy();
					ImgSide = null;	
				}
				if (ImgWin!=null)
				{
					ImgWin.Destroy();
					ImgWin = null;	
				}
				if (ImgLose!=null)
				{
					ImgLose.Destroy();
					ImgLose = null;	
				}
				if (ImgRankUp!=null)
				{
					ImgRankUp.Destroy();
					ImgRankUp = null;	
				}
				if (ImgRankDown!=null)
				{
					ImgRankDown.Destroy();
					ImgRankDown = null;	
				}
			}

	    }

	    private LJUIScrollist _scrollList;
		private GameObject _scrollListGo;
		private List<RecordPlayerWrapper> _recordPlayers = new List<RecordPlayerWrapper>();

	    /// <summary>
	    /// Filled by OnDataQuery; FillData runs only when both fields are non-null.
	    /// </summary>
	    private LJDtArena _dtArena;
	    private LJDtPlayerMe _dtPlayerMe;

		public LJUIPanelArenaRecord(int id) : base(id)
        {
        }

        /// <summary>
        /// The list container stays hidden until FillData has data. Item names are ItemName plus
        /// the index, from "LJUIButtonRecordList0" to "LJUIButtonRecordList9", and each gets one
        /// wrapper added in index order.
        /// </summary>
        public override void IntialValues()
        {
			_scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
			_scrollListGo = FindChild("LJUIScrollPanelLevelUp", cachedTransform).gameObject;
	        UIUtils.SetActive(_scrollListGo,false);
	        _scrollList.CreateItems(ItemCount,ItemName);
	        for (int i = 0; i < ItemCount; i++)
	        {
		        string itemName = ItemName + i;
				RecordPlayerWrapper recordPlayer = new RecordPlayerWrapper();
		        recordPlayer.Go = FindChild(itemName, cachedTransform).gameObject;
				recordPlayer.LabelPlayerLevel = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelLevelInfo");
				recordPlayer.LabelPlayerName = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelArmyName");
				recordPlayer.LabelRankNum = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelChange");
				recordPlayer.LabelFightTime = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelFightTime");
				recordPlayer.ImgPhoto = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon");
				recordPlayer.ImgSide = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageQualityGray");
				recordPlayer.ImgWin = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageWin");
				recordPlayer.ImgLose = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageLose");
				recordPlayer.ImgRankUp = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageRankUp");
				recordPlayer.ImgRankDown = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageRankDown");

		        // Each row is itself a button whose userData holds its row position as text;
		        // OnClickBtnShare parses that text back into an index into _recordPlayers.
		        LJUIButton btnShare = FindWidget<LJUIButton>(itemName);
		        btnShare.userData = i.ToString();
		        btnShare.AddMsgHandler(OnClickBtnShare);
				_recordPlayers.Add(recordPlayer);
	        }
        }

        /// <summary>
        /// Both queries reply through OnDataQuery, and either reply may come first.
        /// </summary>
        public override void OnPanelShow()
        {
		    LJGame.Instance.SendMessage(this, MsgTarget.Data,
			    new LJMsgDtQuery(184,
				    OnDataQuery, new LJDtPlayer.QPHero()));

		    LJGame.Instance.SendMessage(this, MsgTarget.Data,
			    new LJMsgDtQuery(188,
				    OnDataQuery, new LJDtArena.QPArenaRecord()));
	    }

        /// <summary>
        /// While the panel's scaling is not done, it only sets delayDestroy and returns without
        /// releasing anything.
        /// </summary>
        public override void Destroy()
        {
			if (isScaleDone == false)
			{
				delayDestroy = true;
				return;
			}

	        _scrollList = null;
			_scrollListGo = null;
			_dtArena = null;
			_dtPlayerMe = null;
			if (null != _recordPlayers)
			{
				for (int i = 0; i < _recordPlayers.Count; i++)
				{
					_recordPlayers[i].Release();
					_recordPlayers[i] = null;
				}
				_recordPlayers.Clear();
				_recordPlayers = null;
			}
			base.Destroy();
        }

	    /// <summary>
	    /// Each reply replaces the matching field, so a later reply refills the rows using the
	    /// other data already stored.
	    /// </summary>
	    private void OnDataQuery(LJData data)
	    {
		    if (data is LJDtArena)
		    {
			    _dtArena = data as LJDtArena;
		    }
		    if (data is LJDtPlayerMe)
		    {
			    _dtPlayerMe = data as LJDtPlayerMe;
		    }
		    if (_dtArena != null && _dtPlayerMe != null)
		    {
				//战报数据
			    if (_dtArena.RecordData!=null && _dtArena.RecordData.Count!=0)
			    {
				    // The last element is treated as the newest record. The notice is raised only
				    // if its id differs from the saved ArenaRecordId and the local player was not
				    // its challenger. Saving the id keeps the same record from raising the notice
				    // again.
				    string newRecordId = _dtArena.RecordData[_dtArena.RecordData.Count - 1].Id;
				    if (
						newRecordId != LJPlayerSetting.Instance.ArenaRecordId &&
						_dtPlayerMe.CharId != _dtArena.RecordData[_dtArena.RecordData.Count - 1].ChalengerId
						)
				    {
					    LJPlayerSetting.Instance.ArenaRecordNotice = true;
					    LJPlayerSetting.Instance.ArenaRecordId = newRecordId;
				    }
			    }
				//FillData
				FillData();
		    }


	    }

		/// <summary>
		/// Every row is hidden first, so rows that no kept record reaches stay hidden.
		/// </summary>
		private void FillData()
		{
			string charId = _dtPlayerMe.CharId;
			for (int i = 0; i < _recordPlayers.Count; i++)
			{
				_recordPlayers[i].Clear();
			}
		    int posIndex = 0;
			// Runs from newest to oldest, and posIndex moves on only for records that are shown.
			// With records 0, 1 and 2, where record 1 has an empty id, record 2 goes to row 0 and
			// record 0 to row 1.
			for (int i = _dtArena.RecordData.Count-1; i >= 0; i--)
			{
				int recordIndex = i;
				LJArenaRecordInfo record = _dtArena.RecordData[recordIndex];
				if (string.IsNullOrEmpty(record.ChalengerId)
					|| string.IsNullOrEmpty(record.DefenderId))
				{
					continue;
				}
				string otherId;
			    string otherName;
			    int otherIcon;
			    int otherLevel;
			    bool otherIsVip;
			    int otherRank;
				if (charId == record.ChalengerId)
				{
					//我是进攻者
					otherId = record.DefenderId;
					otherName = record.DefenderName;
					otherIcon = record.DefenderIcon;
					otherLevel = record.DefenderLevel;
					otherIsVip = record.DefenderVip != LJVipRankEnum.None;
					// The rank shown is the local player's own rank in the record (ChallengerRank
					// here, DefenderRank in the other branch), not the opponent's rank.
					otherRank = record.ChallengerRank;
				}
				else if (charId == record.DefenderId)
				{
					//我是防御者
					otherId = record.ChalengerId;
					otherName = record.ChalengerName;
					otherIcon = record.ChallengerIcon;
					otherLevel = record.ChallengerLevel;
					otherIsVip = record.ChallengerVip != LJVipRankEnum.None;
					otherRank = record.DefenderRank;
				}
				else
				{
					continue;
				}
				// A win means the record's WinerId equals the local player's id.
				bool isWin = (record.WinerId == charId);
				string time;
				// Only the largest nonzero unit is shown. For example, 1 day 5 hours shows the day
				// text with 1, 3 hours 40 minutes shows the hour text with 3, and 12 minutes shows
				// the minute text with 12.
				TimeSpan span = LJTime.ServerTime - record.ChallengeTime;
				int day = span.Days;
				int hour = span.Hours;
				int min = span.Minutes;
				if (day != 0)
				{
					time = LJUIUtils.Instance.GetString("TimeDayBefore",day.ToString());
				}
				else if (hour != 0)
				{
					time = LJUIUtils.Instance.GetString("TimeHourBefore",hour.ToString());
				}
				else
				{
					// A negative minute count, from a challenge time slightly ahead of the server
					// time, is shown as 0.
					if (min<0)
					{
						min = 0;
					}
					time = LJUIUtils.Instance.GetString("TimeMinBefore",min.ToString());
				}
				_recordPlayers[posIndex++].FillData(recordIndex,otherId,otherIsVip,otherIcon,otherLevel,otherName,
					otherRank,time,isWin);
			}
			// The layout is refreshed after the rows are toggled, and only then is the container
			// shown.
			_scrollList.RefreshLayoutNoDelay();
			UIUtils.SetActive(_scrollListGo,true);
		}

		private void OnClickBtnShare(object data)
		{
			// Only the record index is stored for the panel that opens next.
			LJUIButton btnShare = data as LJUIButton;
			int posIndex = Convert.ToInt32(btnShare.userData);
			LJUIDataArena.Instance.RecordIndex = _recordPlayers[posIndex].RecordIndex;
			LJUIUtils.Instance.ShowPanel(57,true,true);
		}
    }
}
