/*
 * MonoBehaviour that holds maze generation settings and a static Instance. On Start it hides a
 * scene object named StandardCell if one exists.
 */
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Resource.Internal;
using UnityEngine;

public class LJGameLevel : MonoBehaviour
{
    //起点和终点的桥
    GameObject StartBridge;
    GameObject EndBridge;

    //随机出来的路径的数量
    public int WayLength;

    //额外的路数量
    public int ExtraWay;
  
    //单元格的宽度
    [HideInInspector]
    public float CellWidth;
    //单元格的长度
    [HideInInspector]
    public float CellLength;

    //随机种子
    public int Randseed;

    static LJGameLevel msInstance;
    
    /// <summary>
    /// Instance refers to the most recently constructed component.
    /// </summary>
    private LJGameLevel()
    {
        msInstance = this;
    }

    public static LJGameLevel Instance
    {
        get
        {
            return msInstance;
        }
    }

    void Awake()
    {
       
       
    }


    void Start()
    {
        GameObject go = GameObject.Find("StandardCell");
        // GameObject.Find returns only active objects, so an already hidden one is left alone.
        if (go != null)
            go.SetActive(false);
       
    }
}
