/*
 * Keeps the local player's client-side settings in Unity PlayerPrefs through one lazily created
 * instance. These cover on/off toggles, hero lineups per fight type, camera height, login
 * identifiers and free-form per-character fields. Booleans are written as 1 or -1 and read back as
 * true when greater than zero, so an unset key falls back to each getter's own default.
 * InitOnLogin must run after a server and character are chosen, because many getters read key
 * strings that it rebuilds with the server id and character id. Most setters call PlayerPrefs.Save
 * at once, but the generic field helpers do not.
 */
using System;
using System.Collections;

using UnityEngine;

using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Data {
	// local player saved information
	public class LJPlayerSetting {
		/// <summary>
		/// Single instance returned by Instance; every caller shares its key strings and login
		/// state.
		/// </summary>
		private static LJPlayerSetting _handler;

		/// <summary>
		/// Server id of the selected login server. It is 0 until InitOnLogin finds server data, and
		/// it keeps its old value if a later lookup returns null.
		/// </summary>
		private int _serverId;
		/// <summary>
		/// Character id passed to InitOnLogin. It is empty before that call, so per-character keys
		/// built earlier start with "+".
		/// </summary>
		private string _charId = string.Empty;

		/// <summary>
		/// Base PlayerPrefs key names. Some are overwritten in InitOnLogin with a server and
		/// character prefix; the rest stay device-wide.
		/// </summary>
		private string _keyToggleVoice = "ToggleVoice";
		private string _keyToggleAniAliasing = "ToggleAniAliasing";

        private string _keyFirstLogin = "FirstLogin";
        private string _keyToggleGetStren1Hint = "ToggleGetStren1Hint";
        private string _keyToggleGetStren2Hint = "ToggleGetStren2Hint";
        private string _keyToggleGetStren3Hint = "ToggleGetStren3Hint";
        private string _keyToggleGetShop1Hint = "ToggleGetShop1Hint";
        private string _keyToggleGetShop2Hint = "ToggleGetShop2Hint";
        private string _keyToggleSkillHint = "ToggleSkillHint";
        private string _keyToggleStrengthHint = "ToggleStrengthHint";
        private string _keyToggleGetXDL21Hint = "ToggleGetXDL21Hint";
        private string _keyToggleSilverBoxHint = "ToggleSilverBoxHint";
        private string _keyTogglePanAnimationSkip = "TogglePanAnimationSkip";

		private string _keyArenaRecordNotice = "ArenaRecordNotice";
		private string _keyArenaRecordId = "ArenaRecordId";
		
		private string _keyPveFightHero = "PveFightHero";
		private string _keyPvpFightHero = "PvpFightHero";
		private string _keyPlunderFightHero = "PlunderFightHero";
		private string _keyActivityFightHero = "ActivityFightHero";
		private string _keyExpeditionFightHero = "ExpeditionFightHero";
		private string _keyAllianceTuituFightHero = "AllianceTuituFightHero";
		private string _keyMazeMainFightHero = "MazeMainFightHero";
		private string _keyMazeSubFightHero = "MazeSubFightHero";

		/// <summary>
		/// InitOnLogin never rewrites these keys, so their values are shared by every character on
		/// the device.
		/// </summary>
		private string _keyFightCameraHeight = "FightCameraHeight";
        private string _keyIosAndRaId = "AndRaId";

        /// <summary>
        /// Creates the instance on first access and returns the same one afterwards; construction
        /// does no PlayerPrefs work.
        /// </summary>
        public static LJPlayerSetting Instance {
			get {
				if (_handler == null) {
					_handler = new LJPlayerSetting();
				}
				return _handler;
			}
		}

		/// <summary>
		/// Base names that LastOpenMap and GameRateTime join with the ids each time they are read
		/// or written; the other keys are used as they are.
		/// </summary>
		private string _keyGameRateNumber = "_keyGameRateNumber";
		private string _keyGamePushPermission = "_keyGamePushPermission";
		private string _keyLastOpenMap = "_keyLastOpenMap";
		private string _keyDeviceIdPrefs = "_keyDeviceIdPrefs";
		private string _keyLastLoginServerInfo = "_keyLastLoginServerInfo";
		private string _keyLoginGuid = "_keyLoginGuid";
		private string _keyAccountId = "_keyAccountId";
        /// <summary>
        /// Static keys, so these two settings depend on neither the instance nor any login state.
        /// </summary>
        private static string _keyCaldalioLogin = "_keyCaldalioLogin";
        private static string _keyCaldalioLastServerId= "_keyCaldalioLastServerId";

		/// <summary>
		/// Looks up the selected server index in the login UI data to get the server id, then
		/// rebuilds the per-character keys. Call it before reading any of those settings, because
		/// each getter uses whatever key string the field holds at that moment.
		/// </summary>
		public void InitOnLogin (string charId) {
			this._charId = charId;
			int serverIndex = LJUIDataLoginMain.Instance.selServerIndex;
			ServerData serverInfo = LJUIDataLoginServer.Instance.GetServerData (serverIndex);
			// When no server data exists for the index, the keys below are still rebuilt, using
			// the previous _serverId.
			if (serverInfo != null)
			{
				this._serverId = serverInfo.Id;
			}

			// Each call builds the key from its base name, so a second login in the same session
			// gives keys like "s2+c2+ToggleSkillHint".
			_keyToggleGetStren1Hint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleGetStren1Hint");
            // ToggleGetStren3Hint, ToggleSilverBoxHint, PlunderFightHero and
            // AllianceTuituFightHero are not rebuilt here, so they stay device-wide while the keys
            // around them become per character.
            _keyToggleGetStren2Hint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleGetStren2Hint");
            _keyToggleGetShop1Hint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleGetShop1Hint");
            _keyToggleGetShop2Hint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleGetShop2Hint");
            _keyToggleSkillHint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleSkillHint");
            _keyToggleStrengthHint = string.Format("{0}+{1}+{2}", this._serverId, _charId, "ToggleStrengthHint");
            _keyTogglePanAnimationSkip = string.Format("{0}+{1}+{2}", this._serverId, _charId, "TogglePanAnimationSkip");
            // These prefixes put the server id first. LastOpenMap, GameRateTime and the field
            // helpers put the character id first instead: server 5 and character "a" give
            // "5+a+ArenaRecordId" here but "a+5+_keyLastOpenMap" there.
            _keyArenaRecordNotice = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "ArenaRecordNotice");
            _keyArenaRecordId = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "ArenaRecordId");
            _keyPveFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "PveFightHero");
            _keyPvpFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "PvpFightHero");
            _keyActivityFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "ActivityFightHero");
            _keyExpeditionFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "ExpeditionFightHero");
            _keyMazeMainFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "MazeMainFightHero");
            _keyMazeSubFightHero = string.Format ("{0}+{1}+{2}", this._serverId, _charId, "MazeSubFightHero");

        }

		/// <summary>
		/// Returns the id set by the last InitOnLogin call, or an empty string before any call.
		/// </summary>
		public string GetCharId(){
			return _charId;
		}

		// 开启背景音量
		public bool ToggleVoice {
			// Stores 1 for on and -1 for off, then writes to disk at once. The getter treats an
			// unset key as 1, so voice reads as on until turned off.
			set {
				if (value) {
					PlayerPrefs.SetInt (_keyToggleVoice, 1);
				} else {
					PlayerPrefs.SetInt (_keyToggleVoice, -1);
				}
				PlayerPrefs.Save ();
			}
			get {
				return PlayerPrefs.GetInt (_keyToggleVoice, 1) > 0;
			}
		}

		/// <summary>
		/// Unlike ToggleVoice, the getter's default is 0, so this toggle reads as off until it is
		/// set to true.
		/// </summary>
		public bool ToggleAniAliasing {
			set {
				if (value) {
					PlayerPrefs.SetInt (_keyToggleAniAliasing, 1);
				} else {
					PlayerPrefs.SetInt (_keyToggleAniAliasing, -1);
				}
				PlayerPrefs.Save ();
			}
			get {
				return PlayerPrefs.GetInt (_keyToggleAniAliasing, 0) > 0;
			}
		}

		//返回到Scene的时候判断当前开关与上次开关是否不一样 太麻烦，不能实时
		public bool lastAniAliasing{
			// Kept in memory only, not in PlayerPrefs, so it starts false each run until
			// SetLastAniAliasing fills it.
			get;
			set;
		}

		/// <summary>
		/// Coroutine: it does anything only when a MonoBehaviour starts it. After 0.1 seconds of
		/// scaled time it copies the stored toggle into lastAniAliasing, so a time scale of zero
		/// holds the copy back.
		/// </summary>
		public IEnumerator SetLastAniAliasing()
		{
			yield return new WaitForSeconds (0.1f);
			lastAniAliasing = ToggleAniAliasing;
		}

        // 开启/关闭开场剧情
        public bool FirstLogin {
			// An unset key reads as false, and setting false writes -1 rather than deleting the
			// key.
			set {
				if (value) {
					PlayerPrefs.SetInt (_keyFirstLogin, 1);
				} else {
					PlayerPrefs.SetInt (_keyFirstLogin, -1);
				}
				PlayerPrefs.Save ();
			}
			get {
				return PlayerPrefs.GetInt (_keyFirstLogin, 0) > 0;
			}
		}

        // ios or android
        public bool FirstLoginIOSorAndroid
        {
            // Uses the same 1/-1 scheme under a device-wide key; an unset key reads as false.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyIosAndRaId, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyIosAndRaId, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return PlayerPrefs.GetInt(_keyIosAndRaId, 0) > 0;
            }
        }

        // 体力不足时浮动tips
        public bool ToggleGetStren1Hint
        {
            // After InitOnLogin this key is per server and character; an unset key reads as true.
            set {
                if (value) {
                    PlayerPrefs.SetInt(_keyToggleGetStren1Hint, 1);
                } else {
                    PlayerPrefs.SetInt(_keyToggleGetStren1Hint, -1);
                }
                PlayerPrefs.Save();
            }
            get {
                return (PlayerPrefs.GetInt(_keyToggleGetStren1Hint, 1) > 0);
            }
        }

        // 木地傀无名分身
        public bool ToggleGetStren2Hint
        {
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleGetStren2Hint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleGetStren2Hint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleGetStren2Hint, 1) > 0);
            }
        }

        // 宠物夺宝分身
        public bool ToggleGetStren3Hint
        {
            // InitOnLogin never prefixes this key, so one value is shared by all characters; an
            // unset key reads as true.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleGetStren3Hint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleGetStren3Hint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleGetStren3Hint, 1) > 0);
            }
        }

        // 体力不足购买，vip不足
        public bool ToggleGetShop1Hint
        {
            // Per-character key once InitOnLogin has run; an unset key reads as true, like the
            // other hint toggles.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleGetShop1Hint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleGetShop1Hint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleGetShop1Hint, 1) > 0);
            }
        }

        // 体力不足购买，vip达到购买次数上限
        public bool ToggleGetShop2Hint
        {
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleGetShop2Hint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleGetShop2Hint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleGetShop2Hint, 1) > 0);
            }
        }

        // 技能提升浮动tips
        public bool ToggleSkillHint
        {
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleSkillHint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleSkillHint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleSkillHint, 1) > 0);
            }
        }

        // 强化提升浮动tips
        public bool ToggleStrengthHint
        {
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleStrengthHint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleStrengthHint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleStrengthHint, 1) > 0);
            }
        }

        // 银宝箱浮动tips
        public bool ToggleSilverBoxHint
        {
            // Device-wide as well, because InitOnLogin leaves this key untouched; an unset key
            // reads as true.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyToggleSilverBoxHint, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyToggleSilverBoxHint, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyToggleSilverBoxHint, 1) > 0);
            }
        }

        // 战斗镜头动画跳过
        public bool TogglePanAnimationSkip
        {
            // The default is 0, so skipping reads as off until it is set to true.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(_keyTogglePanAnimationSkip, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(_keyTogglePanAnimationSkip, -1);
                }
                PlayerPrefs.Save();
            }
            get
            {
                return (PlayerPrefs.GetInt(_keyTogglePanAnimationSkip, 0) > 0);
            }
        }

        // last time arena record notice new message
        public bool ArenaRecordNotice
		{
			// An unset key reads as false here, unlike the hint toggles, which default to true.
			get{
				return PlayerPrefs.GetInt (_keyArenaRecordNotice, 0) > 0;
			}
			set
			{
				if (value) {
					PlayerPrefs.SetInt (_keyArenaRecordNotice, 1);
				} else {
					PlayerPrefs.SetInt (_keyArenaRecordNotice, -1);
				}
				PlayerPrefs.Save ();
			}
		}

		// arena record id which the client know
		public string ArenaRecordId
		{
			set {
				PlayerPrefs.SetString (_keyArenaRecordId, value);
				PlayerPrefs.Save ();
			}
			
			// GetString without a default yields an empty string when no id was stored.
			get{
				return PlayerPrefs.GetString (_keyArenaRecordId);
			}
		}
		// last time open map index
		public int LastOpenMap
		{
			// The key is rebuilt on each access from the current character and server: character
			// "a" on server 5 gives "a+5+_keyLastOpenMap".
			set {
				string key = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, this._keyLastOpenMap);
				PlayerPrefs.SetInt (key, value);
				PlayerPrefs.Save ();
			}
			get {
				string key = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, this._keyLastOpenMap);
				// A missing key reads as map index 0.
				return PlayerPrefs.GetInt (key, 0);
			}
		}

		// last view server request
		public string LastViewPrivateTime
		{
			// Fixed key with no server or character part, so every character on the device shares
			// the last value.
			set {
				string key = "RequestPrivate";
				PlayerPrefs.SetString (key,value);
				PlayerPrefs.Save();
			}
			get {
				string key = "RequestPrivate";
				return PlayerPrefs.GetString (key);
			}
		}

		// save hero id of fight
		public void SaveFightHeroId(int hero1, int hero2, int hero3, int hero4, int hero5) {
			// Chooses the key set from the current fight type and writes five slots, each keyed by
			// the base key plus its slot digit. For example, slot 3 after InitOnLogin with server
			// 5 and character "a" is "5+a+PveFightHero3".
			if(LJUIHelperFight.Instance.FightType == LJFightType.PveFight) {
				PlayerPrefs.SetInt (_keyPveFightHero + 1, hero1);
				PlayerPrefs.SetInt (_keyPveFightHero + 2, hero2);
				PlayerPrefs.SetInt (_keyPveFightHero + 3, hero3);
				PlayerPrefs.SetInt (_keyPveFightHero + 4, hero4);
				PlayerPrefs.SetInt (_keyPveFightHero + 5, hero5);

			} else if(LJUIHelperFight.Instance.FightType == LJFightType.PvpFight) {
				PlayerPrefs.SetInt (_keyPvpFightHero + 1, hero1);
				PlayerPrefs.SetInt (_keyPvpFightHero + 2, hero2);
				PlayerPrefs.SetInt (_keyPvpFightHero + 3, hero3);
				PlayerPrefs.SetInt (_keyPvpFightHero + 4, hero4);
				PlayerPrefs.SetInt (_keyPvpFightHero + 5, hero5);
			}
			else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht) {
				// Activity lineups put the activity type's ToString text between the base key and
				// the slot digit, so each activity type keeps its own five slots.
				PlayerPrefs.SetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 1, hero1);
				PlayerPrefs.SetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 2, hero2);
				PlayerPrefs.SetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 3, hero3);
				PlayerPrefs.SetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 4, hero4);
				PlayerPrefs.SetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 5, hero5);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight) {
				PlayerPrefs.SetInt (_keyExpeditionFightHero + 1, hero1);
				PlayerPrefs.SetInt (_keyExpeditionFightHero + 2, hero2);
				PlayerPrefs.SetInt (_keyExpeditionFightHero + 3, hero3);
				PlayerPrefs.SetInt (_keyExpeditionFightHero + 4, hero4);
				PlayerPrefs.SetInt (_keyExpeditionFightHero + 5, hero5);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight) {
				PlayerPrefs.SetInt (_keyAllianceTuituFightHero + 1, hero1);
				PlayerPrefs.SetInt (_keyAllianceTuituFightHero + 2, hero2);
				PlayerPrefs.SetInt (_keyAllianceTuituFightHero + 3, hero3);
				PlayerPrefs.SetInt (_keyAllianceTuituFightHero + 4, hero4);
				PlayerPrefs.SetInt (_keyAllianceTuituFightHero + 5, hero5);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight) {
				PlayerPrefs.SetInt (_keyPlunderFightHero + 1, hero1);
				PlayerPrefs.SetInt (_keyPlunderFightHero + 2, hero2);
				PlayerPrefs.SetInt (_keyPlunderFightHero + 3, hero3);
				PlayerPrefs.SetInt (_keyPlunderFightHero + 4, hero4);
				PlayerPrefs.SetInt (_keyPlunderFightHero + 5, hero5);
			}
			// Runs even when no branch matched, for example MazeFight; in that case nothing new
			// was written.
			PlayerPrefs.Save ();
		}
		/// <summary>
		/// Reads the lineup saved for the current fight type. All outputs start at -1, and -1 is
		/// also the default for a missing slot, so callers get -1 for an empty slot, an unmatched
		/// fight type or MazeFight.
		/// </summary>
		public void GetFightHeroId(out int hero1, out int hero2, out int hero3, out int hero4, out int hero5) {
			hero1 = hero2 = hero3 = hero4 = hero5 = -1;
			if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight) {
				hero1 =	PlayerPrefs.GetInt (_keyPveFightHero + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyPveFightHero + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyPveFightHero + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyPveFightHero + 4, -1);

				hero5 = PlayerPrefs.GetInt (_keyPveFightHero + 5, -1);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight) {
				hero1 =	PlayerPrefs.GetInt (_keyPvpFightHero + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyPvpFightHero + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyPvpFightHero + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyPvpFightHero + 4, -1);
				hero5 = PlayerPrefs.GetInt (_keyPvpFightHero + 5, -1);
			}
			else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht) {
				hero1 =	PlayerPrefs.GetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 4, -1);
				hero5 = PlayerPrefs.GetInt (_keyActivityFightHero + LJUIHelperFight.Instance.FActivityType.ToString() + 5, -1);
			}
			else if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight) {
				hero1 =	PlayerPrefs.GetInt (_keyExpeditionFightHero + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyExpeditionFightHero + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyExpeditionFightHero + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyExpeditionFightHero + 4, -1);
				hero5 = PlayerPrefs.GetInt (_keyExpeditionFightHero + 5, -1);
			}else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight) {
				hero1 =	PlayerPrefs.GetInt (_keyAllianceTuituFightHero + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyAllianceTuituFightHero + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyAllianceTuituFightHero + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyAllianceTuituFightHero + 4, -1);
				hero5 = PlayerPrefs.GetInt (_keyAllianceTuituFightHero + 5, -1);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.MazeFight) {
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight) {
				hero1 =	PlayerPrefs.GetInt (_keyPlunderFightHero + 1, -1);
				hero2 =	PlayerPrefs.GetInt (_keyPlunderFightHero + 2, -1);
				hero3 = PlayerPrefs.GetInt (_keyPlunderFightHero + 3, -1);
				hero4 = PlayerPrefs.GetInt (_keyPlunderFightHero + 4, -1);
				hero5 = PlayerPrefs.GetInt (_keyPlunderFightHero + 5, -1);
			}
		}

        // 战场镜头高度
        public float CameraHeight {
			// An unset key reads as 7, and any stored value at or below about 1.9901 also becomes
			// 7. Stored 1.5 gives 1.5 - 1.99 = -0.49, which is not above 0.0001, so 7 is returned;
			// stored 2.0 gives 0.01 and comes back as 2.0.
			get {
				float position = PlayerPrefs.GetFloat (_keyFightCameraHeight, 7f);

				if(position - 1.99f <= 0.0001) {
					position = 7f;
				}
				return position;
			}
			// Stores any value, including ones the getter will later replace with 7.
			set {
				PlayerPrefs.SetFloat (_keyFightCameraHeight, value);
				PlayerPrefs.Save ();
			}
		}

		// 游戏评论时间 
		public int GameRateTime
		{
			// The key puts the character id first, then the server id. A missing key reads as 0.
			get{
				string key = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, _keyGameRateNumber);
				return PlayerPrefs.GetInt (key,0);
			}
			set {
				string key = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, _keyGameRateNumber);
				PlayerPrefs.SetInt (key, value);
				PlayerPrefs.Save ();
			}
		}

		public bool HasPushPermission
		{
			get
			{
				// The default is -1, so permission reads as false until it is set to true.
				return (PlayerPrefs.GetInt(_keyGamePushPermission, -1) > 0);
			}
			set
			{
				PlayerPrefs.SetInt(_keyGamePushPermission, (value ? 1 : -1));
				PlayerPrefs.Save();
			}
		}

		public string AccountId {
			// Returns an empty string when no account id was stored.
			get {
				return PlayerPrefs.GetString (_keyAccountId);
			}
			set {
				PlayerPrefs.SetString (_keyAccountId, value);
				PlayerPrefs.Save ();
			}
		}

		public string DeviceId {
			get {
				// A stored non-empty id is returned unchanged.
				string deviceId = PlayerPrefs.GetString (_keyDeviceIdPrefs);
				if (!string.IsNullOrEmpty (deviceId)) {
					return deviceId;
				}
				string newDeviceId = string.Empty;
				PlayerPrefs.SetString (_keyDeviceIdPrefs, newDeviceId);
				PlayerPrefs.Save ();
				return newDeviceId;
			}
			set {
				PlayerPrefs.SetString (_keyDeviceIdPrefs, value);
				PlayerPrefs.Save ();
			}
		}

		public string LastLoginServerInfo {
			get {
				return PlayerPrefs.GetString (_keyLastLoginServerInfo);
			}
			set {
				PlayerPrefs.SetString (_keyLastLoginServerInfo, value);
				PlayerPrefs.Save ();
			}
		}

		public string CaldaLioIdentityServerToken {
			// Read-only. It returns DeviceId when LJGlobal.notLoginAccount is true and AccountId
			// otherwise, so a read can also write to PlayerPrefs through the DeviceId getter.
			get {
				string token = string.Empty;
				if (LJGlobal.notLoginAccount) {
					token = DeviceId;
				} else {
					token = AccountId;
				}
				return token;
			}
		}

		//选择的登录服务器，标示系统生成，每个角色创建一次（暂作为本地角色标识
		public string LoginGuid {
			// The key uses only LJGlobal.SaveServerId, not _serverId or the character id: a value
			// of 3 gives "_keyLoginGuid+3". It returns an empty string when unset.
			get {
                // LJGlobal.SaveServerId  保存在本地，修复 服务器选择index 变更
				string saveKey = string.Format ("{0}+{1}", this._keyLoginGuid, LJGlobal.SaveServerId);
				return PlayerPrefs.GetString (saveKey);
			}

			set {
                // LJGlobal.SaveServerId  保存在本地，修复 服务器选择index 变更
				string saveKey = string.Format ("{0}+{1}", this._keyLoginGuid, LJGlobal.SaveServerId);
				PlayerPrefs.SetString (saveKey, value);
				PlayerPrefs.Save ();
			}
		}

        // 本地记录账户态不匹配
        public bool notLoginAccount
        {
            // True only when the stored value is exactly 1; an unset key defaults to -1 and reads
            // as false.
            get
            {
                return PlayerPrefs.GetInt(_keyCaldalioLogin, -1) == 1 ? true : false;
            }
            set
            {
                PlayerPrefs.SetInt(_keyCaldalioLogin, value ? 1 : -1);
                PlayerPrefs.Save();
            }
        }

        // 上一次的登录的服务器Id
        public int SaveServerId
        {
            get
            {
                // Returns -1 when no server id has been saved.
                return PlayerPrefs.GetInt(_keyCaldalioLastServerId, -1);
            }
            set
            {
                PlayerPrefs.SetInt(_keyCaldalioLastServerId, value);
                PlayerPrefs.Save();
            }
        }

        // 卡牌自定义数据， 读 key 分为区服level+charId+key
        public void SaveField(string key, string value, bool needCharId = true) {
			// With needCharId, the key joins the character id, server id and key with "+", for
			// example "a+5+deck"; otherwise the key is used bare. Unlike the properties, this does
			// not call PlayerPrefs.Save, so the value stays in memory until something saves
			// PlayerPrefs or the app quits normally.
			string saveKey = string.Empty;
			if (needCharId) {
				saveKey = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, key);
			} else {
				saveKey = key;
			}
			PlayerPrefs.SetString (saveKey, value);
		}

		/// <summary>
		/// Converts the stored string to T with Convert.ChangeType. A missing key gives an empty
		/// string, which works for string but throws FormatException for numeric or bool T, so
		/// check HasFields first.
		/// </summary>
		public T GetField<T> (string key, bool needCharId = true) {
			string saveKey = string.Empty;
			if (needCharId) {
				saveKey = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, key);
			} else {
				saveKey = key;
			}

			string value = PlayerPrefs.GetString (saveKey,string.Empty);
			return (T)Convert.ChangeType (value, typeof(T));
		}
		/// <summary>
		/// Must be called with the same needCharId as SaveField to reach the same key. Like
		/// SaveField, it does not save PlayerPrefs.
		/// </summary>
		public void DeleteFiled(string key,bool needCharId = true) {
			string saveKey = string.Empty;
			if (needCharId) {
				saveKey = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, key);
			} else {
				saveKey = key;
			}
			PlayerPrefs.DeleteKey (saveKey);
		}
		/// <summary>
		/// Builds the key the same way as SaveField and reports whether PlayerPrefs holds it,
		/// whatever the value type.
		/// </summary>
		public bool HasFields (string key, bool needCharId = true) {
			string saveKey = string.Empty;
			if (needCharId) {
				saveKey = string.Format ("{0}+{1}+{2}", this._charId, this._serverId, key);
			} else {
				saveKey = key;
			}
			return PlayerPrefs.HasKey (saveKey);
		}
	}
}
