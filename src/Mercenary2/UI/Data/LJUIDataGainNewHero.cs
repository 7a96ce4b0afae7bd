/*
 * Carries what the new-hero reveal needs. The caller supplies the hero id, flags and cameras, and
 * LJUILogicGainNewHero fills in the display fields from the hero table. There is one shared
 * instance, created lazily and rebuilt after disposal, so values persist from one showing to the
 * next until that happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 获得一个新武将数据
    /// </summary>
    public class LJUIDataGainNewHero : LJUIData
    {
        /// <summary>
        /// 关闭时候调用回调函数
        /// </summary>
        public LJUIData.UICallBack OnCloseCB;
        private static LJUIDataGainNewHero handler = null;
        /// <summary>
        /// Values are kept between showings. For example, the shown logic only ever sets
        /// IsChangeToHeroFrag to true, so an earlier true stays until a caller resets it or the
        /// instance is rebuilt.
        /// </summary>
        public static LJUIDataGainNewHero Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)//对象被释放就需要重新创建
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataGainNewHero();
                }
                return handler;
            }
        }
        /// <summary>
        /// The key input: UpdateUI finds the hero table row with this id and copies ModelId, Name,
        /// HeroType and Camp from that row.
        /// </summary>
        public int HeroId
        {
            get;
            set;
        }
        public int ModelId
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public ProfessionTypeEnum HeroType
        {
            get;
            set;
        }
        public byte Camp
        {
            get;
            set;
        }
        /// <summary>
        /// 是否是转武魂获得
        /// </summary>
        public bool IsChangeToHeroFrag
        {
            get;
            set;
        }
        /// <summary>
        /// Set to the HeroResolve value of the number-setting row for the hero's initial star, but
        /// only on the box path or the multi-hero path in UpdateUI.
        /// </summary>
        public UInt16 ChangeToHeroFragNum
        {
            get;
            set;
        }
        public bool IsFromBox
        {
            get;
            set;
        }
        /// <summary>
        /// 需要转武魂的武将列表(服务器开宝箱同时获得多个在此处显示)
        /// </summary>
        public List<int> ChangeFragHeroIds
        {
            get;
            set;
        }
        /// <summary>
        /// Overwritten on every UpdateUI, and null when no table row matches HeroId.
        /// </summary>
        public LJDtHeroTab HeroTab
        {
            get;
            set;
        }
        //need restore when show show
        public GameObject CityCamera
        {
            // Switched off by SceneSetting and back on by RestoreSceneSetting; a null value is
            // skipped both times.
            get;
            set;
        }
        //need set active when show
        public GameObject HeroHouseCamera
        {
            get;
            set;
        }
	}
}
