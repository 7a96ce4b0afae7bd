/*
 * Defines error codes and two operation parameters that carry them. TypeEnum tags the kind of
 * error, and the byte constants are the codes themselves. The nested OPError carries a coded error
 * and OPErrorNotice carries free text. OPError keeps the code in an int ErrorId, which can hold
 * every byte constant here, plus a string param for codes whose text needs a value. The codes are
 * const, so their values are compiled into every place that uses them; renumbering one means
 * rebuilding all users, and any code value already held elsewhere would then mean something else.
 */
namespace Cymevel.Mercenary2.Data
{
    //错误信息数据
    //客户端错误信息
    public class LJDtError : LJData
    {
        //错误信息类型
        public enum TypeEnum : byte
        {
            /// <summary>
            /// As the first member this is 0, which is also what an OPError's ErrorType holds until
            /// it is assigned.
            /// </summary>
            None,
            /// <summary>
            /// Members are numbered 0 to 3 in declaration order and stored as a byte, so inserting
            /// a member before an existing one shifts every later value.
            /// </summary>
            Client,
            Server,
            /// <summary>
            /// Last member, value 3; new kinds added after it leave the earlier numbers unchanged.
            /// </summary>
            ClientStr,
        }
        
        //-------------一些错误码-------------
        //范围0-127是客户端本地定义的错误范围
        //范围128-255是服务器定义的错误码范围
        //-------------以下是客户端错误码-------------
        public const byte LowLevelToEnterNextMap = 0;               // 未达到可以进入的地图等级
        /// <summary>
        /// Every code is a byte, so values must stay within 0 to 255; a literal above 255 will not
        /// compile here.
        /// </summary>
        public const byte HasNoEnoughFightChance = 1;               // 挑战次数不足
        public const byte HasNoEnoughFightStrength = 2;             // 体力不足
        public const byte HasNoEnoughGlod = 3;                      // 金币不足
        public const byte MaxStrengthLevel = 4;                     // 已经达到最高强化等级
        public const byte ArenaFightInCd = 5;                       // 竞技场挑战ＣＤ
        public const byte ArenaPointNotEnough = 6;                  // 竞技场积分不足
        public const byte ExpeditionPointNotEnough = 7;             // 讨伐积分不足
        public const byte ArenaMustHaveDefendHero = 8;              // 竞技场必须有防守队伍
        public const byte DiamondMoneyNotEnough = 9;                // 炫晶不足
        public const byte ArenaFightIsOverTody = 10;                // 当天挑战次数已用完
        public const byte HasNoEnoughItem = 11;                     // 物品数量不足
        public const byte HeroLevelWasMax = 12;                     // 已经满级
        /// <summary>
        /// Codes 13 and 18 have similar names but are distinct; compare by value, not by name.
        /// </summary>
        public const byte NeedLevelUp = 13;                         // 等级不够
        public const byte NeedPassMap = 14;                         // 需要通关
        public const byte RivalIsFighting = 15;                     // 竞技对手正在挑战中,不能挑战
        public const byte NeedWareAllEquips = 16;                   // 必须穿上可以穿戴的所有装备
        public const byte HasNoEnoughStone = 17;                    // 强化石不足
        public const byte NeedUpLevel = 18;                         // 强化等级小于佣兵等级
        public const byte NotClearQuest = 19;                       // 当天并没有通关所有地图
        public const byte TeamIsFull = 20;                          // 队伍已满
        public const byte TeamIsNull = 21;                          // 队伍是空的
        /// <summary>
        /// Caps on buying or exchanging are separate codes at 22, 23, 26, 34, 46 and 170, so each
        /// new cap needs its own value.
        /// </summary>
        public const byte BuyPhysicalMax = 22;                      // 购买体力达到最大
        public const byte ExchangeGoldMax = 23;                     // 兑换金币达到最大
        public const byte ActivityNoOpen = 24;                      // 活动未开启
        public const byte NoEoughLevelEquip = 25;                   // 没有等级足够的强化材料
        public const byte BuySkillPointMax = 26;                    // 技能点购买已经达到最大
        public const byte NoExpeditionEnemy = 27;                   // 没有可挑战的对手
        public const byte HeroLevelNoEnough = 28;                   // 竞技场挑战佣兵等级不够
        public const byte SweepOutMax = 29;                         // 的扫荡结束时间已到
        public const byte NotEoughReliveMoney = 30;                 // 复活金额不够
        public const byte ResetMissionMax = 31;                     // 重置关卡次数达到最大值
        /// <summary>
        /// Chat-related codes are spread across 32, 37, 39, 90 and 91 rather than grouped, so
        /// search by name when looking for related codes.
        /// </summary>
        public const byte SpeakSoQuick = 32;                        // 说话太快
        public const byte BlackListMax = 33;                        // 好友黑名单满
        public const byte YiDaGouMaiShangXian = 34;                 // 已达购买上限
        public const byte LevelNoPass = 35;                         // 该关卡尚未开放
        public const byte NeddPassMission = 36;                     // 需要的前置关卡尚未通关
        public const byte NeedLevelUpToSpeak = 37;                  // 需要的佣兵等级才可发言
        public const byte NoAlliance = 38;                          // 尚未加入同盟
        public const byte ChooseChatTarget = 39;                    // 请选择聊天目标
        public const byte NoLeftActivityTimes = 40;                 // 剩余活动次数不足
        public const byte LeftTimeNoEnough = 41;                    // 剩余时间不足
        /// <summary>
        /// Value 42 is not assigned, so the codes jump from 41 to 43 at this point; a new code can
        /// take 42 without clashing.
        /// </summary>
        public const byte MaxPanCount = 43;                         // 已斩杀到达数量上限
        public const byte NoEnoughPanCoin = 44;                     // 战斗币不足，无法兑换
        public const byte NoChoiceEquip = 45;                       // 未装备这类装备，无法发起挑战
        public const byte MaxExchargeEnergy = 46;                   // 达能量充值上限
        public const byte NoEnoughItemToCompose = 47;               // 材料不足，无法进行合卷
        public const byte EnterAllianceName = 48;                   // 请输入同盟名称
        /// <summary>
        /// Not every code here is a failure: this one, the 57-64 block, 82, 85, 86, 127, 134 and
        /// 160 report successes through the same constants.
        /// </summary>
        public const byte ApplySuccess = 49;                        // 申请成功
        public const byte HeroLevelLargerThanTeam = 50;             // 该英雄等级已大于目标队伍队长的等级
        public const byte AllianceNameWrong = 51;                   // 名字过长(最多10个汉字)
        public const byte AllianceNoticeIsNull = 52;                // 同盟宣言为空
        public const byte AllianceOldMenIsFull = 53;                // 同盟元老数量已满
        public const byte AllianceMemberIsFull = 54;                // 同盟成员数量已满
        public const byte ExpeditionNoLeftTimes = 55;               // 远征挑战次数已用完
        public const byte WipeOutMoreClose = 56;
        public const byte AllianceSucceedCreate = 57;               // 创建工会成功          
        public const byte AllianceSucceedSetNotice = 58;            // 工会信息设置成功
        public const byte AllianceSucceedSetting = 59;              // 工会设置成功
        public const byte AllianceSucceedPromoteMember = 60;        // 成员晋升/罢免成功
        public const byte AllianceSucceedOperateMember = 61;        // 开除/转让成果
        public const byte AllianceSucceedApplyJoin = 62;            // 申请工会成功
        public const byte AllianceSucceedJoin = 63;                 // 加入工会成功
        public const byte SucceedGetReward = 64;                    // 领取奖励成功
        /// <summary>
        /// Codes 65 to 68 cover two data-update stages, checking and downloading, each with its own
        /// failure code.
        /// </summary>
        public const byte CheckingNewData = 65;                     // CheckingNewData
        public const byte CheckNewDataFailed = 66;                  // CheckNewDataFailed
        public const byte DownloadingData = 67;                     // DownloadingData
        public const byte DownloadDataFailed = 68;                  // DownloadDataFailed
        public const byte NameCanNotIsNull = 69;                    // 用户名为空
        public const byte NameMaxCountIs = 70;                      // 名字超过最大字符数
        public const byte PropsIsSelected = 71;                     // 该道具当前不允许出战
        public const byte GuiderError = 72;
        public const byte MazeInSearching = 73;                     // 正在搜寻积分点，搜寻完毕后可以重置
        public const byte AttachMagicIsNoOpen = 74;                 // 祭祀关卡尚未开放
        public const byte ItemComLevelLimit = 75;                   // 该装备超过最大强化等级
        /// <summary>
        /// Matches the meaning of 128 below but sits in the client range, so the two values must
        /// not be merged.
        /// </summary>
        public const byte InputWordForbid = 76;                     // 输入包含非法字符
        public const byte MainTeamIsNotFull = 77;                   // 主线进度不足进入任务的条件
        public const byte PropsFunIsNotOpen = 78;                   // 该道具功能未开放
        public const byte InputAllianceIDWrong = 79;                // 输入的同盟ID有误
        public const byte DoesNotNeedToResetMaze = 80;              // 不需要重置迷宫
        public const byte ArenaFightCanUseProp = 81;                // 请先关闭手谈,使用道具
        public const byte FriendSucceedGiveXDL = 82;                // 赠送星星点亮成功
        public const byte FriendAreadyGiveXDL = 83;                 // 你已赠送过这个好友
        public const byte FriendAddOK = 84;                         // 你已添加过这个好友,可能对方已同意或者尚未处理你的请求.
        public const byte FriendSucceedAdd = 85;                    // 添加好友成功
        public const byte FriendSucceedAddEx = 86;                  // 发起好友请求成功,等待对方处理.
        public const byte TeamHaveSameHero = 87;                    // 队伍中有相同英雄
        public const byte TeamFriendHeroIsFull = 88;                // 添加的好友英雄达到角色队列上限
        public const byte TeamMyHeroIsFull = 89;                    // 本地角色队列已满无法再添加英雄
        public const byte FriendAskMsgIsNull = 90;                  // 请输入您对好友询问的消息
        /// <summary>
        /// The consecutive client codes end here at 91; values 92 to 126 are unassigned.
        /// </summary>
        public const byte FriendChatMsgIsNull = 91;                 // 请输入您要发送的消息.

