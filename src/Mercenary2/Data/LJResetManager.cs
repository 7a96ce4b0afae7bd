/*
 * Tracks, for each feature in ResetType, the server time of its next daily reset and whether that
 * time has passed. InitOnLogin must run first. It sets every deadline to the same time and turns
 * on Update. Every three seconds, Update compares LJTime.ServerTime with each deadline and raises
 * the matching flag. GetState reads one flag, and if the flag is set it clears it and moves that
 * deadline 24 hours later, so each passed reset is reported to a single read.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using System;

namespace Cymevel.Mercenary2.Data
{
    public class LJResetManager
    {
        /// <summary>
        /// Seconds between deadline checks. Update adds frame time until the total reaches this
        /// value.
        /// </summary>
        const float CD = 3.0f;

        #region 外部数据设置
        /// <summary>
        /// Chooses which deadline and flag GetState reads and moves forward.
        /// </summary>
        public enum ResetType
        {
            Mall,
            ShopGeneral,
            ShopArean,
            ShopExpedition,
            ShopMaze,
			Pan,
            Chat,
            Quest,
            Skill,
            Arena,
            Expedition,
            MagicBox,
            Elite,
            Maze,
			ActivityFight,
			ShopAlliance,
        }

        /// <summary>
        /// Next reset deadline for each feature, compared with server time. All of them start from
        /// the single value passed to InitOnLogin.
        /// </summary>
        private DateTime _mallTime;
		private DateTime _shopGeneralTime;
		private DateTime _shopArenaTime;
		private DateTime _shopExpeditionTime;
        private DateTime _panTime;
        private DateTime _chatTime;
        private DateTime _questTime;
        private DateTime _skillTime;
        private DateTime _arenaTime;
        private DateTime _expeditionTime;
        private DateTime _magicBoxTime;
        private DateTime _eliteTime;
        private DateTime _mazeTime;
		private DateTime _AcitivityFight;
        private DateTime _ShopAlliance;

        /// <summary>
        /// Set by Update once the deadline has passed and cleared only by GetState, so a reset
        /// stays pending until a caller reads it.
        /// </summary>
        bool _isResetMall;
		bool _isResetShopGeneral;
		bool _isResetShopArena;
		bool _isResetShopExpedtion;
        bool _isResetPan;
        bool _isResetChat;
        bool _isResetQuest;
        bool _isResetSkill;
        bool _isResetArena;
        bool _isResetExpedtion;
        bool _isResetMagicBox;
        bool _isResetElite;
        bool _isResetMaze;
		bool _isResetActivityFight;
		bool _isResetShopAlliance;

        /// <summary>
        /// False until InitOnLogin runs. Before then Update returns at once.
        /// </summary>
        bool _isInit;

        /// <summary>
        /// Time gathered since the last check, in the same unit as the dt passed to Update.
        /// </summary>
        float _timer;

        #endregion

        #region property
        /// <summary>
        /// Created on first read. The setter lets another instance or null take its place, and
        /// after a null the next read creates a new manager that has not been initialised.
        /// </summary>
        private static LJResetManager _handler = null;
        public static LJResetManager Instance
        {
            get
            {
                if (_handler == null)
                {
                    _handler = new LJResetManager();
                }
                return _handler;
            }
            set
            {
                _handler = value;
            }
        }
        #endregion

        #region method
        /// <summary>
        /// All deadlines start equal. After that each one moves forward on its own, by 24 hours for
        /// each GetState call that finds its flag set.
        /// </summary>
        public void InitOnLogin(DateTime resetTime)
        {
            _mallTime = resetTime;
			_shopGeneralTime=resetTime;
			_shopArenaTime=resetTime;
			_shopExpeditionTime=resetTime;
            _panTime = resetTime;
            _chatTime = resetTime;
            _questTime = resetTime;
            _skillTime = resetTime;
            _arenaTime = resetTime;
            _expeditionTime = resetTime;
            _magicBoxTime = resetTime;
            _eliteTime = resetTime;
            _mazeTime = resetTime;
			_AcitivityFight=resetTime;
            _ShopAlliance = resetTime;
            _isInit = true;
        }

        public void Update(float dt)
        {
            if (!_isInit)
            {
                return;
            }
            // Example: with CD 3 and a dt of 0.5, six calls bring the timer to 3.0. The seventh
            // call resets it to zero and runs the checks, and that call's dt is not added.
            if (_timer < CD)
            {
                _timer += dt;
                return;
            }
            _timer = 0.0f;

            // The comparison is strict, so a deadline equal to server time is not yet due. This
            // method only sets flags and never clears them.
            if (LJTime.ServerTime > _mallTime)
            {
                _isResetMall = true;
            }

			if(LJTime.ServerTime>_shopGeneralTime)
			{
				_isResetShopGeneral=true;
			}

			if(LJTime.ServerTime>_shopArenaTime)
			{
				_isResetShopArena=true;
			}

			if(LJTime.ServerTime>_shopExpeditionTime)
			{
				_isResetShopExpedtion=true;
			}

            if (LJTime.ServerTime > _panTime)
            {
                _isResetPan = true;
            }

            if (LJTime.ServerTime > _chatTime)
            {
                _isResetChat = true;
            }

            if (LJTime.ServerTime > _questTime)
            {
                _isResetQuest = true;
            }

            if (LJTime.ServerTime > _skillTime)
            {
                _isResetSkill = true;
            }

            if (LJTime.ServerTime > _arenaTime)
            {
                _isResetArena = true;
            }

            if (LJTime.ServerTime > _expeditionTime)
            {
                _isResetExpedtion = true;
            }

            if (LJTime.ServerTime > _magicBoxTime)
            {
                _isResetMagicBox = true;
            }
            if (LJTime.ServerTime > _eliteTime)
            {
                _isResetElite = true;
            }
            if (LJTime.ServerTime > _mazeTime)
            {
                _isResetMaze = true;
            }
			if (LJTime.ServerTime > _AcitivityFight)
			{
				_isResetActivityFight=true;
			}
            if (LJTime.ServerTime > _ShopAlliance)
            {
                _isResetShopAlliance = true;
            }
        }

        /// <summary>
        /// Returns the flag for one type and clears it. Example: with a deadline of 05:00 and a
        /// server time of 05:02, the flag is set, so GetState returns true and moves the deadline
        /// to 05:00 the next day. A second call returns false until that new time passes. If a
        /// deadline has fallen several days behind, each read moves it by one day only, so the next
        /// check can raise the flag again straight away.
        /// </summary>
        public bool GetState(ResetType type)
        {
            bool isReset=false;
            if (type == ResetType.Mall)
            {
                isReset = _isResetMall;
                if (_isResetMall)
                {
                    _isResetMall = false;
                    _mallTime = _mallTime.AddHours(24);
                }
            }
			else if(type == ResetType.ShopGeneral)
			{
				isReset=_isResetShopGeneral;
				if(_isResetShopGeneral)
				{
					_isResetShopGeneral=false;
					_shopGeneralTime=_shopGeneralTime.AddHours(24);
				}
			}
			else if(type == ResetType.ShopArean)
			{
				isReset=_isResetShopArena;
				if(_isResetShopArena)
				{
					_isResetShopArena=false;
					_shopArenaTime=_shopArenaTime.AddHours(24);
				}
			}
			else if(type == ResetType.ShopExpedition)
			{
				isReset=_isResetShopExpedtion;
				if(_isResetShopExpedtion)
				{
					_isResetShopExpedtion=false;
					_shopExpeditionTime=_shopExpeditionTime.AddHours(24);
				}
			}
            else if (type == ResetType.Pan)
            {
                isReset = _isResetPan;
                if (_isResetPan)
                {
					_isResetPan = false;
                    _panTime = _panTime.AddHours(24);
                }
            }
            else if (type == ResetType.Chat)
            {
                isReset = _isResetChat;
                if (_isResetChat)
                {
                    _isResetChat = false;
                    _chatTime = _chatTime.AddHours(24);
                }
            }
            else if (type == ResetType.Quest)
            {
                isReset = _isResetQuest;
                if (_isResetQuest)
                {
                    _isResetQuest = false;
                    _questTime = _questTime.AddHours(24);
                }
            }
            else if (type == ResetType.Skill)
            {
                isReset = _isResetSkill;
                if (_isResetSkill)
                {
                    _isResetSkill = false;
                    _skillTime = _skillTime.AddHours(24);
                }
            }
            else if (type == ResetType.Arena)
            {
                isReset = _isResetArena;
                if (_isResetArena)
                {
                    _isResetArena = false;
                    _arenaTime = _arenaTime.AddHours(24);
                }
            }
            else if (type == ResetType.Expedition)
            {
                isReset = _isResetExpedtion;
                if (_isResetExpedtion)
                {
                    _isResetExpedtion = false;
                    _expeditionTime = _expeditionTime.AddHours(24);
                }
            }
            else if (type == ResetType.MagicBox)
            {
                isReset = _isResetMagicBox;
                if (_isResetMagicBox)
                {
                    _isResetMagicBox = false;
                    _magicBoxTime = _magicBoxTime.AddHours(24);
                }
            }
            else if (type == ResetType.Elite)
            {
                isReset = _isResetElite;
                if (_isResetElite)
                {
                    _isResetElite = false;
                    _eliteTime = _eliteTime.AddHours(24);
                }
            }
            else if (type == ResetType.Maze)
            {
                isReset = _isResetMaze;
                if (_isResetMaze)
                {
                    _isResetMaze = false;
                    _mazeTime = _mazeTime.AddHours(24);
                }
            }
			else if(type == ResetType.ActivityFight)
			{
				isReset=_isResetActivityFight;
				if(_isResetActivityFight)
				{
					_isResetActivityFight=false;
					_AcitivityFight=_AcitivityFight.AddHours(24);
				}
			}
            else if (type == ResetType.ShopAlliance)
            {
                isReset = _isResetShopAlliance;
                if (_isResetShopAlliance)
                {
                    _isResetShopAlliance = false;
                    _ShopAlliance = _ShopAlliance.AddHours(24);
                }
            }
            else
            {
                // Any type with no branch above, such as ShopMaze, ends up here and reports no
                // reset.
                return false;
            }
            return isReset;
        }
        #endregion
    }
}
