/*
 * Arranges the listed children on a horizontal circle around this object and lets a mouse drag
 * spin the carousel about its Y axis. On release, ProcessUp uses the accumulated drag angle to
 * choose whether to keep turning or turn back. PostProcess then rotates each frame until the yaw
 * lies within 5 degrees past a multiple of the slot angle, and snaps it there. Every frame the
 * children are turned to the camera's orientation and re-sorted by world Z to assign NGUI depths
 * and enable only the front collider. The two front-most children are scaled between fromScale and
 * toScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 本脚本用于挂载在一个容器上, 作为父物体用的。
/// </summary>
[ExecuteInEditMode]
public class UIChoiceSlide : MonoBehaviour {

	/// <summary>
	/// 拖动物体时, 鼠标灵敏度
	/// </summary>
	public float mouseRate = 1;
	/// <summary>
	/// 左右移动时候的速度
	/// </summary>
	public float leftMoveSpeed = 5;
	
	/// <summary>
	/// 半径距离
	/// </summary>
	public float Radius = 250;

	/// <summary>
	/// 参与改变大小的对象
	/// </summary>
	public List<Transform> trans;

    public Transform scaleTarget;

	bool isMouseDown = false;
	/// <summary>
	/// 累积的角度
	/// </summary>
	float totalAngle = 0;
	/// <summary>
	/// 开火的角度
	/// </summary>
	private float fireAngle = 1;
	/// <summary>
	/// Screen position from the previous frame, used to turn the horizontal mouse delta into
	/// rotation.
	/// </summary>
	Vector2 lastPos = Vector2.zero;
	/// <summary>
	/// 每个子物体之间的角度值
	/// </summary>
	private float splitAngle = 0;

	bool isSmoothMove = false;

    public Camera lookCamere;  //朝向相机
    private enum MoveToward {
        none,
        forward,
        backward,
    }
    MoveToward curMove;

    /// <summary>
    /// Maps each child transform holding a Collider to that collider; Redepth uses it to switch
    /// clicks on and off.
    /// </summary>
    private Dictionary<Transform,Collider> tranCollider = new Dictionary<Transform,Collider>();
    public float fromScale = 1f;
    public float toScale = 1.5f;
    void Awake() {
        Settings();
    }

    [ContextMenu("ReSetting")]
    void Settings() {
        // With four items, splitAngle is 90 and fireAngle 45, the half-slot threshold used by
        // ProcessUp.
        int transCount = trans.Count;
        splitAngle = 360f / transCount;
        fireAngle = splitAngle / 2;
        

        // Matches the carousel's local X to the camera's so the circle sits centred in front of
        // it.
        if (lookCamere != null) {
            transform.localPosition = new Vector3(lookCamere.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }

        // Starting at -90 degrees puts the first item at (0, -Radius) on the XZ plane; each later
        // item lies splitAngle further around.
        float angle = -90;
        for (int i = 0; i < trans.Count; i++) {
            float radian = Mathf.Deg2Rad * angle;
            float x_Value = Radius * Mathf.Cos(radian);
            float y_Value = Radius * Mathf.Sin(radian);

            trans[i].localPosition = new Vector3(x_Value, trans[i].localPosition.y, y_Value);
            #region //点击事件
             UIWidgetContainer container = trans[i].GetComponentInChildren<UIWidgetContainer>();
             container.AddMessageListener(this, OnItemClick);
            #endregion
            angle += splitAngle;
        }
        // Colliders are collected before Redepth, which reads tranCollider.
        ProcessCollider();
        Redepth();
    }

	void Update () {
		#region //鼠标事件
		if (Input.GetMouseButtonDown(0)) {
			isMouseDown = true;
			lastPos = Input.mousePosition;
			// Restores a positive speed, since ProcessUp may have negated it on the previous
			// release.
			leftMoveSpeed = Mathf.Abs(leftMoveSpeed);
        }
        
        if (isMouseDown && Input.GetMouseButton(0)) {
			Vector2 currPos = Input.mousePosition;
			float x = currPos.x - lastPos.x;
			float rotateValue = x * mouseRate;
			// Dragging right by 10 pixels with mouseRate 1 turns the carousel -10 degrees and adds
			// 10 to totalAngle.
			transform.Rotate(Vector3.up * -rotateValue);
			totalAngle += rotateValue;
			lastPos = currPos;
		}
        
        if (Input.GetMouseButtonUp(0)) {
            ProcessUp();
            isMouseDown = false;
			totalAngle = 0;
		}
        #endregion

		PostProcess();

		BillBoard();
		
		// Outside play mode, depths are set only when Settings runs.
		if (Application.isPlaying) {
			Redepth();
		}

        ProcessScale();
	}

    //鼠标放开的时候进行判断
    void ProcessUp() {
        // Uses integer-truncated angles: totalAngle 100 with splitAngle 90 gives remainder 10, not
        // above fireAngle 45, so the carousel turns backward; a remainder of 60 would turn it
        // forward.
        int dSelectItem = (int)(totalAngle / splitAngle); //选中了几个子物件... [0位置重置的时候, 会出现问题。]
        int dYushu = Mathf.Abs((int)totalAngle % (int)splitAngle);  //是否超过一半

        // A non-negative drag negates the speed, so forward rotation continues the drag's own
        // negative-Y direction and backward undoes it.
        if (totalAngle >= 0) {
            leftMoveSpeed = -leftMoveSpeed;
        }
        else {
            leftMoveSpeed = Mathf.Abs(leftMoveSpeed);
        }
        
        // A remainder of zero means the drag ended on a slot boundary, so no settling motion
        // starts.
        if (dYushu > 0) {
            isSmoothMove = true;
            if (dYushu > fireAngle) {
                curMove = MoveToward.forward;
            }
            else {
                curMove = MoveToward.backward;
            }
        }
        else {
            isSmoothMove = false;
            curMove = MoveToward.none;
        }
    }

	void PostProcess() {
		if (isSmoothMove) {
            // localEulerAngles.y lies in 0..360, so with splitAngle 90 a yaw of 183 gives slot 2
            // and remainder 3, which snaps to 180.
            int currSelect = (int)(transform.localEulerAngles.y / splitAngle);
            int yushu = Mathf.Abs((int)transform.localEulerAngles.y % (int)splitAngle);

            // Snaps only when within 5 degrees past a slot boundary; otherwise it keeps rotating
            // at leftMoveSpeed degrees per second.
            if (yushu < 5) {
                isSmoothMove = false;
                //重置
                float resetAngle = 0;
                resetAngle = Mathf.Clamp(currSelect * splitAngle,0,360);
                transform.localEulerAngles = new Vector3(0, resetAngle, 0);
            }
            else {
                if (curMove == MoveToward.forward) {
                    transform.Rotate(Vector3.up * Time.deltaTime * leftMoveSpeed);
                }
                else if (curMove == MoveToward.backward) {
                    transform.Rotate(Vector3.up * -Time.deltaTime * leftMoveSpeed);
                }
            }
        }
    }

	void BillBoard() {
        foreach (Transform tran in trans) {
            // Copies the camera's orientation to each item so it keeps facing the same way while
            // the parent spins.
            tran.forward = lookCamere.transform.forward;
            tran.up = lookCamere.transform.up;
        }
    }

    void ProcessCollider() {
        tranCollider.Clear();
        Collider[] colliders = transform.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++) {
            tranCollider.Add(colliders[i].transform,colliders[i]);
        }
    }

    //按照Z值进行重新排序
    void Redepth() {
        // After sorting, depths run from 1 to Count, so the last item draws on top and is the only
        // one whose collider stays enabled.
        int deepthValue = 1;
        trans.Sort(CompareZValue);
        foreach (Transform tran in trans) {
            UIWidget[] uiWidgets = tran.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < uiWidgets.Length; i++) {
                uiWidgets[i].depth = deepthValue;
            }

            if (tranCollider.ContainsKey(tran)) {
                if (deepthValue == trans.Count) {
                    tranCollider[tran].enabled = true;
                }
                else {
                    tranCollider[tran].enabled = false;
                }
            }
            deepthValue++;
        }
    }

    //Z越大, 优先级越小
    int CompareZValue(Transform tran1,Transform tran2) {
        // Larger world Z sorts first and so receives the lowest depth.
        if (tran1.position.z< tran2.position.z) {
            return 1;
        }

        if (tran1.position.z > tran2.position.z ) {
            return -1;
        }

        return 0;
    }

    //点击事件
    void OnItemClick(object obj) {
    }

    //进行缩放
    void ProcessScale() {
        for (int i = 0; i < trans.Count; i++) {
            // Once Redepth has sorted trans, the last two entries are the nearest items; all
            // others are reset to fromScale.
            if (i == trans.Count - 1 || i == trans.Count - 2) {
                Transform tran = trans[i];
                if (transform.position.x != 0) { 
                    // With a = 1 and Radius 250, an item 125 units away in Z from the centre gives
                    // 0.5, so Lerp between 1 and 1.5 yields 1.25.
                    float a = transform.localPosition.x / transform.position.x;
                    float contrastZ = tran.position.z - transform.position.z;
                    float contrastValue = Mathf.Abs(contrastZ * a / Radius);
					float resetScale = Mathf.Lerp(fromScale, toScale, contrastValue);
					// Z scale stays 1 here, unlike the uniform fromScale used for the other items.
					tran.localScale = new Vector3(resetScale,resetScale,1);
                }
            }else {
				trans[i].localScale = new Vector3(fromScale,fromScale,fromScale);
			}
        }
    }
}
