/*
 * Parses a tab-separated resource update table into entries keyed by index, and compares or merges
 * such tables. Init reads the version from the first line and skips the second. Each later line
 * with at least six fields becomes an LJUpdateRes. CompareToOlderVersion picks entries that are
 * new or have a higher ver than in another table, and MergePrimary pulls in newer "Primary_"
 * entries from another table. SaveFile writes only the bytes given to SetRawData; Init never
 * stores the text it parses.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.Main.Internal
{
    //资源基础信息
    class LJUpdateRes
    {
        //客户段编码用到的 index
        public int index = 0;
        //编码
        public string path = string.Empty;
        //自动加载点
        public int loadpoint = 1;
        //资源表里的版本
        public int ver = 1;
        //优先级
        public int priority = 1;
        //强制更新 1 强制手动更新 0 正常
        public int force_update = 0;
        //资源大小
        public long size = -1;
        /// <summary>
        /// Not part of the table format: Init leaves it at 0 and Clone does not copy it, so a clone
        /// always starts at 0.
        /// </summary>
        public int retried = 0; 
        /// <summary>
        /// Builds a new object field by field, so MergePrimary stores entries that later changes to
        /// the other list's objects do not touch.
        /// </summary>
        public LJUpdateRes Clone()
        {
            return new LJUpdateRes
            {
                index = index,
                path = path,
                loadpoint=loadpoint,
                ver=ver,
                priority=priority,
                force_update=force_update,
                size=size,
            };
        }
    }
    class LJResUpdateList
    {
        //资源
        private Dictionary<int, LJUpdateRes> mResList = new Dictionary<int, LJUpdateRes>();
        //更新表的版本id
        public int Version { get; private set;}

        public Dictionary<int, LJUpdateRes> ResList { get { return mResList; } }

        public LJResUpdateList()
        {
            Version = 0;
        }
        /// <summary>
        /// Holds the bytes passed to SetRawData; while it is null, SaveFile writes nothing.
        /// </summary>
        byte[] _RawData;
        public void Init(string text)
        {
            try
            {
            string[] lines = text.Split('\n');
            if (lines.Length > 2)
            {
                string[] kv = lines[0].Split('\t');
                Version = int.Parse(kv[1]);

                for (int i = 2; i < lines.Length; i++)
                {
                    string[] vars = lines[i].Split('\t');
                    // Lines with fewer than six fields, such as an empty last line, are skipped
                    // instead of failing the parse.
                    if (vars.Length >= 6)
                    {
                        LJUpdateRes ab = new LJUpdateRes();
                        ab.index = int.Parse(vars[0]);
                        ab.path = vars[1];
                        ab.loadpoint = int.Parse(vars[2]);
                        ab.ver = int.Parse(vars[3]);
                        ab.priority = int.Parse(vars[4]);
                        ab.force_update = int.Parse(vars[5]);
                        if (vars.Length > 6)
                        {
                            ab.size = long.Parse(vars[6]);
                        }

                        // Indexer assignment, so a repeated index keeps the last line's entry
                        // instead of throwing.
                        mResList[ab.index] = ab;
                    }
                }
            }
            }
            catch (System.Exception ex)
            {
                // Any parse error ends the loop; entries added before the bad line stay in the
                // list, and Version may already be set.
                LJCatchCrash.OnPostException("Error on parse res update list", ex.ToString(), LogType.Exception);
            }
        }


        public bool ContainsPacket(int id)
        {
            return mResList.ContainsKey(id);
        }
        public bool IsPacketPrimary(int id)
        {
            if (mResList.ContainsKey(id))
            {
                // Ordinal, case-sensitive substring test, so "Primary_" anywhere in the path
                // counts.
                return mResList[id].path.Contains("Primary_");
            }
            return false;
        }
        public void SaveFile(string path)
        {
            try
            {
                if (_RawData != null)
                {
                    File.WriteAllBytes(path, _RawData);
                }
            }
            catch (System.Exception ex)
            {
                LJCatchCrash.OnPostException("Error on save res update list", ex.ToString(), LogType.Exception);
            }
        }
        /// <summary>
        /// Example: this list {1: ver 3, 2: ver 1, 4: ver 1} against an older list {1: ver 2, 2:
        /// ver 1} returns the entries for 1 (newer) and 4 (absent). Ids found only in the older
        /// list are ignored. The returned objects are this list's own entries, not clones.
        /// </summary>
        public List<LJUpdateRes> CompareToOlderVersion(LJResUpdateList other_list)
        {

            //其中有对应的id 
            //有写的话，对比很版本是否一致
            //不一致，另外划分一个列表。
            List<LJUpdateRes> res = new List<LJUpdateRes>();
            foreach (KeyValuePair<int, LJUpdateRes> kv in mResList)
            {
                if (other_list.mResList.ContainsKey(kv.Key))
                {
                    //判断版本
                    if (kv.Value.ver > other_list.mResList[kv.Key].ver)
                    {
                        res.Add(kv.Value);
                    }
                }
                else
                {
                    //没有写
                    res.Add(kv.Value);
                }
            }
            return res;
        }

        //合并主资源包的列表
        public void MergePrimary(LJResUpdateList other_list)
        {
            // Only "Primary_" entries of other_list are taken, each when missing here or when its
            // ver is higher. An equal or lower ver keeps the current entry, and Version is never
            // changed.
            foreach (var kv in other_list.mResList)
            {
                if (kv.Value.path.Contains("Primary_"))
                {
                    if (!mResList.ContainsKey(kv.Key))
                    {
                        mResList[kv.Key] = kv.Value.Clone();
                    }
                    else
                    {
                        if (kv.Value.ver > mResList[kv.Key].ver)
                        {
                            mResList[kv.Key] = kv.Value.Clone();
                        }
                    }
                }
            }
        }

        public void SetRawData(byte[] d)
        {
            _RawData = d; 
        }
        /// <summary>
        /// Returns null for an unknown index instead of throwing.
        /// </summary>
        public LJUpdateRes FindRes(int index)
        {
            if (mResList.ContainsKey(index))
                return mResList[index];
            else
                return null;
        }
    }
}
