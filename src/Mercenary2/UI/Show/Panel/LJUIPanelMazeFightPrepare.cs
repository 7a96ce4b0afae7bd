/*
 * Runs the maze-fight preparation panel. It shows LineUpCount line-up hero slots, LineUpCount
 * backup hero slots, two prop slots, the boss name and description, and the total fight power.
 * IntialValues looks up the widgets and binds the handlers. SetData with LJUIDataMazePrepare then
 * draws heroes, props and boss info. LJUIDataMaze.Instance.FightHeroId is the shared hero order:
 * its first LineUpCount entries fill the line-up, and the next LineUpCount entries fill the
 * backups. Dragging a hero between the two rows swaps entries in that list and redraws. Start,
 * close and slot changes go out to listeners as message strings through SendMessage.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using System;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelMazeFightPrepare : LJUIPanel
	{
		/// <summary>
		/// Message names passed to SendMessage when the close or start button is clicked.
		/// </summary>
		public const string CloseBtnEvent = "CloseBtnEvent";
		public const string StartBtnEvent = "StartBtnEvent";

		public LJUIPanelMazeFightPrepare(int id)
			: base(id)
		{

		}

		/// <summary>
		/// Must run before SetData or UpdateHeros, since it fills lineUpHeros and backUpHeros.
		/// Widget names use a 1-based index, so slot i=0, star j=0 is looked up as
		/// "LJUIImageEnemyStar11". Each slot's user data is "A,i" or "B,i", which GetSlotSourceType
		/// and GetSlotPos parse back on a drag.
		/// </summary>
		public override void IntialValues()
		{
			closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
			for (int i = 0; i < lineUpHeros.Length; i++)
			{
				lineUpHeros[i] = new HeroUIItem();
				lineUpHeros[i].HeroSlot = FindWidget<LJUISlot>("LJUIButtonFightHero" + (i + 1).ToString());
				// The slot's transform is needed only to search for its star container beneath it.
				Transform slotTran = FindChild("LJUIButtonFightHero" + (i + 1).ToString(), cachedTransform, false);
				lineUpHeros[i].HeroSlot.SetSlotKey(SlotAttachKey);
				lineUpHeros[i].HeroSlot.SetSlotUserData("A," + i);
				lineUpHeros[i].HeroSlot.AddMsgHandler(OnHeroSlotAttach);
				lineUpHeros[i].Stars = new LJUIImage[5];
				for (int j = 0; j < lineUpHeros[i].Stars.Length; j++)
				{
					lineUpHeros[i].Stars[j] = FindWidget<LJUIImage>("LJUIImageEnemyStar" + (i + 1).ToString() + (j + 1).ToString());
				}
				lineUpHeros[i].Side = FindWidget<LJUIImage>("LJUIImageHeroSide" + (i + 1).ToString());
				lineUpHeros[i].Level = FindWidget<LJUILabel>("LJUILabelHeroLevel" + (i + 1).ToString());
				lineUpHeros[i].StarTran = FindChild("LJUISmallReplaceStar" + (i + 1).ToString(), slotTran, false);

				backUpHeros[i] = new HeroUIItem();
				backUpHeros[i].HeroSlot = FindWidget<LJUISlot>("LJUIButtonFightReplaceHero" + (i + 1).ToString());
				// slotTran is reassigned so that the backup StarTran is searched under the replace
				// slot, not under the line-up slot.
				slotTran = FindChild("LJUIButtonFightReplaceHero" + (i + 1).ToString(), cachedTransform, false);
				backUpHeros[i].HeroSlot.SetSlotKey(SlotAttachKey);
				backUpHeros[i].HeroSlot.SetSlotUserData("B," + i);
				backUpHeros[i].HeroSlot.AddMsgHandler(OnHeroSlotAttach);
				backUpHeros[i].StarTran = FindChild("LJUISmallReplaceStar" + (i + 1).ToString(), slotTran, false);
				backUpHeros[i].Stars = new LJUIImage[5];
				for (int j = 0; j < backUpHeros[i].Stars.Length; j++)
				{
					backUpHeros[i].Stars[j] = FindWidget<LJUIImage>("LJUIImageReplaceStar" + (i + 1).ToString() + (j + 1).ToString());
				}
				backUpHeros[i].Side = FindWidget<LJUIImage>("LJUIImageReplaceHeroSide" + (i + 1).ToString());
				backUpHeros[i].Level = FindWidget<LJUILabel>("LJUILabelReplaceHeroLevel" + (i + 1).ToString());
			}
			item1Image = FindWidget<LJUIImage>("LJUIImageCircle1");
			item2Image = FindWidget<LJUIImage>("LJUIImageCircle2");

			item1Btn = FindWidget<LJUIButton>("LJUIButtonProp1");
			item2Btn = FindWidget<LJUIButton>("LJUIButtonProp2");

			enemyNameLabel = FindWidget<LJUILabel>("LJUILabelBossName");
			enemyDescLabel = FindWidget<LJUILabel>("LJUILabelBossDesc");

			fightLabel = FindWidget<LJUILabel>("LJUILabelPowerInfo");
			startBtn = FindWidget<LJUIButton>("LJUIButtonStart");
			reduce1Btn = FindWidget<LJUIButton>("LJUIButtonReduce1");
			reduce2Btn = FindWidget<LJUIButton>("LJUIButtonReduce2");

			side1Image = FindWidget<LJUIImage>("LJUIImageFrame1");
			side2Image = FindWidget<LJUIImage>("LJUIImageFrame2");

			startBtn.AddMsgHandler(OnStartBtnClick);
			closeBtn.AddMsgHandler(OnCloseBtnClick);
			item1Btn.AddMsgHandler(OnItem1Click);
			item2Btn.AddMsgHandler(OnItem2Click);
			reduce1Btn.AddMsgHandler(OnReduce1Click);
			reduce2Btn.AddMsgHandler(OnReduce2Click);
		}

		private void OnReduce1Click(object obj)
		{
			// 0 marks prop slot 1 as empty. Refilling hides its icon and its reduce button.
			LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
			FillItems();
		}

		private void OnReduce2Click(object obj)
		{
			LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
			FillItems();
		}

		/// <summary>
		/// Reads both current prop selections from LJUIDataProps. SetData, SwitchTop and both
		/// reduce buttons call it, so the shown props follow the stored selection.
		/// </summary>
		private void FillItems()
		{
			int item1Id = LJUIDataProps.Instance.CurSelectProp1ItemId;
			int item2Id = LJUIDataProps.Instance.CurSelectProp2ItemId;
			FillOneItem(item1Id, side1Image, item1Image, reduce1Btn);
			FillOneItem(item2Id, side2Image, item2Image, reduce2Btn);
		}

        /// <summary>
        /// Id 0 draws the quality-0 circle and hides the icon and reduce button. Any other id looks
        /// up its item tab, picks the circle by the item's quality and shows the icon and reduce
        /// button. If the tab lookup returns null, none of the widgets are touched.
        /// </summary>
        private void FillOneItem(int itemId, LJUIImage sideImage, LJUIImage iconImage, LJUIButton reduceBtn)
		{
			if (itemId == 0)
			{
				string circleName = LJUIUtils.Instance.GetFightDropsCircleName(0);
				sideImage.SetSpriteByName(circleName);
				iconImage.SetVisible(false);
				reduceBtn.Visible = false;
			}
			else
			{
				LJDtPItemTab dtTab = LJUIUtils.Instance.GetItemTab(itemId);
				if (dtTab != null)
				{
					int iconResId = dtTab.IconResId;
					int quality = dtTab.Quality;
					string circleName = LJUIUtils.Instance.GetFightDropsCircleName(quality);
					sideImage.SetSpriteByName(circleName);
                    iconImage.SetMaskIcon(iconResId, 159503);
					iconImage.Visible = true;
					reduceBtn.Visible = true;
				}
			}
		}

		private void OnItem1Click(object obj)
		{
            // PvpFight and PlunderFight ignore clicks on the prop slots. Otherwise
            // PrepChoosePropIndex records which slot (1 or 2) is being chosen before panel 114
            // opens.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight || LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight) return;
			LJUIDataProps.Instance.PrepChoosePropIndex = 1;
			LJUIUtils.Instance.ShowPanel(114, true, true, false);
		}

		private void OnItem2Click(object obj)
		{
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight || LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight) return;
			LJUIDataProps.Instance.PrepChoosePropIndex = 2;
			LJUIUtils.Instance.ShowPanel(114, true, true, false);
		}

		/// <summary>
		/// Only Attach does anything. Both slots' user data is parsed into side and index. A drop
		/// is accepted only between different rows. For example, dragging "B,1" onto "A,0" swaps
		/// allHeros[0] with allHeros[1 + LineUpCount]. Drops within the same row leave the list
		/// unchanged and send nothing.
		/// </summary>
		private void OnHeroSlotAttach(object obj)
		{
			bool operateAvailable = true;
			LJUISlot slot = (LJUISlot)obj;
			if (slot.GetOpType() == UISlot.SlotOperateType.Attach)
			{
				string source = slot.GetSourceSlotUserData();
			    string me = slot.GetMeSlotUserData();
				SourceType meSourceType = GetSlotSourceType(me);
			    byte mePos = GetSlotPos(me);
			
				SourceType sourceSourceType = GetSlotSourceType(source);
			    byte sourcePos = GetSlotPos(source);

				// Ten-entry buffer, with 0 marking an empty position. FightHeroId is copied in by
				// index.
				int[] allHeros = new int[10];
				for (int i = 0; i < allHeros.Length; i++)
				{
					allHeros[i] = 0;
				}
                for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
				{
                    int heroId = LJUIDataMaze.Instance.FightHeroId[i];
					allHeros[i] = heroId;
				}
			
				if (sourceSourceType == SourceType.BackUp)
				{
					if (meSourceType == SourceType.BackUp)
					{
						operateAvailable = false;
					}
					else
					{
						// Line-up positions index the buffer directly. Backup positions are offset
						// by LineUpCount.
						int temp = allHeros[mePos];
						allHeros[mePos] = allHeros[sourcePos + LJUIDataTeam.LineUpCount];
						allHeros[sourcePos + LJUIDataTeam.LineUpCount] = temp;
					}
				}
				else
				{
					if (meSourceType == SourceType.BackUp)
					{
						int temp = allHeros[mePos + LJUIDataTeam.LineUpCount];
						allHeros[mePos + LJUIDataTeam.LineUpCount] = allHeros[sourcePos];
						allHeros[sourcePos] = temp;
					}
					else
					{
						operateAvailable = false;
					}
				}
			
				if (operateAvailable)
				{
                    // Rebuilding keeps only ids greater than 0, in buffer order, so any gap closes
                    // up and later heroes move to lower indices.
                    LJUIDataMaze.Instance.FightHeroId.Clear();
					for (int i = 0; i < allHeros.Length; i++)
					{
						int heroId = allHeros[i];
						if (heroId > 0)
						{
                            LJUIDataMaze.Instance.FightHeroId.Add(heroId);
						}
					}
					UpdateHeros();
					// Sent only after FightHeroId has been rewritten and the slots redrawn.
					SendMessage(SlotAttachEvent);
				}
			}
			else if (slot.GetOpType() == UISlot.SlotOperateType.Click)
			{
				
			}
		}

		private void OnStartBtnClick(object obj)
		{
			SendMessage(StartBtnEvent);
		}

		private void OnCloseBtnClick(object obj)
		{
			SendMessage(CloseBtnEvent);
		}
		
		/// <summary>
		/// The part before the comma selects the row. "A" means LineUp; anything else, including
		/// "B", falls back to BackUp.
		/// </summary>
		private SourceType GetSlotSourceType(string str)
		{
			string[] splits = str.Split(new char[] { ',' });
			SourceType type = SourceType.BackUp;
			if (splits[0].Equals("A"))
			{
				type = SourceType.LineUp;
			}
			else if (splits[0].Equals("B"))
			{
				type = SourceType.BackUp;
			}

			return type;
		}
		
		/// <summary>
		/// Expects "X,n", where n parses as a byte. For "B,3" the result is 3.
		/// </summary>
		private byte GetSlotPos(string str)
		{
			byte pos = 0;
			string[] splits = str.Split(new char[] { ',' });
			pos = byte.Parse(splits[1]);
			return pos;
		}
		
		/// <summary>
		/// Pads FightHeroId into a ten-entry buffer. Entries 0 to LineUpCount-1 fill the line-up
		/// slots, and the next LineUpCount entries fill the backups. Ids with no hero tab hide
		/// their slot. Fight power is summed from line-up heroes only.
		/// </summary>
		private void UpdateHeros()
		{
			fightPower = 0;
		    int[] allHeros = new int[10];
		    for (int i = 0; i < allHeros.Length; i++)
		    {
		        allHeros[i] = 0;
		    }
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
		    {
                int heroId = LJUIDataMaze.Instance.FightHeroId[i];
		        allHeros[i] = heroId;
		    }
			for (int i = 0; i < LJUIDataTeam.LineUpCount; i++)
			{
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(allHeros[i]);
				if (tab != null)
				{
					lineUpHeros[i].Show();
                    LJDtHero dtHero = GetDtHero(tab.Id);
                    fightPower += dtHero.FightPower;
					// Icon, frame, stars and level are rewritten only when the slot's cached
					// HeroId changes. Hide does not clear HeroId, so a hidden slot that gets the
					// same hero back keeps its old widgets.
					if (lineUpHeros[i].HeroId != tab.Id)
					{
                        lineUpHeros[i].HeroId = tab.Id;
						lineUpHeros[i].HeroSlot.SetIcon(tab.IconResId);
                        lineUpHeros[i].Side.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(dtHero.Quality));
                        lineUpHeros[i].SetStars((byte)dtHero.Star);
                        lineUpHeros[i].Level.SetText(dtHero.Level.ToString());
					}
				}
				else
				{
					lineUpHeros[i].Hide();
				}
			}

			for (int i = LJUIDataTeam.LineUpCount; i < LJUIDataTeam.LineUpCount * 2; i++)
			{
				LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(allHeros[i]);
				if (tab != null)
				{
					backUpHeros[i - LJUIDataTeam.LineUpCount].Show();
					int heroIndex = i - LJUIDataTeam.LineUpCount;
					if (backUpHeros[heroIndex].HeroId != tab.Id)
					{
                        LJDtHero dtHero = GetDtHero(tab.Id);
						backUpHeros[heroIndex].HeroId = tab.Id;
						backUpHeros[heroIndex].HeroSlot.SetIcon(tab.IconResId);
                        backUpHeros[heroIndex].Side.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(dtHero.Quality));
                        backUpHeros[heroIndex].SetStars((byte)dtHero.Star);
                        backUpHeros[heroIndex].Level.SetText(dtHero.Level.ToString());
					}
				}
				else
				{
					backUpHeros[i - LJUIDataTeam.LineUpCount].Hide();
				}
			}

			// Casting to uint drops the fraction, so 1234.7 prints as "1234".
			fightLabel.SetText(((uint)fightPower).ToString());
		}

		/// <summary>
		/// Redraws only when the base accepts the data and it is LJUIDataMazePrepare. Either way,
		/// the base result is returned.
		/// </summary>
		public override bool SetData(Data.LJUIData data)
		{
			if (base.SetData(data))
			{
                if (data is LJUIDataMazePrepare)
                {
                    UpdateHeros();
                    FillItems();
                    UpdateFightInfo();
                }

				return true;
			}

			return false;
		}

        private void UpdateFightInfo()
        {
            // With no FightInfo, both labels keep whatever text they already had.
            if (LJUIDataMazePrepare.Instance.FightInfo != null)
            {
                enemyNameLabel.SetText(LJUIDataMazePrepare.Instance.FightInfo.BossName);
                enemyDescLabel.SetText(LJUIDataMazePrepare.Instance.FightInfo.Desc);
            }
        }

		/// <summary>
		/// Props are refilled before the base call.
		/// </summary>
		public override void SwitchTop()
		{
			FillItems();
			base.SwitchTop();
		}
		
		/// <summary>
		/// Deferred the same way as the loss panel while isScaleDone is false. Otherwise widget
		/// references are dropped before the base teardown.
		/// </summary>
		public override void Destroy()
		{
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			
			closeBtn = null;

			lineUpHeros = null;
			backUpHeros = null;

			item1Image = null;
			item2Image = null;

			item1Btn = null;
			item2Btn = null;

			enemyNameLabel = null;
			enemyDescLabel = null;

			fightLabel = null;
			startBtn = null;
			reduce1Btn = null;
			reduce2Btn = null;

			side1Image = null;
			side2Image = null;

			base.Destroy();
		}

        /// <summary>
        /// Heroes whose id matches an entry in Maze.AssistHero come from that list. All others come
        /// from Pdt.GetHero.
        /// </summary>
        private LJDtHero GetDtHero(int heroId)
	    {
            LJDtHero dtHero = null;
            if (IsAssistHero(heroId))
            {
                dtHero = GetAssistHero(heroId);
			}
            else
            {
                dtHero = LJUIDataMazePrepare.Instance.Pdt.GetHero(heroId);
            }
            return dtHero;
	    }

        /// <summary>
        /// A null AssistHero list means no hero is an assist hero.
        /// </summary>
        private bool IsAssistHero(int heroId)
        {
            if (LJUIDataMazePrepare.Instance.Maze.AssistHero == null) return false;
            for (int i = 0; i < LJUIDataMazePrepare.Instance.Maze.AssistHero.Count; i++)
            {
                if (LJUIDataMazePrepare.Instance.Maze.AssistHero[i].Id == heroId)
                {
                    return true;
                }
            }
            return false;
        }

        private LJDtHero GetAssistHero(int heroId)
        {
            if (LJUIDataMazePrepare.Instance.Maze.AssistHero == null) return null;
            for (int i = 0; i < LJUIDataMazePrepare.Instance.Maze.AssistHero.Count; i++)
            {
                if (LJUIDataMazePrepare.Instance.Maze.AssistHero[i].Id == heroId)
                {
                    return LJUIDataMazePrepare.Instance.Maze.AssistHero[i];
                }
            }
            return null;
        }

        private LJUIButton closeBtn;
		/// <summary>
		/// Backup slot i shows FightHeroId entry i + LineUpCount.
		/// </summary>
		private HeroUIItem[] lineUpHeros = new HeroUIItem[LJUIDataTeam.LineUpCount];
		private HeroUIItem[] backUpHeros = new HeroUIItem[LJUIDataTeam.LineUpCount];

	    private LJUIImage item1Image;
		private LJUIImage item2Image;

		private LJUIButton item1Btn;
		private LJUIButton item2Btn;

		private LJUIImage side1Image;
		private LJUIImage side2Image;

		private LJUILabel enemyNameLabel;
		private LJUILabel enemyDescLabel;
		
		private LJUILabel fightLabel;
		private LJUIButton startBtn;
		private LJUIButton reduce1Btn;
		private LJUIButton reduce2Btn;
		
		/// <summary>
		/// Reset to 0 at the start of each UpdateHeros and filled from line-up heroes only.
		/// </summary>
		private float fightPower;
		
		/// <summary>
		/// Key given to every hero slot. "A" and "B" match the user-data prefixes parsed by
		/// GetSlotSourceType.
		/// </summary>
		public const string SlotAttachKey = "hero";
		public const string LineUpSlotKeyI = "A";
		public const string BackUpSlotKeyI = "B";
		public const string SlotAttachEvent = "SlotAttachEvent";

		/// <summary>
		/// Groups one hero slot's widgets. StarCount remembers the last star count so Show can
		/// restore it.
		/// </summary>
		private class HeroUIItem
		{
			public int HeroId { get; set; }
			public LJUISlot HeroSlot { get; set; }
			public LJUIImage[] Stars { get; set; }
			public LJUIImage Side { get; set; }
			public LJUILabel Level { get; set; }
            public Transform StarTran { get; set; }

			private byte StarCount { get; set; }

			/// <summary>
			/// Shows the first count stars and hides the rest: 3 shows stars 0 to 2 and hides 3 and
			/// 4. StarTran, if found, is laid out again afterwards.
			/// </summary>
			public void SetStars(byte count)
			{
				StarCount = count;
				for (int i = 0; i < Stars.Length; i++)
				{
					if (i < count)
					{
						Stars[i].SetVisible(true);
					}
					else
					{
						Stars[i].SetVisible(false);
					}
				}

				if (StarTran != null)
				{
					UIUtils.LayoutChild(StarTran, false);
				}
			}

			/// <summary>
			/// SetStars(0) also overwrites StarCount, so a later Show displays zero stars until
			/// SetStars runs again.
			/// </summary>
			public void Hide()
			{
				HeroSlot.Visible = false;
				SetStars(0);
				Side.SetVisible(false);
				Level.SetVisible(false);
			}

			public void Show()
			{
				HeroSlot.Visible = true;
				SetStars(StarCount);
				Side.SetVisible(true);
				Level.SetVisible(true);
			}
		}
	}
}
