/*
 * Caches the client state of an expedition run: the reset count, current mission, battle seed, the
 * player's heroes as saved after earlier fights, the current enemy, a hired mercenary, drops and
 * per-fight items. Nested query and operation parameter classes describe each request and the
 * network result that answers it, and LJPDtExpedition fills these fields from those results. The
 * HP/MP lookups read saved fight state first and fall back to the hero's full health, so a hero
 * not yet recorded reports its rounded HealthTotal and zero energy.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.Net;
using LogicBattleTool.Math;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtExpedition : LJData
    {
        protected int _resetTimes;  // 复位次数，第一次为0，当天24小时之内改变
        protected int _currentMission;
        protected int _randomSeed;  // 随机种子
        /// <summary>
        /// Readonly, so the list object is never replaced; it is cleared and refilled in place,
        /// which keeps the reference returned by MyFightedHeros current.
        /// </summary>
        protected readonly List<LJFighterInfo> _myFightedHeros = new List<LJFighterInfo>();

        protected LJMercenaryData _mercenaryData = new LJMercenaryData();
        /// <summary>
        /// Unlike _myFightedHeros, _lineupHeros and _drops are reassigned wholesale by
        /// LJPDtExpedition, so a reference taken earlier from LineupHeros or Drops can point to an
        /// old list after a new fight or mission.
        /// </summary>
        protected List<int> _lineupHeros = new List<int>();
        protected LJEnemyData _enemyData = new LJEnemyData();
        protected List<LJGoodsInfo> _drops = new List<LJGoodsInfo>();
        /// <summary>
        /// Challenger and Accepter are filled from the fight-prepare response.
        /// </summary>
        public string Challenger;
        public string Accepter;

        public List<List<LJFightDropItem>> FightItems { get; protected set; }
        public List<int> EnemyIconIds { get; protected set; }
        
        public int ResetTimes { get { return _resetTimes; } }

        public int CurrentMission { get { return _currentMission; } }

        public List<LJFighterInfo> MyFightedHeros { get { return _myFightedHeros; } }

        public LJMercenaryData MercenaryData { get { return _mercenaryData; } }

        /// <summary>
        /// Defaults to the hero's rounded HealthTotal with 0 energy, then scans the saved fight
        /// states for the same Id and takes the first match's CurHealth and CurEnergy instead, so a
        /// hero already hurt in an earlier fight keeps its damage.
        /// </summary>
        public void GetMyHeroHpMp(LJDtHero dtHero, out int curHp, out int curMp)
        {
            curHp = LJMath.Round(dtHero.HealthTotal);
            curMp = 0;

            if (_myFightedHeros == null)
            {
                return;
            }

            int configId = dtHero.Id;

            for (int i=0;i< _myFightedHeros.Count;i++)
            {
                if(_myFightedHeros[i].Id == configId)
                {
                    curHp = _myFightedHeros[i].CurHealth;
                    curMp = _myFightedHeros[i].CurEnergy;
                    break;
                }
            }
        }

        /// <summary>
        /// Two-stage lookup: the hero must be among the converted enemy heroes or the result stays
        /// 0/0. Its rounded HealthTotal is then the default, replaced by CurHealth and CurEnergy of
        /// the same Id in the parsed enemy player when that player exists.
        /// </summary>
        public void GetEnemyHeroHpMp(int heroId, out int curHp, out int curMp)
        {
            curHp = 0;
            curMp = 0;
            if (_enemyData == null)
            {
                return;
            }

            LJDtHero dtHero = null;
            for (int i = 0; i < _enemyData._heros.Count; i++)
            {
                if (_enemyData._heros[i].Id == heroId)
                {
                    dtHero = _enemyData._heros[i];
                    break;
                }
            }

            if (dtHero == null)
            {
                return;
            }

            curHp = LJMath.Round(dtHero.HealthTotal);
            curMp = 0;

            if (_enemyData._player == null)
            {
                return;
            }

            for (int i = 0; i < _enemyData._player.Heroes.Count; i++)
            {
                if (_enemyData._player.Heroes[i].Id == heroId)
                {
                    curHp = _enemyData._player.Heroes[i].CurHealth;
                    curMp = _enemyData._player.Heroes[i].CurEnergy;
                    break;
                }
            }
        }

        public List<int> LineupHeros
        {
            get { return _lineupHeros; }
        }

        public LJEnemyData EnemyFighter { get { return _enemyData; } }

        public List<LJGoodsInfo> Drops { get { return _drops; } }
        public int RandomSeed { get { return _randomSeed; } }

        /// <summary>
        /// Enemy of the current mission: _player is the parsed player record and _heros the hero
        /// objects built from it, matched by hero Id so UpdateHeroHpMp can change both together.
        /// </summary>
        public class LJEnemyData
        {
            public LJParsePlayer _player;
            public List<LJDtHero> _heros = new List<LJDtHero>();

            public int IconId { get; set; }
            public byte VipLevel { get; set; }

            /// <summary>
            /// Writes the new values into both copies, truncated to int in the parsed player (99.9
            /// becomes 99) and kept as floats on the hero object; only the first match by Id in
            /// each list changes.
            /// </summary>
            public void UpdateHeroHpMp(int heroId, float curHp, float curMp)
            {
                for(int i=0;i< _player.Heroes.Count;i++)
                {
                    if(_player.Heroes[i].Id == heroId)
                    {
                        _player.Heroes[i].CurHealth = (int)curHp;
                        _player.Heroes[i].CurEnergy = (int)curMp;
                        break;
                    }
                }

                for(int i=0;i<_heros.Count;i++)
                {
                    if(_heros[i].Id == heroId)
                    {
                        _heros[i].Hp = curHp;
                        _heros[i].Ep = curMp;
                        break;
                    }
                }
            }

            /// <summary>
            /// After this, GetEnemyHeroHpMp finds no hero and reports 0/0 for any Id.
            /// </summary>
            public void Clear()
            {
                _player = null;
                _heros.Clear();
                IconId = 0;
                VipLevel = 0;
            }
        }
        
        /// <summary>
        /// The hired mercenary: its parsed player, the one hero built from that player's first
        /// entry, the ids listed as its earlier owners, and whether it has been revived.
        /// </summary>
        public class LJMercenaryData
        {
            public LJParsePlayer Player;
            public List<string> HistoryMercenaryPlayerIds = new List<string>();
            public LJDtHero Hero;
            public bool IsRelive;

            public void Clear()
            {
                HistoryMercenaryPlayerIds.Clear();
                Player = null;
                Hero = null;
                IsRelive = false;
            }
        }

        #region LJQPExpeditionInfo
        public class QPExpeditionInfo : LJDtQueryParam
        {

        }
        #endregion
        #region LJOPExpeditionInfoSc
        public class OPExpeditionInfoRes : LJDtOperationParam
        {
            public LJNetResExpeditionInfo Res;
        }
        #endregion
        
        #region LJQPExpeditionFight
        public class QPExpeditionFight : LJDtQueryParam
        {
            /// <summary>
            /// Stored as-is as the expedition's lineup when the request is sent, so later edits to
            /// this list also show through LineupHeros.
            /// </summary>
            public List<int> LineupHeroIds;
            public int Props1Id;
            public int Props2Id;
        }
        #endregion
        #region LJOPExpeditionFightSc
        public class OPExpeditionFightRes : LJDtOperationParam
        {
            public LJNetResExpeditionPrepare Res;
        }
        #endregion

        #region LJOPExpeditionReset
        public class OPExpeditionReset : LJDtOperationParam
        {

        }
        #endregion
        #region OPExpeditionResetRes
        public class OPExpeditionResetRes : LJDtOperationParam
        {
            public LJNetResExpeditionReset Res;
        }
        #endregion

        #region LJOPExpeditionRelive
        public class OPExpeditionRelive : LJDtOperationParam
        {
            /// <summary>
            /// When true the mercenary is revived, otherwise the player's own hero with HeroId.
            /// </summary>
            public bool IsLansquenet;
            public int HeroId;
        }
        #endregion
        #region OPExpeditionReliveRes
        public class OPExpeditionReliveRes : LJDtOperationParam
        {
            public LJNetResExpeditionRelive Res;
        }
        #endregion


        #region LJQPExpeditionFightEnd
        public class QPExpeditionFightEnd : LJDtQueryParam
        {
            public LJWarRankEnum WarRank;
            public List<LJFighterInfo> MyFightHeroInfos;
            public List<LJFighterInfo> EnemyFightHeroInfos;
            /// <summary>
            /// These four input lists are copied into fresh lists and dictionaries when the
            /// end-of-fight request is built, so none may be null.
            /// </summary>
            public List<Dictionary<ushort, byte>> FireSkillInput;
            public List<List<ushort>> AutoBattleInput;
            public List<Dictionary<ushort,int>> ClickItemInput { get; set; }
            public List<Dictionary<ushort, int>> ClickDropItemInput { get; set; }
            public bool UsePos1 { get; set; }
            public bool UsePos2 { get; set; }
        }
        #endregion
        #region OPExpeditionFightEndRes
        public class OPExpeditionFightEndRes : LJDtOperationParam
        {
            public LJNetResExpeditionEnd Res;
        }
        #endregion
    }
}
