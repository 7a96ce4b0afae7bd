/*
 * Holds the client-side friend state (friends, recommended strangers, pending rewards and incoming
 * friend requests) together with the query and operation parameter types used to load and change
 * it. Each list is null until a derived class assigns it, and every helper here treats null as not
 * loaded and returns without effect. The protected helpers patch the lists in place once the
 * server confirms an action such as giving, deleting, renaming, claiming a reward or answering a
 * request. They match entries by CharId and act on the first match only.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtFriends : LJData
    {
        public LJDtFriends()
        {
        }

        // ---
        public int RemainRewardNum { get; protected set; }

        /// <summary>
        /// Null until loaded; ProcessRequest appends to it on accept and ProcessFriendDelete
        /// removes from it.
        /// </summary>
        public List<LJCharFriendInfo> Friends { get; protected set; }
        public List<LJStrangersInfo> Recommends { get; protected set; }
        public List<LJFriendAwardInfo> Rewards { get; protected set; } // 待领取列表
        public List<LJFriendRequestInfo> Requests { get; protected set; } // 请求列表

        // ---
        public bool IsFriend(string charId)
        {
            // An unloaded friend list answers false instead of throwing, so this can be asked
            // before the friend query has returned.
            if (Friends == null)
            {
                return false;
            }

            // Linear scan comparing CharId with string equality, so the cost grows with the number
            // of friends.
            for (int i = 0; i < Friends.Count; i++)
            {
                if (Friends[i].CharId == charId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the first pending reward that matches both the friend id and the money type, and
        /// does nothing when none matches. Only XDL rewards lower RemainRewardNum: with 5
        /// remaining, removing friend A's XDL reward leaves 4, while removing A's reward of another
        /// money type leaves 5.
        /// </summary>
        protected void RemoveReward(string charId, LJMoneyTypeEnum moneyType)
        {
            if (Rewards == null)
            {
                return;
            }

            for (int i = 0; i < Rewards.Count; i++)
            {
                if (Rewards[i].CharId == charId && Rewards[i].MoneyType == moneyType)
                {
                    if (Rewards[i].MoneyType == LJMoneyTypeEnum.XDL)
                    {
                        RemainRewardNum--;
                    }

                    Rewards.RemoveAt(i);

                    // Stop after one removal: RemoveAt shifts later items down, and one confirmed
                    // claim stands for one entry.
                    break;
                }
            }
        }

        /// <summary>
        /// Accepting copies the request into Friends as an online friend, and any option drops the
        /// request. Accept skips the copy while Friends has not been loaded yet.
        /// </summary>
        protected void ProcessRequest(string charId, LJFriendRequestOpt opt)
        {
            if (Requests == null)
            {
                return;
            }

            for (int i = 0; i < Requests.Count; i++)
            {
                if (Requests[i].CharId == charId)
                {
                    // The new friend copies id, level, name, icon and VIP rank from the request;
                    // its other fields keep their defaults.
                    if (opt == LJFriendRequestOpt.Accept && Friends != null)
                    {
                        LJCharFriendInfo friend = new LJCharFriendInfo();
                        friend.CharId = Requests[i].CharId;
                        friend.Level = Requests[i].Level;
                        friend.Name = Requests[i].Name;
                        friend.Icon = Requests[i].Icon;
                        friend.VipRank = Requests[i].VipRank;
                        friend.OnlineType = LJFriendOnlineType.Online;

                        Friends.Add(friend);
                    }

                    // Removal comes after the copy because the copy still reads Requests[i].
                    Requests.RemoveAt(i);

                    break;
                }
            }
        }

        /// <summary>
        /// Renames the first friend with this id; an unknown id or an unloaded list is ignored.
        /// </summary>
        protected void ProcessFriendChangeName(string charId, string newName)
        {
            if (Friends == null)
            {
                return;
            }

            for (int i = 0; i < Friends.Count; i++)
            {
                if (Friends[i].CharId == charId)
                {
                    Friends[i].Name = newName;

                    break;
                }
            }
        }

        /// <summary>
        /// Removes the first friend with this id, if the list is loaded.
        /// </summary>
        protected void ProcessFriendDelete(string charId)
        {
            if (Friends == null)
            {
                return;
            }

            for (int i = 0; i < Friends.Count; i++)
            {
                if (Friends[i].CharId == charId)
                {
                    Friends.RemoveAt(i);

                    break;
                }
            }
        }

        /// <summary>
        /// Sets IsSend on the first matching friend and changes nothing else.
        /// </summary>
        protected void ProcessFriendGive(string charId)
        {
            if (Friends == null)
            {
                return;
            }

            for (int i = 0; i < Friends.Count; i++)
            {
                if (Friends[i].CharId == charId)
                {
                    Friends[i].IsSend = true;

                    break;
                }
            }
        }

        // ---
        public class QPFriends : LJDtQueryParam
        {
        }

        /// <summary>
        /// Each QP type asks for one list to be loaded, each OP type without Res carries the
        /// arguments of a change, and each OP...Res type carries the server's result protocol back
        /// into the data.
        /// </summary>
        public class OPFriendsRes : LJDtOperationParam
        {
            public LJFriendGetCharInfosResultProtocol Res;
        }

        public class OPGivePresent : LJDtOperationParam
        {
            public string CharId;
        } // 赠送友情值

        public class OPGivePresentRes : LJDtOperationParam
        {
            public LJFriendPresentXdlResultProtocol Res;
        }

        public class OPGiveAllPresent : LJDtOperationParam
        {
        } // 一键赠送友情

        public class OPGiveAllPresentRes : LJDtOperationParam
        {
            public LJFriendAllPresentXdlResultProtocol Res;
        }

        public class OPDeleteFriend : LJDtOperationParam
        {
            public string CharId;
        } // 删除好友

        public class OPDeleteFriendRes : LJDtOperationParam
        {
            public LJFriendDeleteResultProtocol Res;
        }

        public class OPChangeFriendName : LJDtOperationParam
        {
            public string CharId;
            public string Name;
        }

        public class OPChangeFriendNameRes : LJDtOperationParam
        {
            public LJFriendChangeNameResultProtocol Res;
        }

        public class OPPrivateChat : LJDtOperationParam
        {
            public string CharId;
            public string CharName;
            public string Msg;
        } // 和好友私聊

        // ---
        public class QPRecommends : LJDtQueryParam
        {
        }

        public class OPRecommendsRes : LJDtOperationParam
        {
            public LJFriendGetStrangersResultProtocol Res;
        }

        public class OPSearchFriend : LJDtOperationParam
        {
            public string SearchId;
        } // 搜索

        public class OPSearchFriendRes : LJDtOperationParam
        {
            public LJFriendSearchResultProtocol Res;
        }

        public class OPAskFriend : LJDtOperationParam
        {
            public string CharId;
            public string Message;
        } // 请求添加为好友

        public class OPAskFriendRes : LJDtOperationParam
        {
            public LJFriendRequestResultProtocol Res;
        }

        // ---
        public class QPRewards : LJDtQueryParam
        {
        }

        public class OPRewardsRes : LJDtOperationParam
        {
            public LJFriendGetAwardInfosResultProtocol Res;
        }

        public class OPGetOneReward : LJDtOperationParam
        {
            public string CharId;
            public LJMoneyTypeEnum MoneyType;
        }

        public class OPGetOneRewardRes : LJDtOperationParam
        {
            public LJFriendGetAwardResultProtocol Res;
        }

        public class OPGetAllReward : LJDtOperationParam
        {
        }

        public class OPGetAllRewardRes : LJDtOperationParam
        {
            public LJFriendGetAwardMoreResultProtocol Res;
        }

        // ---
        public class QPRequests : LJDtQueryParam
        {
        }

        public class OPRequestsRes : LJDtOperationParam
        {
            public LJFriendGetRequestInfosResultProtocol Res;
        }

        public class OPOperateOneRequests : LJDtOperationParam
        {
            public string CharId;
            public LJFriendRequestOpt RequestOpt;
        } // 请求操作

        public class OPOperateOneRequestsRes : LJDtOperationParam
        {
            public LJFriendRequestOperateResultProtocol Res;
        }

        public class OPOperateAllRequests : LJDtOperationParam
        {
            public LJFriendRequestOpt RequestOpt;
        } // 一键请求操作

        public class OPOperateAllRequestsRes : LJDtOperationParam
        {
            public LJFriendAllRequestOptResultProtocol Res;
            /// <summary>
            /// Filled in from the size of the server's processed list while the result is applied;
            /// it stays 0 when that list is null.
            /// </summary>
            public int ProcessCount;
        }
    }
}
