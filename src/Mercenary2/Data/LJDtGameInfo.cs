/*
 * Holds the game configuration that LJPDtGameInfo reads from JSON. GameInfo, with its nested
 * GameUrls and list of GameServerInfo, is the settable shape the JSON reader fills. LJPDtGameInfo
 * then copies most of its fields into LJDtGameInfo, whose setters are mostly protected, so
 * subclasses such as LJPDtGameInfo write them. The CaldaLio URLs of GameInfo are not kept on
 * LJDtGameInfo; they are written to LJGlobal instead.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;

namespace Cymevel.Mercenary2.Data
{
	// || 功能：服务器配置数据
	public class GameUrls
	{
		public GameUrls()
		{
		}

		public string AnnouncementUrl { get; set; }

		public string NewVersionNoticeUrl { get; set; }

		public string ResourceUrlAndroid { get; set; }

		public string ResourceUrlIos { get; set; }

		public string ExchangeRateUrl { get; set; }

		/// <summary>
		/// After each successful parse, LJPDtGameInfo passes this value to LJCatchCrash.SetLogUrl.
		/// </summary>
		public string LogUrl { get; set; }

		public string TokenServerUrl { get; set; }

		/// <summary>
		/// This is separate from GameInfo.UpdateUrl, which is the one copied into
		/// LJDtGameInfo.UpdateUrl.
		/// </summary>
		public string UpdateUrl { get; set; }

		public string PlatformLoginUrl { get; set; }

		public string PlatformRegisterUrl { get; set; }

        public string PlatformForgetPwdUrl { get; set; }
	}

	public class GameServerInfo
	{
		public GameServerInfo()
		{
		}

		public int GameServerIndex { get; set; }

		public int GameServerId { get; set; }

		public string GameServerName { get; set; }

		public string GameServerIp { get; set; }

		public int Port { get; set; }

		public string BulltinServerUrl { get; set; }

		public int Status { get; set; }

		public byte NoticeState { get; protected set; }

		public string NoticeUrl { get; protected set; }

        public string FeedbackUrl { get; protected set; }
	}

	/// <summary>
	/// Public setters let the JsonFx reader in LJPDtGameInfo fill each property from the
	/// configuration JSON.
	/// </summary>
	public class GameInfo
	{
		public GameInfo()
		{
		}

		public int GameId { get; set; }

		public string GameName { get; set; }

		public int ResourceVersion { get; set; }

		public bool AdStatus { get; set; }

		public string TalkingData { get; set; }

		public GameUrls GameUrls { get; set; }

		public List<GameServerInfo> GameServerInfos { get; set; }

		public int NeedForceUpdate { get; set; }

		public string AdState { get; set; }

		public Byte NoticeState { get; set; }

		public string NoticeUrl { get; set; }

		public Byte UpdateState { get; set; }

		public string UpdateUrl { get; set; }

		/// <summary>
		/// The CaldaLio URLs, including the two Change ones below, are copied into static LJGlobal
		/// fields rather than into LJDtGameInfo; CaldaLioSwitchCodeConfirmUrl is stored as
		/// LJGlobal.CaldaLioGetSwitchCodeUrl.
		/// </summary>
		public string CaldaLioIdentifyServerUrl { get; set; }

		public string CaldaLioServerInfosUrl { get; set; }

		public string CaldaLioSwitchCodeConfirmUrl { get; set; }

		public byte MaintenanceNoticeState { get; set; }

		public string MaintenanceNoticeUrl { get; set; }

		public byte MaintenanceWillNoticeState { get; set; }

		public string MaintenanceWillNoticeUrl { get; set; }

		public string PushMessageRegisterDeviceTokenUrl { get; set; }

		public int LowSpeedValue { get; set; }

		public string FeedbackUrl { get; set; }

		public int MfaceResVersion { get; set; }

		public string ChangeCaldaLioIdentifyServerUrl { get; set; }

		public string ChangeCaldaLioIdentifyUrl { get; set; }
	}

	public class LJDtGameInfo : LJData
	{
		/// <summary>
		/// Holds the same list instance as the parsed GameInfo, because LJPDtGameInfo assigns it by
		/// reference.
		/// </summary>
		protected List<GameServerInfo> gameServerInfos;

		public LJDtGameInfo()
		{
		}

		public int GameId { get; protected set; }

		public string GameName { get; protected set; }

		/// <summary>
		/// This is narrower than GameInfo.ResourceVersion, because the int is cast to ushort on
		/// copy. In the default unchecked context, 70000 arrives as 4464.
		/// </summary>
		public ushort ResourceVersion { get; protected set; }

		public bool AdStatus { get; protected set; }

		public string TalkingData { get; protected set; }

		public GameUrls GameUrls { get; protected set; }

		public List<GameServerInfo> GameServerInfos
		{
			get
			{
				// Returns a new list on every read, so callers can add or remove entries without
				// touching the stored list; the GameServerInfo objects themselves are shared.
				return new List<GameServerInfo>(this.gameServerInfos);
			}
		}

		public int NeedForceUpdate { get; protected set; }

		public string AdState { get; protected set; }

		public Byte NoticeState { get; protected set; }

		public string NoticeUrl { get; protected set; }

		public Byte UpdateState { get; protected set; }

		public string UpdateUrl { get; protected set; }

		public Byte MaintenanceNoticeState { get; protected set; }

		public string MaintenanceNoticeUrl { get; protected set; }

		public Byte MaintenanceWillNoticeState { get; protected set; }

		public string MaintenanceWillNoticeUrl { get; protected set; }

		public string PushMessageRegisterDeviceTokenUrl { get; protected set; }

		/// <summary>
		/// Unlike the other properties here, LowSpeedValue and MfaceResVersion can be set from
		/// outside the class hierarchy.
		/// </summary>
		public int LowSpeedValue { get; set; }

        public string FeedbackUrl { get; protected set; }

        public int MfaceResVersion { get; set; }
	}
}
