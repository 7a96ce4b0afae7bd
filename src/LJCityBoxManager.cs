/*
 * Spawns field treasure boxes at random positions from a position table and routes clicks on them
 * to the box component. Start hides the template box, registers a click handler on the city
 * camera, queries data 184 and subscribes to its changes. The query reply parses the table into
 * the shared position dictionary when it is still empty, stores the player data, then adds boxes
 * until the occupied-key set reaches the player's box count. Later count changes top up the same
 * way, and a reward result opens a panel. On destroy the key set is cleared and the change handler
 * removed.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

/// <summary>
/// 野外宝箱管理
/// </summary>
public class LJCityBoxManager : MonoBehaviour
{
    /// <summary>
    /// 所有的宝箱完整路径
    /// </summary>
    public GameObject goBoxManager;
    /// <summary>
    /// 野外宝箱实例
    /// </summary>
    public GameObject goBox;
    /// <summary>
    /// Set only by the query reply; InsertBox reads cityBoxNum from it, so the reply must arrive
    /// before any box-count change is handled.
    /// </summary>
    private LJDtPlayerMe playerMe;
    /// <summary>
    /// Shared singleton: allCityBoxPos maps a position index to a point, and cityBoxPosKey holds
    /// the indices that currently have a box.
    /// </summary>
    private LJUIDataCityBox dataBox;

    
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        dataBox = LJUIDataCityBox.Instance;
        if (goBox != null)
        {
            //----------关掉原始体
            goBox.SetActive(false);
        }

        LJCameraManager.Instance.Register3DUIClickEvent("CityMainCamera", ClickBox);
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayer.QPBase()));
        //----------监听数据事件
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, OnDataChange));

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        
    }

    /// <summary>
    /// Click a box.
    /// </summary>
    void ClickBox(GameObject go)
    {
        LJCityBox box = go.GetComponent<LJCityBox>();
        if (box != null)
        {
            // The key is freed before the open animation starts, so a later InsertBox may place a
            // new box at that spot.
            dataBox.cityBoxPosKey.Remove(box.boxKey);
            box.OnClick();
        }
    }

    /// <summary>
    /// 复制野外宝箱
    /// </summary>
    /// <param name="key">Key.</param>
    void CopyBox(int key)
    {
        //----------拷贝生成
        GameObject goNew = GameObject.Instantiate(goBox) as GameObject;
        goNew.SetActive(true);
        //----------定义碰撞层
        goNew.layer = 12;
        // Keys run from 0 to Count-1 because OnDataQuery numbers only the well-formed entries, one
        // after another.
        goNew.transform.localPosition = dataBox.allCityBoxPos[key];
        //----------自适应方向
        if (Camera.main != null)
        {
            Vector3 vectorForward = Camera.main.transform.forward;
            // Zeroing y keeps the box upright while it faces along the camera's horizontal view
            // direction.
            vectorForward.y = 0;
            goNew.transform.rotation = Quaternion.LookRotation(vectorForward.normalized, Vector3.up);
        }
        LJCityBox dtbox = goNew.GetComponent<LJCityBox>();
        dtbox.boxKey = key;
    }

    /// <summary>
    /// 插入宝箱
    /// </summary>
    void InsertBox()
    {
        // The second condition ensures a free index exists, so the inner do-while ends; e.g. 6
        // positions, cityBoxNum 3 and occupied {1} add two more distinct indices.
        while (dataBox.cityBoxPosKey.Count < playerMe.cityBoxNum
               && dataBox.allCityBoxPos.Count >= playerMe.cityBoxNum)
        {
            int num = 0;
            do
            {
                // The int overload excludes the upper bound, giving 0 to Count-1.
                num = UnityEngine.Random.Range(0, dataBox.allCityBoxPos.Count);
            } while (dataBox.cityBoxPosKey.Contains(num));
            dataBox.cityBoxPosKey.Add(num);
            CopyBox(num);
        }
    }

    /// <summary>
    /// Raises the data query event.
    /// </summary>
    private void OnDataQuery(LJData data)
    {
        if (data is LJDtPlayerMe)
        {
            //----------生成所有的坐标点
            if (dataBox.allCityBoxPos.Count == 0)
            {
                string posAll = LJUIUtils.Instance.GetGameMasterTab().AllCityBoxPos;

                //6|5|5,5|5|5,6|5|5,7|5|5,8|5|5,9|5|5
                if (string.IsNullOrEmpty(posAll))
                {
                    return;
                }
                string[] posSplit = posAll.Split(',');
                if (posSplit.Length < 1)
                {
                    return;
                }
                int count = 0;
                for (int i = 0; i < posSplit.Length; i++)
                {
                    string posStr = posSplit[i];
                    if (!string.IsNullOrEmpty(posStr))
                    {
                        string[] strSplit = posStr.Split('|');
                        // Entries without exactly three parts are skipped without using an index,
                        // so "1|2|3,,4|5" yields only key 0; a non-numeric part makes float.Parse
                        // throw.
                        if (strSplit.Length == 3)
                        {
                            dataBox.allCityBoxPos.Add(count, new Vector3(float.Parse(strSplit[0]), float.Parse(strSplit[1]), float.Parse(strSplit[2])));
                            count ++;
                        }
                    }
                }
            }
            playerMe = ((LJDtPlayerMe)data);
            if (goBox == null)		//单击批量导资源和使用golden目录下assetbundle（大众版）时需要将野外宝箱预知关闭
            {
                return;
            }
            //----------插入宝箱
            InsertBox();
        }
    }

    /// <summary>
    /// 数据改变事件
    /// </summary>
    /// <param name="data"></param>
    /// <param name="changeParams"></param>
    private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
    {
        LJDtPlayerMe lr = data as LJDtPlayerMe;
        if (lr != null)
        {
            foreach (LJDtOperationParam changeParam in changeParams)
            {
                if (changeParam is LJDtPlayerMe.OPCityBoxNumRes)
                {
                    //----------野外/活动 宝箱数量
                    if (goBox == null)
                    {
                        // Returning here also skips any later params in the same batch.
                        return;
                    }
                    //----------新增
                    InsertBox();
                }
                else if (changeParam is LJDtPlayerMe.OPGetCityBoxInfoRes)
                {
                    // The reward list is stored in the shared data before panel 131 is shown.
                    LJUIDataCityBox.Instance.cityBoxRewards = ((LJDtPlayerMe.OPGetCityBoxInfoRes)changeParam).Res.CityBoxes;
                    LJUIUtils.Instance.ShowPanel(131, true, false, false);
                }
            }
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnDestroy()
    {
        // Only the occupied keys are cleared; the parsed positions stay cached, so the next
        // manager skips reparsing.
        dataBox.cityBoxPosKey.Clear();
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, OnDataChange));

        goBoxManager = null;
        goBox = null;
        playerMe = null;
        dataBox = null;
    }
}
