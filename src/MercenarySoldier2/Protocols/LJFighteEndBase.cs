/*
 * Defines the fight-end input and the shape it is converted to for transfer. LJFighteEndBase holds
 * the outcome, both sides' fighter lists, the current accepter index, skill inputs as
 * LJFireSkillInput frames, auto-battle data, item clicks and swaps keyed by ushort, and potion
 * slot use. ToConvert copies it into LJClientFighteEnd, whose click and swap maps are keyed by
 * strings. WarResult, Challenger and Accepter are not copied, so they exist only on the base
 * object.
 */
using System;
using System.Collections.Generic;


namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 战斗结算
    /// </summary>
    public class LJFighteEndBase : LJClientSendProtocolBase
    {
        public LJFighteEndBase()
        {
        }

        public LJWarRankEnum WarRank
        {
            get;
            set;
        }

        public LJWarResult WarResult
        {
            get;
            set;
        }

        public List<LJFighterInfo> Challenger
        {
            get;
            set;
        }

        public List<LJFighterInfo> Accepter
        {
            get;
            set;
        }

        public short CurAccepterIndex
        {
            get;
            set;
        }

        public List<List<LJFireSkillInput>> FireSkillInfo
        {
            get;
            set;
        }

        public List<List<ushort>> AutoBattleInfo
        {
            get;
            set;
        }

        public List<Dictionary<ushort, int>> ClickItemInput
        {
            get;
            set;
        }

        public List<Dictionary<ushort, int>> ClickDropItemInput
        {
            get;
            set;
        }

        public List<Dictionary<ushort, int>> ChangeOut
        {
            get;
            set;
        }

        public List<Dictionary<ushort, int>> ChangeIn
        {
            get;
            set;
        }

        public bool UsePos1
        {
            get;
            set;
        }

        public bool UsePos2
        {
            get;
            set;
        }

        /// <summary>
        /// 转换成客户端发送所用的协议类
        /// </summary>
        /// <returns></returns>
        public LJClientFighteEnd ToConvert()
        {
            // Builds a new LJClientFighteEnd. FireSkillInfo and AutoBattleInfo are assigned by
            // reference, so the result shares those lists with this object and a change to one
            // shows in the other, while the four dictionary lists are rebuilt as new objects.
            LJClientFighteEnd client = new LJClientFighteEnd();

            client.WarRank = WarRank;
            client.CurAccepterIndex = this.CurAccepterIndex;
            client.FireSkillInfo = FireSkillInfo;
            client.AutoBattleInfo = AutoBattleInfo;
            
            // Each ushort key becomes its decimal string; for example, a map of 3 to 2 and 12 to 1
            // becomes a map of "3" to 2 and "12" to 1. A null or empty inner map becomes a null
            // entry, so positions in the list stay aligned with the source. A null outer list
            // leaves the client list null.
            if (ClickItemInput != null)
            {
                client.ClickItemInput = new List<Dictionary<string, int>>();
                foreach (Dictionary<ushort, int> dic in ClickItemInput)
                {
                    // An empty map is sent as null as well, so after conversion an empty map and a
                    // missing one look the same.
                    if (dic == null || dic.Count == 0)
                    {
                        client.ClickItemInput.Add(null);
                        continue;
                    }
                    Dictionary<string, int> stDic = new Dictionary<string, int>();
                    foreach (KeyValuePair<ushort, int> keyvalue in dic)
                    {
                        // Keys cannot clash, because distinct ushort values give distinct decimal
                        // strings, so Add never meets a duplicate here.
                        stDic.Add(keyvalue.Key.ToString(), keyvalue.Value);
                    }
                    client.ClickItemInput.Add(stDic);
                }
            }

            // This uses the same conversion as ClickItemInput, applied to the drop clicks.
            if (ClickDropItemInput != null)
            {
                client.ClickDropItemInput = new List<Dictionary<string, int>>();
                foreach (Dictionary<ushort, int> dic in ClickDropItemInput)
                {
                    if (dic == null || dic.Count == 0)
                    {
                        client.ClickDropItemInput.Add(null);
                        continue;
                    }
                    Dictionary<string, int> stDic = new Dictionary<string, int>();
                    foreach (KeyValuePair<ushort, int> keyvalue in dic)
                    {
                        stDic.Add(keyvalue.Key.ToString(), keyvalue.Value);
                    }
                    client.ClickDropItemInput.Add(stDic);
                }
            }
            if (ChangeOut != null)
            {
                client.ChangeOut = new List<Dictionary<string, int>>();
                foreach (Dictionary<ushort, int> dic in ChangeOut)
                {
                    if (dic == null || dic.Count == 0)
                    {
                        client.ChangeOut.Add(null);
                        continue;
                    }
                    Dictionary<string, int> stDic = new Dictionary<string, int>();
                    foreach (KeyValuePair<ushort, int> keyvalue in dic)
                    {
                        stDic.Add(keyvalue.Key.ToString(), keyvalue.Value);
                    }
                    client.ChangeOut.Add(stDic);
                }
            }

            if (ChangeIn != null)
            {
                client.ChangeIn = new List<Dictionary<string, int>>();
                foreach (Dictionary<ushort, int> dic in ChangeIn)
                {
                    if (dic == null || dic.Count == 0)
                    {
                        client.ChangeIn.Add(null);
                        continue;
                    }
                    Dictionary<string, int> stDic = new Dictionary<string, int>();
                    foreach (KeyValuePair<ushort, int> keyvalue in dic)
                    {
                        stDic.Add(keyvalue.Key.ToString(), keyvalue.Value);
                    }
                    client.ChangeIn.Add(stDic);
                }
            }
            client.UsePos1 = UsePos1;
            client.UsePos2 = UsePos2;
            return client;
        }
 
    }


    /// <summary>
    /// Mirrors LJFighteEndBase without WarResult, Challenger or Accepter, with string keys in place
    /// of ushort ones; ToConvert fills it.
    /// </summary>
    public class LJClientFighteEnd
    {
        public LJClientFighteEnd()
        {
        }

        public LJWarRankEnum WarRank
        {
            get;
            set;
        }

        public short CurAccepterIndex
        {
            get;
            set;
        }

        public List<List<LJFireSkillInput>> FireSkillInfo
        {
            get;
            set;
        }

        public List<List<ushort>> AutoBattleInfo
        {
            get;
            set;
        }

        //protobuf不支持ushort为key的dictionay,所以这里只能改为String的，然后怎么跟强转
        public List<Dictionary<String, int>> ClickItemInput
        {
            get;
            set;
        }

        public List<Dictionary<String, int>> ClickDropItemInput
        {
            get;
            set;
        }

        public List<Dictionary<String, int>> ChangeOut
        {
            get;
            set;
        }

        public List<Dictionary<String, int>> ChangeIn
        {
            get;
            set;
        }

        public bool UsePos1
        {
            get;
            set;
        }

        public bool UsePos2
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Records one skill input: the frame it applies to, 0 to 65535 as a ushort, and one byte of
    /// input data, 0 to 255.
    /// </summary>
    public class LJFireSkillInput
    {
        public ushort Frame;

        public byte InputData;

        public LJFireSkillInput()
        {
        }

        /// <summary>
        /// Takes the frame first and the data second; for example, new LJFireSkillInput(120, 3)
        /// sets Frame to 120 and InputData to 3, while the empty constructor leaves both at 0.
        /// </summary>
        public LJFireSkillInput(ushort f, byte i)
        {
            Frame = f;
            InputData = i;
        }

    }

}
