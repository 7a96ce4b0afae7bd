/*
 * Shows a scroll list of the player's heroes as icons and lets the player pick one as the
 * portrait. On show it queries player data with its base and hero parts, and the callback fills
 * the list: one item per hero, each icon set from the hero's table icon id and each button tagged
 * with the hero id. Clicking an icon sends a change-photo operation for that hero to the data side
 * and then raises PhotoBtnClickEvent. The list stays hidden until the first player data arrives.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using System.Collections.Generic;
    using Data;
    using Message;
    using Widget;

    public class LJUIPanelHead : LJUIPanel
    {
        #region Private Constants

        /// <summary>
        /// Item name prefix; each scroll list item is looked up as this prefix plus the hero index,
        /// e.g. LJUIHerosIcon0 for the first hero.
        /// </summary>
        private const string BasePhotoItemName = "LJUIHerosIcon";

        #endregion

        #region Public Event Messages

        public const string PhotoBtnClickEvent = "PhotoBtnClickEvent";

        #endregion

        #region Public Fields

        #endregion

        #region Private Fields

        private UnityEngine.GameObject _goScrollList;

        private LJUIScrollist _scrollListPhoto;

        private LJDtPlayerMe _playerMe;
        /// <summary>
        /// One wrapper per created item, kept so Destroy can release their icon images; the list is
        /// rebuilt from scratch on every fill.
        /// </summary>
        private List<HeroPhotoWrapper> _allPhoto = new List<HeroPhotoWrapper>();
        #endregion

        #region C-Tors

        public LJUIPanelHead(int id)
            : base(id)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        ///     无parent初始化的变量, 会覆盖此方法
        /// </summary>
        public override void IntialValues()
        {
            _goScrollList = FindChild("LJUIScrollHeroList", cachedTransform).gameObject;
            _scrollListPhoto = FindWidget<LJUIScrollist>("LJUIScrollHeroList");
            // Hidden until FillData has hero data to show.
            NGUITools.SetActive(_goScrollList, false);
        }

        public override void OnPanelShow()
        {
            // Asks the data side for player base and hero data, with OnDataQuery as the callback;
            // a new query goes out each time the panel is shown.
            LJGame.Instance.SendMessage(
            this,
            MsgTarget.Data,
            new LJMsgDtQuery(
                184,
                OnDataQuery,
                new LJDtPlayer.QPBase(),
                new LJDtPlayer.QPHero()
                ));
        }

        public override void Destroy()
        {
            // While the scale animation is not done, only delayDestroy is set and nothing is
            // released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _goScrollList = null;
            _scrollListPhoto = null;
            _playerMe = null;
            if (_allPhoto != null)
            {
                // Each wrapper destroys its icon image before the list is cleared and dropped.
                for (var i = 0; i < _allPhoto.Count; i++)
                {
                    _allPhoto[i].Release();
                    _allPhoto[i] = null;
                }
                _allPhoto.Clear();
                _allPhoto = null;
            }
            base.Destroy();
        }

        #endregion

        #region Private Methods

        // 收到玩家数据
        private void OnDataQuery(LJData data)
        {
            // Any other data type is ignored, but a player received earlier still triggers a
            // refill.
            if (data is LJDtPlayerMe)
            {
                LJDtPlayerMe playerDataTemp = data as LJDtPlayerMe;
                _playerMe = playerDataTemp;
            }

            if (_playerMe != null)
            {
                FillData();
            }
        }

        // 填充数据
        private void FillData()
        {
            NGUITools.SetActive(_goScrollList, true);

            // Old wrappers and items are cleared before new ones are created, so a repeated query
            // does not duplicate icons.
            _allPhoto.Clear();
            _scrollListPhoto.ClearItem();
            int heroCount = _playerMe.Heros.Count;
            _scrollListPhoto.CreateItems(heroCount, BasePhotoItemName);

            for (int i = 0; i < _playerMe.Heros.Count; i++)
            {
                int heroId = _playerMe.Heros[i].Id;
                int photoIcon = _playerMe.Heros[i].Tab.IconResId;

                string itemName = BasePhotoItemName + i;
                HeroPhotoWrapper newPhoto = new HeroPhotoWrapper();
                newPhoto.IconPhoto = _scrollListPhoto.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon");
                newPhoto.FillData(heroId, photoIcon);
                _allPhoto.Add(newPhoto);

                LJUIButton btnPhoto = _scrollListPhoto.FindWidget<LJUIButton>(itemName, "LJUIButtonHeros");
                // The hero id travels as a string in userData and is parsed back on click; hero
                // 1024 is stored as "1024".
                btnPhoto.userData = heroId.ToString();
                btnPhoto.AddMsgHandler(OnPhotoBtnClick);
            }

            _scrollListPhoto.RefreshLayout();
        }

        private void OnPhotoBtnClick(object obj)
        {
            LJUIButton clickBtn = obj as LJUIButton;
            // Relies on userData holding the numeric hero id set in FillData.
            int heroId = System.Convert.ToInt32(clickBtn.userData);

            LJDtPlayer.OPCharChangePhoto heroChangePhoto = new LJDtPlayer.OPCharChangePhoto();
            heroChangePhoto.HeroId = heroId;
            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtOperation(184,heroChangePhoto));

            // The panel event is raised right after the operation is sent, without waiting for any
            // reply.
            SendMessage(PhotoBtnClickEvent);
        }
        #endregion

        /// <summary>
        /// Pairs a hero id with the image widget showing its icon; FillData and Release both skip
        /// the image when it is null.
        /// </summary>
        private class HeroPhotoWrapper
        {
            public int HeroId;
            public LJUIImage IconPhoto;

            public void FillData(int heroId, int photoIconId)
            {
                HeroId = heroId;
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(photoIconId);
                }
            }

            public void Release()
            {
                if (IconPhoto != null)
                {
                    IconPhoto.Destroy();
                    IconPhoto = null;
                }
            }
        }
    }


}
