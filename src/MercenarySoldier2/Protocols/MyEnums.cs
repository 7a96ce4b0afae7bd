namespace Cymevel.MercenarySoldier2.Protocols{

	/// <summary>
	/// 属性种类
	/// </summary>
	public enum LJAttrTypeEnum
	{
		// 1 ~ 20 基础属性
		
		/// <summary>
		/// 力量
		/// </summary>
		Strength = 1,
		/// <summary>
		/// 敏捷
		/// </summary>
		Agility = 2,
		/// <summary>
		/// 智力
		/// </summary>
		Intelligence = 3,
            
		/// <summary>
		/// 生命值
		/// </summary>
		Health = 11,
		/// <summary>
		/// 物攻
		/// </summary>
		PhyAttact = 12,
		/// <summary>
		/// 物防
		/// </summary>    
		PhyArmor = 13,
		/// <summary>
		/// 物暴
		/// </summary>
		PhyCritical = 14,
		/// <summary>
		/// 魔攻
		/// </summary>
		ManaAttact = 15,
		/// <summary>
		/// 魔防
		/// </summary>
		ManaResistances = 16,
		/// <summary>
		/// 魔爆
		/// </summary>
		ManaCritical = 17,
		/// <summary>
		/// 能量恢复
		/// </summary>
		EnergyRecovery = 18,
		/// <summary>
		/// 生命恢复
		/// </summary>
		HealthRecovery = 19,
		/// <summary>
		/// 攻击速度
		/// </summary>
		AttachSpeed = 20,


		// 101 ~ 200 战斗属性扩展

		/// <summary>
		/// 物理命中
		/// </summary>
		PhyHit = 101,
		
		/// <summary>
		/// 物理闪避
		/// </summary>
		PhyDodge = 102,
		
        /// <summary>
        /// 魔法命中
        /// </summary>
		ManaHit = 103,
		
		/// <summary>
		/// 魔法闪避
		/// </summary>
		ManaDodge = 104,
		
		/// <summary>
		/// 破甲 -- 降低目标物理防御% 
		/// </summary>
		DecPhyArmor = 105,
		
		/// <summary>
		/// 破魔 -- 降低目标魔法防御%
		/// </summary>
		DecManaResistances = 106,
		
		/// <summary>
		/// 吸血 -- 造成伤害按百分比吸取生命%
		/// </summary>
		SuckBloodRatio = 107,
		
		/// <summary>
		/// 吸血 -- 造成伤害吸取固定值
		/// </summary>
		SuckBloodNumber = 108,
		
		/// <summary>
		/// 暴击伤害 -- 暴击时造成％伤害加成%
		/// </summary>
		CriticalDamage = 109,
		
		/// <summary>
		/// 回复效果 -- 治疗效果提升%
		/// </summary>
		HealEffect = 110,
		
		/// <summary>
		/// 暴走屠龙 -- 几率发动暴走%
		/// </summary>
		SpurtRatio = 111,
		
		/// <summary>
		/// 暴走范围 -- 暴走的范围系数%
		/// </summary>
		SpurtRange = 112,

		/// <summary>
		/// 移动速度
		/// </summary>
		MoveSpeed = 113,
        
		/// <summary>
		/// 能量额外
		/// </summary>
		EnergyExtra    = 114,
        
		/// <summary>
		/// 连击伤害百分比
		/// </summary>
		LinkDamageRatio =201,
        
		/// <summary>
		/// 反伤率
		/// </summary>
		ReflectRate = 202,
		/// <summary>
		/// 反伤伤害
		/// </summary>
		ReflectRatio = 203,
        
		/// <summary>
		/// 格挡次数
		/// </summary>
		BlockNumber  = 204,
        
		/// <summary>
		/// 物理护盾免伤
		/// </summary>
		BlockPhyRate = 205,
		/// <summary>
		/// 魔法护盾免伤
		/// </summary>
		BlockManaRate= 206,
		/// <summary>
		/// 物理护盾值=伤害*参数（千分比）
		/// </summary>
		BlockPhyRatio = 207,
		/// <summary>
		/// 魔法护盾值=伤害*参数（千分比）
		/// </summary>
		BlockManaRatio= 208,
		/// <summary>
		/// 物理护盾值（固定值）
		/// </summary>
		BlockPhy = 209,
		/// <summary>
		/// 魔法护盾值（固定值）
		/// </summary>
		BlockMana= 210,

        /// <summary>
        /// 反弹几率
        /// </summary>
		ReboundRate = 211,
		/// <summary>
		/// 反弹伤害
		/// </summary>
		ReboundRatio = 212,

		// 301 ~ 304 战斗中状态属性
		
		/// <summary>
		/// 控制
		/// </summary>
		Controlled = 301,
        
		/// <summary>
		/// 禁魔
		/// </summary>
		Silence = 302,
        
		/// <summary>
		/// 强行移动
		/// </summary>
		ForceMove = 303,
        
		/// <summary>
		/// 禁物
		/// </summary>
		DisableAttack = 304,
        

		// baseAtrr 基础属性
		// 5001 ~ 5020 基础属性

		StrengthM = 5001,
		/// <summary>
		/// Each M member is its base attribute plus 5000, so StrengthM is 5000 + 1 = 5001 and
		/// HealthM is 5000 + 11 = 5011. Keep that offset when adding an attribute, or base and M
		/// codes will no longer pair up.
		/// </summary>
		AgilityM = 5002,
		IntelligenceM = 5003,
		HealthM= 5011,
		PhyAttactM = 5012,
		PhyArmorM = 5013,
		PhyCriticalM = 5014,
		ManaAttactM = 5015,
		ManaResistancesM = 5016,
		ManaCriticalM = 5017,
		EnergyRecoveryM = 5018,
		HealthRecoveryM= 5019,
		AttachSpeedM= 5020,


		// battle 战斗属性 101 ~ 200 战斗属性扩展
		PhyHitM = 5101,
		/// <summary>
		/// The combat extensions follow the same +5000 rule, for example PhyDodge 102 becomes
		/// PhyDodgeM 5102.
		/// </summary>
		PhyDodgeM = 5102,
		ManaHitM= 5103,
		ManaDodgeM = 5104,
		DecPhyArmorM = 5105,
		DecManaResistancesM = 5106,
		SuckBloodRatioM = 5107,
		SuckBloodNumberM = 5108,
		CriticalDamageM = 5109,
		HealEffectM = 5110,
		SpurtRatioM = 5111,
		SpurtRangeM = 5112,

		MoveSpeedM=5113,
		EnergyExtraM = 5114,
        
		/// <summary>
		/// The 201–212 block maps to 5201–5212 here, so LinkDamageRatio 201 becomes 5201.
		/// </summary>
		LinkDamageRatioM =5201,
		ReflectRateM = 5202,
		ReflectRatioM = 5203,
        BlockNumberM = 5204,
		BlockPhyRateM = 5205,
		BlockManaRateM= 5206,
		BlockPhyRatioM = 5207,
		BlockManaRatioM= 5208,
		BlockPhyM = 5209,
		BlockManaM= 5210,
		ReboundRateM = 5211,
		ReboundRatioM = 5212,
        
		// 状态属性
		
		ControlledM = 5301,
		/// <summary>
		/// The status attributes 301–304 map to 5301–5304.
		/// </summary>
		SilenceM = 5302,
		ForceMoveM = 5303,
		DisableAttackM = 5304,
		
		// total 总属性
		StrengthTotal = 6001,
		/// <summary>
		/// Each Total member is its base attribute plus 6000, so Agility 2 becomes AgilityTotal
		/// 6002 and PhyAttact 12 becomes PhyAttactTotal 6012. A new attribute needs a base, an M
		/// and a Total entry at matching offsets.
		/// </summary>
		AgilityTotal = 6002,
		IntelligenceTotal = 6003,
		HealthTotal= 6011,
		PhyAttactTotal = 6012,
		PhyArmorTotal = 6013,
		PhyCriticalTotal = 6014,
		ManaAttactTotal = 6015,
		ManaResistancesTotal = 6016,
		ManaCriticalTotal = 6017,
		EnergyRecoveryTotal = 6018,
		HealthRecoveryTotal= 6019,
		AttachSpeedTotal= 6020,


		// battle 战斗属性 101 ~ 200 战斗属性扩展
		PhyHitTotal = 6101,
		/// <summary>
		/// Combat extensions keep the +6000 rule, for example PhyDodge 102 becomes PhyDodgeTotal
		/// 6102.
		/// </summary>
		PhyDodgeTotal = 6102,
		ManaHitTotal= 6103,
		ManaDodgeTotal = 6104,
		DecPhyArmorTotal = 6105,
		DecManaResistancesTotal = 6106,
		SuckBloodRatioTotal = 6107,
		SuckBloodNumberTotal = 6108,
		CriticalDamageTotal = 6109,
		HealEffectTotal = 6110,
		SpurtRatioTotal = 6111,
		SpurtRangeTotal = 6112,
        
		MoveSpeedTotal=6113,
		EnergyExtraTotal =6114,
        
		/// <summary>
		/// The 201–212 block maps to 6201–6212.
		/// </summary>
		LinkDamageRatioTotal =6201,
		ReflectRateTotal = 6202,
		ReflectRatioTotal = 6203,
        BlockNumberTotal = 6204,
		BlockPhyRateTotal = 6205,
		BlockManaRateTotal= 6206,
		BlockPhyRatioTotal = 6207,
		BlockManaRatioTotal= 6208,
		BlockPhyTotal = 6209,
		BlockManaTotal= 6210,
		ReboundRateTotal = 6211,
		ReboundRatioTotal = 6212,
		// 状态属性
		
		ControlledTotal = 6301,
		/// <summary>
		/// The status attributes 301–304 map to 6301–6304.
		/// </summary>
		SilenceTotal = 6302,
		ForceMoveTotal = 6303,
		DisableAttackTotal = 6304,
	}
    
    
    /// <summary>
    /// 战报类型
    /// </summary>
    public enum LJBattleReportTypeEnum
    {
        /// <summary>
        /// Zero is the default of an unset enum field, so None marks a report with no type.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// 竞技场
        /// </summary>
        Arena = 1,
    }
    
	/// <summary>
	/// 宝箱类型
	/// </summary>
	public enum LJBoxTypeEnum
	{
		/// <summary>
		/// 黄铜箱
		/// </summary>
		BoxSilver = 1,
		/// <summary>
		/// 黄金箱
		/// </summary>
		BoxGold = 2,
        
        /// <summary>
        /// 魂珠箱
        /// </summary>
		BoxSoul = 3,
	}

	/// <summary>
	/// 场景角色类型
	/// </summary>
	public enum LJCharType
	{
		/// <summary>
		/// 玩家
		/// </summary>
		Player = 1,
        
		/// <summary>
		/// Npc
		/// </summary>
		Npc = 2,

	    /// <summary>
	    /// 怪物组
	    /// </summary>
	    MonsterTeam = 3,
	}
	

    /// <summary>
    /// 聊天频道
    /// </summary>
    public enum LJChatChannelTypeEnum
    {
        /// <summary>
        /// Zero stays None so an unset channel field is not read as World.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// 世界频道
        /// </summary>
        World = 1,
        
        /// <summary>
        /// 联盟频道
        /// </summary>
        Alliance = 2,
        
        /// <summary>
        /// 密屏频道
        /// </summary>
        Privacy = 3,
    }

    /// <summary>
    /// 条件检查类型
    /// </summary>
    public enum LJConditionCheckTypeEnum
    {
        /// <summary>
        /// 英雄阵营
        /// </summary>
        HeroCamp = 1,

        /// <summary>
        /// 英雄等级
        /// </summary>
        HeroLevel = 2,
    }
    
	/// <summary>
	/// 发送条件类型
	/// </summary>
	public enum LJConditionTypeEnum
	{
	    
        // 日期
    	
    	/// <summary>
    	/// 不限时间
    	/// </summary>
    	AbsoluteDate     = 1,
        
    	/// <summary>
    	/// 服务器开启时间(相对服务器开服时间天数)
    	/// </summary>
    	ServerDate       = 2,
    	
    	/// <summary>
    	/// 角色创建时间（相对角色创建时间天数）
    	/// </summary>
    	CreateCharDate   = 3,
    	
    	/// <summary>
    	/// 离线补偿
    	/// </summary>
    	OffLineDate      = 4,
    	
        /// <summary>
        /// 领取礼包时间
        /// </summary>
    	GetGiftDate      = 5,
    	
        /// <summary>
        /// 赠送好友
        /// </summary>
    	SendGiftDate     = 7,
    	
        /// <summary>
        /// 角色创建时间（绝对时间）
        /// </summary>
		AbsoluteCreateChar = 8,
        
        /// <summary>
        /// 离线补偿(绝对时间)
        /// </summary>
		AbsoluteOfflineDate = 9,
        
    	/// <summary>
    	/// Date condition kinds use the codes below 20, and character condition kinds start at 100.
    	/// New date kinds belong below this value and character kinds from 100 up. Codes 6 and
    	/// 10–19 are unassigned.
    	/// </summary>
    	DateLast          = 20,
        
        // 角色属性
        
        /// <summary>
        /// 角色等级
        /// </summary>
        CharLevel=100,
    	/// <summary>
    	/// VIP等级
    	/// </summary>
    	Vip = 101,
        
        /// <summary>
        /// 角色阵营
        /// </summary>
        Country = 102,
        
        /// <summary>
        /// 获得点赞数
        /// </summary>
        GetNumber=103,
        
        /// <summary>
        /// 当天获得点赞数
        /// </summary>
        DayGetNumber=104,
        
        /// <summary>
        /// 竞技场排名
        /// </summary>
        ArenaTop=105,
        
        /// <summary>
        /// 竞技场战绩
        /// </summary>
        ArenaStatistics=106,
        
        /// <summary>
        /// 历史总充值
        /// </summary>
        HistoryCharge=107,
        
        /// <summary>
        /// 历史总消费
        /// </summary>
        HistorySpend=108,
        
        /// <summary>
        /// 在线领取
        /// </summary>
        OnLineDate=109,
        
        /// <summary>
        /// 联盟等级
        /// </summary>
        Alliance=110,
        
        /// <summary>
        /// pve难度
        /// </summary>
        PVEProgress=111,
        
        /// <summary>
        /// 今日充值
        /// </summary>
        Charge=112,
        
        /// <summary>
        /// VIP经验
        /// </summary>
        VipExp=113,
        
        /// <summary>
        /// These two codes start a separate range at 150, apart from the character conditions at
        /// 100–113.
        /// </summary>
        OpenSumTimes=150,
        OpenDayTimes=151
	}
    
    
    /// <summary>
    /// 钻石流水操作类型
    /// </summary>
    public enum LJDiamonLogType
    {
        /// <summary>
        ///  获得
        /// </summary>
        Get = 1,
        
        /// <summary>
        ///  消费
        /// </summary>
        Spend =2,
    }
    /// <summary>
    /// 掉落类型[4-7]需要客户端处理掉落类型的jason文件
    /// </summary>   
    //此处是scheme 里 小大掉落。日常任务。
    public enum LJDropDownEnum
    {
        /// <summary>
        /// 金币
        /// </summary>
        Gold  = 1,        
        /// <summary>
        /// 钻石
        /// </summary>
        Diamond = 2,
        /// <summary>
        /// 现金
        /// </summary>
        XDL = 3,
        /// <summary>
        /// 龙币
        /// </summary>
        DragonCoin = 4,
        /// <summary>
        /// 荣誉点
        /// </summary>
        RacePoint = 5,
        /// <summary>
        /// 绑钻
        /// </summary>
        Diamond2 = 6,        
        /// <summary>
        /// 物品
        /// </summary>
        Item = 11,        
        /// <summary>
        /// 装备
        /// </summary>
        Equipment = 12,
        /// <summary>
        /// 武将
        /// </summary>
        Hero = 13,        
        /// <summary>
        /// 玩家经验
        /// </summary>
        CharExp = 14, 
        /// <summary>
        /// 玩家vip经验
        /// </summary>
        VipExp = 15,        
        /// <summary>
        /// 装备强化石
        /// </summary>
        MysticCastleCoin = 16,
        /// <summary>
        /// 材料（奥秘印记）
        /// </summary>
        Material = 17,
        /// <summary>
        /// 体力
        /// </summary>
        Stamina = 18,
        /// <summary>
        /// 联盟币
        /// </summary>
        AllianceCoin = 19,
        /// <summary>
        /// 技能点
        /// </summary>
        SkillNumber = 101,
    }
    

    //此处是DropTableType 掉落包 掉落内容类型
    public enum LJDropRateContentType
    {
        /// <summary>
        /// 子掉落包
        /// </summary>
        SubDrop = 1,
        /// <summary>
        /// 任务
        /// </summary>
        Mission = 2,
        /// <summary>
        /// 物品
        /// </summary>
        Item = 3,
        /// <summary>
        /// 货币
        /// </summary>
        Money = 4,
        /// <summary>
        /// 物品类型
        /// </summary>
        ItemType = 5,
        /// <summary>
        /// 商品
        /// </summary>
        ShopItem = 6,
        /// <summary>
        /// MonsterDownType
        /// </summary>
        DownType = 7,       
    }
    
    
    /// <summary>
    /// 日常任务启动类型
    /// </summary>
    public enum LJEGStartType
    {
        /// <summary>
        /// 不启动
        /// </summary>
        UnStart = 1,
        /// <summary>
        /// 启动
        /// </summary>
        Start = 2,
    }

	/// <summary>
	/// 装备品质
	/// </summary>
	public enum LJEquipmentEnum
	{
		/// <summary>
		/// Zero means no quality. The real qualities run 1–5 from White to Orange.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// 白
		/// </summary>
		White = 1,
		/// <summary>
		/// 绿
		/// </summary>
		Green = 2,
		/// <summary>
		/// 蓝
		/// </summary>
		Blue = 3,
		/// <summary>
		/// 紫
		/// </summary>
		Purple = 4,
		/// <summary>
		/// 橙
		/// </summary>
		Orange = 5,
	}

	/// <summary>
	/// 装备位置
	/// </summary>
	public enum LJEquipmentPositionEnum
	{
		/// <summary>
		/// Slots are numbered 1–6 with no zero, so a default of 0 matches no slot.
		/// </summary>
		Pos1 = 1, 	// 武器
		Pos2 = 2, 	// 衣服
		Pos3 = 3,	// 手
		Pos4 = 4,	// 鞋
		Pos5 = 5,	// 项链
		Pos6 = 6,	// 头盔
	}
	

    
	/// <summary>
	/// 兑换钱币类型
	/// </summary>
	public enum LJExchangeMoneyTypeEnum
	{
		/// <summary>
		/// The numbers are sent as they are, so each exchange kind keeps its code.
		/// </summary>
		Diamond2XDL = 1,			// 绑钻兑换现金 
		Diamond2Gold = 2,			// 绑钻兑换金币 
	}

    /// <summary>
    /// 好友状态
    /// </summary>
    public enum LJFriendOnlineType
    {
        /// <summary>
        /// 在线
        /// </summary>
        Online = 1,

        /// <summary>
        /// 离线
        /// </summary>
        Leave = 2,
    }
    
    /// <summary>
    /// 响应好友请求指令-类型
    /// </summary>
    public enum LJFriendRequestOpt
    {
        /// <summary>
        /// 接收
        /// </summary>
        Accept = 1,

        /// <summary>
        /// 拒绝
        /// </summary>
        Refuse = 2,
    }

	/// <summary>
	/// 功能开启条件类型
	/// </summary>
	public enum LJFunConditionType
	{
		Map = 1,	// 地图
		Mission = 2,	// 任务
	}
	
	/// <summary>
	/// 功能类型-开启查询
	/// </summary>
	public enum LJFunTypeEnum{
		War = 1,			// 战斗
		CallBox = 3,		// 募宝阁
		Arena = 4,			// 竞技场
		Shop = 5,			// 商城
		Alliance = 8,	// 联盟
		BurnExpedition = 9,	// 焚城远征
		ExchangeGold = 10,	// 钻石兑换金币
		PhysicalBuy = 11,	// 体力兑换
		ShopSpecial = 12,	// 出售特惠
		Chat = 13,	// 聊天
		CharLabyrinth = 14,	// 个人试炼
		EquipMagic = 15,	// 魔晶
		ItemMerge = 16,	// 兼容
		PVEActivity = 17,	// 主线-外传
		ExclusiveEquipment = 18,	// 专属装备
    }
	
	/// <summary>
	/// 指引触发条件类型
	/// </summary>
	public enum LJGuideFinishTypeEnum
	{
		CharBox = 1,	// 孵化宝箱
		HeroSkillUp = 2,	// 英雄技能升级
		HeroAddEquip = 3,	// 武将装备
	}

	/// <summary>
	/// 英雄状态
	/// </summary>
	public enum LJHeroStateTypeEnum
	{
		None = 0,
		
		//派遣中
		Dispatching = 1,
	}

	/// <summary>
	/// 物品类型
	/// </summary>
	public enum LJItemTypeEnum
	{
		None = 0,

		/// <summary>
		/// Item type codes start at 11. Nothing uses 1–10, and 0 is None.
		/// </summary>
		Equip = 11,			// 装备
		Reel = 12,          // 卷轴
        CharExp = 13,		// 角色经验
		/// <summary>
		/// Keep 14 assigned even without use, so items already carrying it still map to this
		/// member.
		/// </summary>
		HeroExp = 14,		// 英雄升级经验。。已废弃
		HeroFrag = 15,		// 英雄碎片
		Gold = 16,			// 黄金
		Frag = 17,			// 碎片
		Box = 18,			// 宝箱
		FighteReel = 19,            // 战斗卷轴
		MagicAdd=20,	// 魔晶激活
		Relive =21,		// 复活
		Key =22,		// 钥匙
		Crystal =23,	// 英雄升级材料
		
		/// <summary>
		/// A second block starts at 30 for battle items, leaving 24–29 unassigned.
		/// </summary>
		BattleItemStuff = 30,	// 战斗材料
		BattleItem = 31,		// 战斗道具
		BattleDropItem = 32,	// 战斗掉落道具
		
		ExclusiveMaterial = 33,	// 专属材料
        
        ExclusiveMaterialChip = 34,	// 专属材料碎片

		/// <summary>
		/// Kinds that only some screens name (hero drops, reward preview groups). Nothing sends
		/// them yet, so the lists that sort by them stay empty.
		/// </summary>
		Hero = 35,
		WingEquip = 36,
		LiuglyEquip = 37,
		EquipMaterial = 38,
		XStone = 39,
		ItemPackage = 40,
		Treasure = 41,
		FragTreasure = 42,
	}

	

	/// <summary>
	/// 邮件送邮方式
	/// </summary>
	public enum LJMailSendTypeEnum
	{
		None = 0,
		
		/// <summary>
		/// 自动发送
		/// </summary>
		Auto = 1,
        
		/// <summary>
		/// Event事件触发
		/// </summary>
		Event = 2,
		
    	/// <summary>
    	/// Trigger方式
    	/// </summary>
    	Trigger = 3,
	}
    
	/// <summary>
	/// 邮件类型
	/// </summary>
	public enum LJMailTypeEnum
	{
        None = 0,
        
	    // 系统邮件

		/// <summary>
		/// 公告
		/// </summary>
		Notice = 1,
        
		/// <summary>
		/// 透传类型按照之前的
		/// </summary>
		System = 2,
        
		/// <summary>
		/// 平台类型按照之前的
		/// </summary>
		Flat = 3,
        
		/// <summary>
		/// 活动竞技场
		/// </summary>
		ActiveAren = 4,
        
		/// <summary>
		/// 公会
		/// </summary>
		Alliance = 5,
        
	    // 角色邮件

		/// <summary>
		/// 角色邮件
		/// </summary>
		Char = 100,
	}

	/// <summary>
	/// 副本类型
	/// </summary>
	public enum LJMapTypeEnum
	{
		None = 0,

	    /// <summary>
	    /// 普通
	    /// </summary>
		Common = 1,
        
        /// <summary>
        /// 菁英
        /// </summary>
		Elite = 2,
        
        /// <summary>
        /// 活动
        /// </summary>
		Activity = 3,

        /// <summary>
        /// 焚城远征
        /// </summary>
		Expedition = 4,

        /// <summary>
        /// 个人试炼
        /// </summary>
		Labyrinth = 5,

        /// <summary>
        /// 工会副本
        /// </summary>
		Alliance = 6,

        /// <summary>
        /// 专属装备
        /// </summary>
		Exclusive = 7,
    }

	/// <summary>
	/// 迷宫格子类型
	/// </summary>
	public enum LJMazeCellType
	{
		None = 0,
		
		Item = 1,      //Event Item	
		Moster = 2,    //Battle
		Boss = 3,		//Boss
	}

	/// <summary>
	/// 迷宫方向
	/// </summary>
	public enum LJMazeDirection
	{
		/// <summary>
		/// Directions run from 0 to 3 in the order up, left, down, right, so the opposite of d is
		/// (d + 2) % 4. For example Left 1 gives (1 + 2) % 4 = 3, which is Right.
		/// </summary>
		Up = 0,
		Left = 1,
		Down  = 2,
		Right = 3,
	}

	/// <summary>
	/// 迷宫状态
	/// </summary>
	public enum LJMazeState
	{
		Open = 1,
		Stop = 2,
	}
	
    
	/// <summary>
	/// 副本关卡类型
	/// </summary>
	public enum LJMissionTypeEnum
	{		
		//单关卡
		One = 1,
		
		//Boss关卡
		Boss = 2,
		
		//精英关卡
		Elit = 3,
		
		/// <summary>
		/// 工会副本类型
		/// </summary>
		Alliance = 4,
	}


	/// <summary>
	/// 钱币使用方法
	/// </summary>
	public enum LJMoneyOptEnum
	{
		/// <summary>
		/// 充值
		/// </summary>
		Rechage = 1,
		
		/// <summary>
		/// 消费
		/// </summary>
		Spend = 2,
		
		/// <summary>
		/// 重置
		/// </summary>
		Reset = 3,
	}

	/// <summary>
	/// 钱币种类
	/// </summary>
	public enum LJMoneyTypeEnum
	{
		/// <summary>
		/// Zero means no currency. DiamondTotal 4 is described as a sum of other diamond kinds, not
		/// a currency of its own.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// 钻石
		/// </summary>
		Diamond = 1,
        
        /// <summary>
        /// 绑钻
        /// </summary>
		Diamond1 = 2,
        
        /// <summary>
        /// 绑钻2
        /// </summary>
		Diamond2 = 3,
        
        /// <summary>
        /// 钻石总计，为钻石1+绑钻
        /// </summary>
		DiamondTotal = 4,
        
		/// <summary>
		/// 金币
		/// </summary>
		Gold = 10,
        
        /// <summary>
        /// 现金
        /// </summary>
		XDL = 11,
        
		/// <summary>
		/// 体力点
		/// </summary>
		StaminaPoint = 12,
        
		/// <summary>
		/// 龙币
		/// </summary>
		DragonCoin = 13,

		/// <summary>
		/// 荣誉点数
		/// </summary>
		RacePoint = 14,

		/// <summary>
		/// 装备强化石
		/// </summary>
		MysticCastleCoin = 15,

		/// <summary>
		/// 联盟钱币
		/// </summary>
		AllianceCoin = 16,

		/// <summary>
		/// 联盟贡献点
		/// </summary>
		Contribution = 17,

		/// <summary>
		/// 玩家角色经验
		/// </summary>
		CharExp = 21,

		/// <summary>
		/// VIP
		/// </summary>
		VipExp = 100,
	}

	/// <summary>
	///在线状态
	/// </summary>
	public enum LJOnlineState
	{
		/// <summary>
		/// 在线
		/// </summary>
		Online = 0,

		/// <summary>
		/// 登陆方掉线
		/// </summary>
		Offline = 1,

		/// <summary>
		/// 被踢掉线
		/// </summary>
		BreakOff = 2,
	}

	/// <summary>
	/// 运营活动类型
	/// </summary>
	public enum LJOperatingActivityTypeEnum
	{
		/// <summary>
		/// 充值返利
		/// </summary>
		Rechage = 1,
		
		/// <summary>
		/// VIP返利
		/// </summary>
		Vip = 2,
		
		/// <summary>
		/// 团购优惠
		/// </summary>
		Team = 3,
		
		/// <summary>
		/// 消费返利
		/// </summary>
		Spend = 4,
		
		/// <summary>
		/// 武将战力
		/// </summary>
		HeroPower = 5,
        
		/// <summary>
		/// 超值限购折扣 
		/// </summary>
		UPLevelDiscount = 6,
	}
	
	/// <summary>
	/// 相对时间类型
	/// </summary>
	public enum LJOppositeTimeTypeEnum
	{
		/// <summary>
		/// Says whether a relative time counts days or minutes.
		/// </summary>
		Day = 1,
		Minute = 2,
	}
	

	


	
	/// <summary>
	/// 操作类型
	/// </summary>
	public enum LJOptTypeEnum
	{
		/// <summary>
		/// These codes label logged player actions. Gaps at 17, 29, 36–39, 54–55 and 57–59 are
		/// unassigned, and existing codes must not be renumbered because logs store them.
		/// </summary>
		None = 0,
		
		CreateChar = 1,	// 创角
		Mail = 2,	// 邮件
		ImproveStar = 3,	// 提升星级
		HeroSkillUp = 4,	// 武将技能升级
		PVE = 5,	// 主线-外传
		EquipEnhance = 6,
		EquipMerge = 7,
		SellItem = 8,
		ImproveQuality = 9,
		MergeHero = 10,
		BuyGoods = 11,
		CharBox = 12,
		CharRename = 13,
		Activity	=14,
		CharUpLevel = 15,
		Arena = 16,
		Signin =18,	// 签到
		BuySkillPoint = 19,
		MasterTask = 20,
		DailyTask = 21,
		BurnExpedition = 22,
		Lansquenet = 23,
		Chat = 24,	// 聊天
		ResetElite = 25,	// 精英数据重置
		PVESweep = 26,	// PVE扫荡
		ShopSpecial = 27,	// 商城出售特惠
		StarAward = 28,
		AllianceCreate = 30,	// 创建公会
		AllianceWorship = 31,	// 公会膜拜
		AllianceWar = 32,	// 公会攻城
		AllianceChapterPass = 33,	// 公会副本数据
		Alliance = 34,	// 公会
		AllianceAutoGood = 35,	// 公会商品自动兑换

		UseItem = 40,	//使用物品
		PutOnEquip = 41,	//装备上装备
		CityBox = 42,	// 城市宝箱
		VipChange = 43,	// VIP变化
        Wheel = 44,	// 分享转盘
        PhysicalBuy = 45,	// 购买体力
        CodeGift = 46,	// 礼包
        MysticCastle = 47,	// 开启魔晶
        Friend = 48,	// 好友
        ExclusiveEquipment = 49,	// 专属装备
        ShopGoods = 50,	// 购买商城商品
        ShopExpedition = 51,	// 购买焚城远征商店商品
        ShopMatch = 52,	// 购买竞技商店商品
        ShopMysticCastle = 53,	// 购买魔晶城商店商品
		
		ShopAlliance = 56,	// 购买公会商店商品
		ArenaDayReward = 60,	// 领取竞技场的每日排名
		OperatingActivity = 61,	// 领取运营活动福利
		
		
		/// <summary>
		/// Codes from 100 mark automatic regeneration entries rather than player requests.
		/// </summary>
		AutoXDLRev = 100,	// XDL领取回复
		AutoStaminaRev = 110 ,	// 体力领取回复

		
        // 系统操作
		VipRecharge = 200,	// 地宫领取VIP系统操作
		
		/// <summary>
		/// Codes from 500 mark management operations, kept apart from the player action range.
		/// </summary>
		GameManager = 500,	// 游戏管理系统操作
		
		/// <summary>
		/// This 5001 belongs to the operation type enum only. It has no link to the 5001 attribute
		/// code in the attribute enum.
		/// </summary>
		GmStatistics = 5001,	// GM统计
		
		/// <summary>
		/// 10000 is kept far above the other codes for test entries.
		/// </summary>
		Test =10000,	// 测试


	}


	/// <summary>
	/// 区长操作类型
	/// </summary>
	public enum LJPresbyterOptType
	{
		Set = 1,		// 设置
		Rescind = 2,	// 撤销
	}


	/// <summary>
	/// 职业类型
	/// </summary>
	public enum LJProfessionEnumType
	{
		
		/// <summary>
		/// 力量战士
		/// </summary>
		Strength = 1,

		/// <summary>
		/// 敏捷刺客
		/// </summary>
		Agility = 2,

		/// <summary>
		/// 智力智者
		/// </summary>
		Intelligence = 3,
	}
}
