/*
 * Holds one friend's display data behind a lazily created shared instance, which is rebuilt
 * whenever the cached one reports IsDispose.
 */
using System.Collections.Generic;


namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataFriend : LJUIData
    {
        public string CharId;
        public string Name;
        public string Msg;
        public bool IsVip;
        public int Level;
        public int IconId;
        public int ArenaRank;

        public readonly List<string> AssistPlayer = new List<string>();

        private static LJUIDataFriend _handler = null;

        public static LJUIDataFriend Instance
        {
            get
            {
                // A disposed instance is dropped so a fresh one, with an empty AssistPlayer list,
                // is built below; callers still holding the old reference keep the disposed
                // object.
                if(_handler!=null && _handler.IsDispose)
                {
                    _handler = null;
                }
                if (_handler==null)
                {
                    _handler = new LJUIDataFriend();
                }
                return _handler;
            }
        }
    }
}
