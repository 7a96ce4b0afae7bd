/*
 * Lets the player drag to tilt the attached object about its local x and z axes. While the left
 * button is held, the swipe moves the current angles within buffered limits. On release, target
 * angles are set from the last swipe, and SpringLerp eases toward them each frame with a pull back
 * inside the limits. Presses that start on the UI, frames with more than one touch and frames with
 * the city camera off are ignored. Start caches the camera and the named building children, which
 * SetAllCollider and SetSingleCollider switch on or off.
 */
using System.Xml.Linq;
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

namespace Cymevel.Mercenary2.Behaviour
{
    public class LJBhvEarthController : MonoBehaviour
    {
        public bool FreezeHorizontalAxis = false;     //是否屏蔽水平滑动
        public bool FreezeVerticalAxis = false;       //是否屏蔽垂直滑动
        public float SpringStrength = 5f;           //弹性因子
        /// <summary>
        /// On release past a limit, the target is set SpringAngle inside it: an angle of 18 against
        /// a max of 15 targets 10.
        /// </summary>
        public float SpringAngle = 5f;              //触发旋转角度
        /// <summary>
        /// While dragging, angles may go BufferAngle past the limits.
        /// </summary>
        public float BufferAngle = 5f;              //缓冲角度
        /// <summary>
        /// Caps how far a fling on release can move the target, in either direction.
        /// </summary>
        public float MaxPushAngle = 30f;            //滑动后最大旋转角度
        public float HorizontalPushFactor = 1f;     //水平方向滑动比
        public float VerticalPushFactor = 1f;       //垂直方向滑动比
        public float HorizontalMaxAngle = 15f;      //水平最大旋转角度
        public float HorizontalMinAngle = -10f;     //水平最小旋转角度
        public float VerticalMaxAngle = 15f;        //垂直最大旋转角度
        public float VerticalMinAngle = -10f;       //垂直最小旋转角度
        public float HoldSpeed = 0.5f;              //手指滑动速度

        public const string StrBuildingShop = "Shop";
        public const string StrBuildingPve = "FightPve";
        public const string StrBuildingFuBen = "FightFuBen";
        public const string StrBuildingArena = "FightArena";
        public const string StrBuildingExpedition = "FightExpedition";
        public const string StrBuildingMagicBox = "MagicBox";
        public const string StrBuildingAlliance = "Alliance";
        public const string StrBuildingMail = "Mail";
        public const string StrBuildingMall = "Mall";
        public const string StrBuildingProps = "Props";
        public const string StrBuildingMaze = "Maze";
        public const string StrBuildingPlunder = "QiangDuo";

        /// <summary>
        /// Cleared by SetEarth(false) to stop all input and spring motion.
        /// </summary>
        private bool IsEnableEarth = true;

        private Camera _cityCamera;                     //城市摄像机
        private Transform _transform;                   //脚本绑定对象
        private float _horizontalCurAngle;              //水平角度
        private float _horizontalTargetAngle;           //水平角度，用于旋转复位
        private float _verticalCurAngle;                //垂直角度
        private float _verticalTargetAngle;             //垂直角度，用于旋转复位
        
        private float _horizontalAxis;                  //水平值
        private float _verticalAxis;                    //垂直值

        private float _distance;                        //滑动2维向量长度
        /// <summary>
        /// Set on each press that hits the UI; while true, the rest of that gesture is ignored.
        /// </summary>
        private bool IsCaseUI = false;                   //UI响应

        private GameObject _objShop;                    //商店对象
        private GameObject _objPve;                     //PVE对象
        private GameObject _objFuBen;                   //副本对象
        private GameObject _objArena;                   //竞技场对象
        private GameObject _objExpedition;              //远征对象
        private GameObject _objMagicBox;                //魔盒对象
        private GameObject _objAlliance;                //宗派对象
        private GameObject _objMail;                    //邮箱对象
        private GameObject _objMall;                    //商城对象
        private GameObject _objProps;                   //道具对象
        private GameObject _objMaze;                    //天创环游记
        private GameObject _objPlunder;                 //掠夺

