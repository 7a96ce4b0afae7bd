// Stand-in for the game's server: the players it keeps in memory, one per account, made at the
// account's first login as a level-1 character without a name (the client then names it). Each
// job area keeps its own state on the player in a part of Player of its own.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // the connection the player is logged in on; null when offline
        public ServerSession Session;
        public string Account;
        public string CharId;
        public string Name;
        // the head icon is a hero's icon (Hero table IconResId, hero 1001's to begin), sent as text
        public string HeadIcon = "150001";
        public ushort Level = 1;
        public uint Exp = 0;
        public int Gold = 1000;
        // flow: a new character starts with some diamonds to spend in the shops
        public int Diamond = 200;
        public int CurStrength = 60;
        public LJVipRankEnum VipLevel;
        public int VipExp = 0;
        public int SkillPoint = 10;
        public DateTime ChangeNameTime = DateTime.MinValue;
        public DateTime LastSigninTime = DateTime.MinValue;
        public int SigninTimes = 0;
        public string GuideFinishList = string.Empty;
        public string StoryFinishList = string.Empty;
        public int Language = 0;
        public List<LJHeroInfo> Heroes = new List<LJHeroInfo>();
        public List<LJMapInfo> Maps = new List<LJMapInfo>();
        public List<LJMailItemProtocol> Mails = new List<LJMailItemProtocol>();
        public List<LJBagItemDetailResult> Bag = new List<LJBagItemDetailResult>();
    }

    public class PlayerStore
    {
        private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private readonly List<Player> order = new List<Player>();
        private int nextCharId = 10001;

        public object SyncRoot
        {
            get { return players; }
        }

        /// <summary>
        /// Every player on the server, in the order they were made (under SyncRoot).
        /// </summary>
        public IEnumerable<Player> All
        {
            get { return order; }
        }

        public Player FindByCharId(string charId)
        {
            return order.Find(p => p.CharId == charId);
        }

        /// <summary>
        /// A platform switch: the account plays this player from now on; the account's old player
        /// and the player's old account are let go.
        /// </summary>
        public void Rebind(string account, Player player)
        {
            lock (players)
            {
                Player old;
                if (players.TryGetValue(account, out old) && old != player)
                {
                    order.Remove(old);
                }
                players.Remove(player.Account);
                player.Account = account;
                players[account] = player;
            }
        }

        /// <summary>
        /// flow: the hero a new character starts with, the first of the hero table.
        /// </summary>
        private static LJHeroInfo StarterHero()
        {
            LJHeroInfo hero = new LJHeroInfo();
            hero.HeroId = 1001;
            hero.Level = 1;
            hero.Quality = LJQualityEnum.White;
            hero.Star = LJStarEnum.One;
            hero.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
            hero.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
            return hero;
        }

        /// <summary>
        /// The player of an account; the first login makes it, with an empty name (so the client
        /// goes to role creation), a welcome mail and the mails of the mail table for new characters.
        /// </summary>
        public Player GetOrCreate(string account)
        {
            lock (players)
            {
                Player player;
                if (!players.TryGetValue(account, out player))
                {
                    player = new Player();
                    player.Account = account;
                    player.CharId = (nextCharId++).ToString();
                    player.Name = string.Empty;
                    LJMailItemProtocol mail = new LJMailItemProtocol();
                    mail.Id = "1";
                    mail.TypeEnum = LJMailTypeEnum.System;
                    mail.SendCharId = "0";
                    mail.SendCharName = "System";
                    mail.Title = "Welcome";
                    mail.Content = "Welcome, " + account + ".";
                    mail.CreateTime = DateTime.Now;
                    player.Mails.Add(mail);
                    player.AddCreateMails();
                    // flow: a new character starts with one hero (the guide starts only for a
                    // player with heroes)
                    player.Heroes.Add(StarterHero());
                    player.StartHeroes();
                    player.AddStarterItems();
                    player.PlunderStart();
                    players[account] = player;
                    order.Add(player);
                    Console.WriteLine("new player " + player.CharId + " '" + account + "'");
                }
                return player;
            }
        }
    }
}