        /// <summary>
        /// Sits alone at 127, the highest value of the client range.
        /// </summary>
        public const byte SucceedToCombineProps = 127;              //合卷成功

        /// <summary>
        /// From here the codes run without a gap from 128 up to 157.
        /// </summary>
        public const byte StringContianInvalidChar = 128;           // 输入的内容中包含非法字符
        public const byte MyFightHeroNumIsMax =129;
        public const byte FriendIsMax = 130;                        // 好友已满
        public const byte FunctionNoOpen = 131;                     //功能未开放
        public const byte PropsIsEmpty = 132;                       //道具不足
        public const byte PropsOnlyUseInFight = 133;                //道具需要在战斗中使用
        /// <summary>
        /// A success code inside the server range, like 160 below.
        /// </summary>
        public const byte FirendAskIsSendOk = 134;                  // 询问发送成功
        public const byte AllianceCreateNameIsMax = 135;            // 同盟创建名称超出限制
        public const byte FriendNickNameIsMax = 136;                // 好友昵称超出限制
		public const byte ServerRepairing = 137;					// 服务器修复中
		public const byte JingYingMissionNotOpen = 138;				// 精英关卡未开放
		public const byte FightAuto = 139;							// 战斗开启了自动
		public const byte FightAcc = 140;							// 战斗开启了加速
        /// <summary>
        /// Maze codes appear in both ranges: 73 and 80 in the client block, 141 and 151 here.
        /// </summary>
        public const byte MazePointNotEnough = 141;                 //迷宫积分不足
        public const byte BoxNotEnough = 142;                       //宝箱不足
        public const byte KeyNotEnough = 143;                       //钥匙不足
        public const byte NormalMissionNotPass = 144;               //普通关卡未通关
        public const byte EliteMissionNotOpen = 145;                //精英关卡未开启
        /// <summary>
        /// Platform service and sign-in codes at 146, 152, 162, 163 and 168 are numbered in the
        /// 128-255 block, so any check that splits codes at 128 counts them as server codes.
        /// </summary>
        public const byte NoGooglePlayService = 146;		        //没有安装google play service
        public const byte SkillNotOpen = 147;                       //技能未开启
        public const byte SkillMaxNow = 148;                        //技能已经到最大等级，不可再升级
        public const byte NetError = 149;                           //网络连接出错
        public const byte GiftNumberIsNull = 150;                  //礼包码为空
        public const byte MazeInSearcingWithReset = 151;           // 正在搜寻积分点无法重置
        public const byte NeedToSignGoogleOrGC = 152;	       //需要客户端先登录google/GC账号
        public const byte CantOpenExclusive = 153;             //暂时不开通七天专属任务功能
        public const byte AttachMagicQulitNo = 154;             //使用的强化石品阶等级小于装备的品阶等级
        public const byte NoGoodsCanAssign = 155;                   //没有物品可以领取
        public const byte EveryDayOnlyAssignOneGood = 156;          //每天只能领取一种物品
        public const byte SwitchPlatformCodeError = 157;            //切换帐号的验证码不正确
        /// <summary>
        /// 158 is not assigned, so the codes jump from 157 to 159 here.
        /// </summary>
        public const byte GoodOnlyApplyOnlyOver24 = 159;            //领取物品目前只能距离上次领取超过24小时的帐号可领取
        public const byte GoodAssignSuccess = 160;                  //领取物品成功
        public const byte AllianceCoinNotEnough = 161;              //同盟贡献不足
        public const byte CanNotSignInGP = 162;                     //google play 服务器连接异常
        public const byte CanNotSignInGC = 163;                     //Game center服务器连接异常
        /// <summary>
        /// Plunder codes occupy 164 to 166 and 169, with 167 and 168 in between.
        /// </summary>
        public const byte CantPlunderFight = 164;                   // 敌人已占领资源，无法进入战斗
        public const byte PlunderMaterialWhole = 165;               // 敌人已经占领整个采集区无法采集
        public const byte PlunderMaterialMax = 166;                 // 采集达到最大ID
        public const byte OnlyChairmanReset=167;                    //只有族长才能重置采集铲
        public const byte NoFindIOSPayService = 168;                //没安装苹果付款 环境
        public const byte CantPlunderNoMaterial = 169;              // 采集材料数量不足
        public const byte CantAddItemToBuy = 170;                   //物品超过购物车上限
        /// <summary>
        /// Highest code defined; 172 to 255 are still free, and anything past 255 would need
        /// ErrorId's wider int rather than these byte constants.
        /// </summary>
        public const byte AccFightLimitTeamLevel = 171;             //队伍等级大于关卡等级1级，无法扫荡


        /// <summary>
        /// 操作类数据：错误信息
        /// </summary>
        public class OPError : LJDtOperationParam
        {
            //错误类型
            public TypeEnum ErrorType;

            //错误ID
            public int ErrorId;

            //用于错误ID需要用到的参数，如队伍人数上限3人，传递一个3
            public string param;
        }

        /// <summary>
        /// 传消息用的数值
        /// </summary>
        public class OPErrorNotice : LJDtOperationParam
        {
            //主副标题
            public string Title;
            /// <summary>
            /// Free text paired with Title; unlike OPError this notice has no ErrorType or ErrorId,
            /// so it does not go through the codes above.
            /// </summary>
            public string Content;
        }
    }
}