        // Use this for initialization
        void Start()
        {
            _cityCamera = GameObject.Find("CityMainCamera").GetComponent<Camera>();
            _transform = transform;

            // Each building is looked up by the name its constant holds, so the constants must
            // match the child names.
            _objShop = LJUIUtils.Instance.FindChild(StrBuildingShop, _transform, false).gameObject;
            _objPve = LJUIUtils.Instance.FindChild(StrBuildingPve, _transform, false).gameObject;
            _objFuBen = LJUIUtils.Instance.FindChild(StrBuildingFuBen, _transform, false).gameObject;
            _objArena = LJUIUtils.Instance.FindChild(StrBuildingArena, _transform, false).gameObject;
            _objExpedition = LJUIUtils.Instance.FindChild(StrBuildingExpedition, _transform, false).gameObject;
            _objMagicBox = LJUIUtils.Instance.FindChild(StrBuildingMagicBox, _transform, false).gameObject;
            _objAlliance = LJUIUtils.Instance.FindChild(StrBuildingAlliance, _transform, false).gameObject;
            _objMail = LJUIUtils.Instance.FindChild(StrBuildingMail, _transform, false).gameObject;
            _objMall = LJUIUtils.Instance.FindChild(StrBuildingMall, _transform, false).gameObject;
            _objProps = LJUIUtils.Instance.FindChild(StrBuildingProps, _transform, false).gameObject;
            _objMaze = LJUIUtils.Instance.FindChild(StrBuildingMaze, _transform, false).gameObject;
            _objPlunder = LJUIUtils.Instance.FindChild(StrBuildingPlunder, _transform, false).gameObject;

            // Sets the starting tilt: 3 degrees on x and -1.03 on z.
            SetEarthRotate(3.0F, 0F, -1.03F);
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.touches.Length > 1)
            {
                return;
            }

            if (!IsEnableEarth)
            {
                return;
            }

            if (!_cityCamera.enabled)
            {
                return;
            }

            //判断UI响应

            if (Input.GetMouseButtonDown(0))
            {
                // The press frame only resets the swipe values; angles start changing from the
                // next frame.
                IsCaseUI = UICamera.Raycast(Input.mousePosition) ? true : false;
                _horizontalAxis = 0;
                _verticalAxis = 0;
                _distance = 0;
                return;
            }

