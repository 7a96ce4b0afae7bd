/*
 * Holds one LJMazeDirection in the public field dir for other code to read; the component has no
 * behaviour of its own.
 */
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Entity.Scene;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Sound;
using Cymevel.MercenarySoldier2.Protocols;

public class LJBhvDirectionType : MonoBehaviour {

    /*
        迷宫UI里面的方向值
    */

    public LJMazeDirection dir;

}