            if (IsCaseUI)
            {
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {

                if (IsCaseUI)
                {
                    IsCaseUI = false;
                    return;
                }

                // _distance still holds the last held frame's swipe size, and above 1 the release
                // counts as a fling. Example: a horizontal axis of 50 with push factor 1 gives 50,
                // capped to 30, so the target is current + 30.
                if (_distance > 1)
                {
                    float deltaAngle = _horizontalAxis * HorizontalPushFactor;
                    if (Mathf.Abs(deltaAngle) > MaxPushAngle)
                    {
                        deltaAngle = MaxPushAngle * Mathf.Sign(deltaAngle);
                    }
                    _horizontalTargetAngle = _horizontalCurAngle + deltaAngle;

                    deltaAngle = _verticalAxis * VerticalPushFactor;
                    if (Mathf.Abs(deltaAngle) > MaxPushAngle)
                    {
                        deltaAngle = MaxPushAngle * Mathf.Sign(deltaAngle);
                    }
                    _verticalTargetAngle = _verticalCurAngle + deltaAngle;
                }
                else
                {
                    // A slow release leaves the targets at the current angles.
                    _horizontalTargetAngle = _horizontalCurAngle;
                    _verticalTargetAngle = _verticalCurAngle;
                }

                //判定是否触发视角归位
                if (_distance > 0.1F)
                {
                    // Overrides the fling target so an angle that ended past a limit is pulled
                    // back SpringAngle inside it.
                    if (_horizontalCurAngle > HorizontalMaxAngle)
                    {
                        _horizontalTargetAngle = HorizontalMaxAngle - SpringAngle;
                    }

                    if (_horizontalCurAngle < HorizontalMinAngle)
                    {
                        _horizontalTargetAngle = HorizontalMinAngle + SpringAngle;
                    }

                    if (_verticalCurAngle > VerticalMaxAngle)
                    {
                        _verticalTargetAngle = VerticalMaxAngle - SpringAngle;
                    }

                    if (_verticalCurAngle < VerticalMinAngle)
                    {
                        _verticalTargetAngle = VerticalMinAngle + SpringAngle;
                    }
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (!FreezeHorizontalAxis)
                {
                    // Mouse X and Y are per-frame deltas; Y is negated before it drives the x-axis
                    // angle.
                    _horizontalAxis = Input.GetAxis("Mouse X");
                }

                if (!FreezeVerticalAxis)
                {
                    _verticalAxis = Input.GetAxis("Mouse Y") * -1F;
                }

                // Swipe length this frame; movements of 0.1 or less do not rotate.
                _distance = Mathf.Sqrt(_horizontalAxis * _horizontalAxis + _verticalAxis * _verticalAxis);

                if (_distance > 0.1f)
                {
                    _horizontalCurAngle += _horizontalAxis * HoldSpeed;
                    _verticalCurAngle += _verticalAxis * HoldSpeed;
                    // Example with defaults: limits -10..15 and buffer 5 allow -15..20 while
                    // dragging.
                    _horizontalCurAngle = Mathf.Clamp(_horizontalCurAngle, HorizontalMinAngle - BufferAngle, HorizontalMaxAngle + BufferAngle);
                    _verticalCurAngle = Mathf.Clamp(_verticalCurAngle, VerticalMinAngle - BufferAngle, VerticalMaxAngle + BufferAngle);
                    UpdateRotate();
                }
            }
            else
            {
                // Eases both angles toward their targets, then clamps the targets to the hard
                // limits, so a fling past a limit settles at the limit from the next frame.
                _horizontalCurAngle = SpringLerp(_horizontalCurAngle, _horizontalTargetAngle, SpringStrength, Time.deltaTime);
                _verticalCurAngle = SpringLerp(_verticalCurAngle, _verticalTargetAngle, SpringStrength, Time.deltaTime);
                _horizontalTargetAngle = Mathf.Clamp(_horizontalTargetAngle, HorizontalMinAngle, HorizontalMaxAngle);
                _verticalTargetAngle = Mathf.Clamp(_verticalTargetAngle, VerticalMinAngle, VerticalMaxAngle);
                UpdateRotate();
            }
        }

        public void SetEarth(bool isEnable)
        {
            IsEnableEarth = isEnable;
        }

        //设置碰撞开关
        public void SetAllCollider(bool isActive)
        {

            // Turns all twelve building objects on or off together.
            _objShop.SetActive(isActive);
            _objPve.SetActive(isActive);
            _objFuBen.SetActive(isActive);
            _objArena.SetActive(isActive);
            _objExpedition.SetActive(isActive);
            _objMagicBox.SetActive(isActive);
            _objAlliance.SetActive(isActive);
            _objMail.SetActive(isActive);
            _objMall.SetActive(isActive);
            _objProps.SetActive(isActive);
            _objMaze.SetActive(isActive);
            _objPlunder.SetActive(isActive);

        }

        //设置单独碰撞开关
        public void SetSingleCollider(string name, bool isActive)
        {
            // A name matching no building constant does nothing.
            if (name == StrBuildingShop)
            {
                _objShop.SetActive(isActive);
            }
            else if (name == StrBuildingPve)
            {
                _objPve.SetActive(isActive);
            }
            else if (name == StrBuildingFuBen)
            {
                _objFuBen.SetActive(isActive);
            }
            else if (name == StrBuildingArena)
            {
                _objArena.SetActive(isActive);
            }
            else if (name == StrBuildingExpedition)
            {
                _objExpedition.SetActive(isActive);
            }
            else if (name == StrBuildingMagicBox)
            {
                _objMagicBox.SetActive(isActive);
            }
            else if (name == StrBuildingAlliance)
            {
                _objAlliance.SetActive(isActive);
            }
            else if (name == StrBuildingMail)
            {
                _objMail.SetActive(isActive);
            }
            else if (name == StrBuildingMall)
            {
                _objMall.SetActive(isActive);
            }
            else if (name == StrBuildingProps)
            {
                _objProps.SetActive(isActive);
            }
            else if (name == StrBuildingMaze)
            {
                _objMaze.SetActive(isActive);
            }
            else if (name == StrBuildingPlunder)
            {
                _objPlunder.SetActive(isActive);
            }

        }

        public void SetEarthRotate(float x, float y, float z)
        {
            // Vector3.Slerp clamps t to 1, so the result is exactly (x, 0, z).
            _transform.localEulerAngles = Vector3.Slerp(new Vector3(_verticalCurAngle,
            _verticalTargetAngle, _horizontalCurAngle),
            new Vector3(x, 0, z), 2F);

            // Storing x and z as both current and target keeps the spring from pulling the new
            // tilt back.
            _verticalCurAngle = x;
            _verticalTargetAngle = x;
            _horizontalCurAngle = z;
            _horizontalTargetAngle = z;
        }

        private void UpdateRotate()
        {
            // localEulerAngles reads back in 0..360, so a negative angle is compared with the read
            // value minus 360: -5 reads as 355 and becomes -5.
            float x1 = _verticalCurAngle < 0 ? _transform.localEulerAngles.x - 360 : _transform.localEulerAngles.x;

            float z1 = _horizontalCurAngle < 0 ? _transform.localEulerAngles.z - 360 : _transform.localEulerAngles.z;

            // Writes the rotation only when it differs by more than 0.001 degrees.
            if (Mathf.Abs(x1 - _verticalCurAngle) > 0.001f || Mathf.Abs(z1 - _horizontalCurAngle) > 0.001f)
            {
                _transform.localEulerAngles = new Vector3(_verticalCurAngle, 0F, _horizontalCurAngle);
            }
        }

        /// <summary>
        /// Eases toward the target with roughly frame-rate independent speed by lerping once per
        /// millisecond of elapsed time, with the time capped at one second.
        /// </summary>
        private float SpringLerp(float from, float to, float strength, float deltaTime)
        {
            if (deltaTime > 1f)
            {
                deltaTime = 1f;
            }
            // Example: strength 5 and a 16 ms frame give 16 steps of t = 0.005, leaving 0.995^16 ≈
            // 92.3% of the gap, so about 7.7% is closed.
            int num = Mathf.RoundToInt(deltaTime * 1000f);
            deltaTime = 0.001f * strength;
            for (int i = 0; i < num; i++)
            {
                from = Mathf.Lerp(from, to, deltaTime);
            }
            return from;
        }
    }
}
