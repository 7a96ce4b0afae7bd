/*
 * Detects a quick horizontal drag of the left mouse button while the camera on this object is
 * enabled and no dialogue or task panel is open. Each frame, Update resets on a press, accumulates
 * elapsed time and "Mouse X" axis values while the button is held, and on release calls the right
 * or left callback if the drag was fast and long enough.
 */
using UnityEngine;

using Cymevel.Mercenary2.UI.Manager;

namespace Cymevel.Mercenary2.Behaviour
{
    public class LJBhvSlide : MonoBehaviour
    {
        public delegate void SlideMethod();

        /// <summary>
        /// 判定成功的滑动最大时间
        /// </summary>
        public float MaxTime = 0.2f;
        /// <summary>
        /// 判定成功的滑动最小距离
        /// </summary>
        public float MinDistance = 8;
        /// <summary>
        /// 计时器
        /// </summary>
        private float _timer;
        /// <summary>
        /// 滑动距离
        /// </summary>
        private float _distance;
        
        private event SlideMethod _onSlideLeft;
        private event SlideMethod _onSlideRight;

        /// <summary>
        /// 设置_onSlideLeft事件
        /// </summary>
        /// <param name="onSlide"></param>
        public void SetSlideLeftCallback(SlideMethod onSlide)
        {
            // Assignment replaces any earlier handler, so only one callback is kept, and passing
            // null clears it.
            _onSlideLeft = onSlide;
        }
        /// <summary>
        /// 设置_onSlideRight事件
        /// </summary>
        /// <param name="onSlide"></param>
        public void SetSlideRightCallback(SlideMethod onSlide)
        {
            _onSlideRight = onSlide;
        }

        private Camera _camera;

        /// <summary>
        /// 初始化
        /// </summary>
        private void Start()
        {
            // Update reads _camera.enabled every frame, so this GameObject must carry a Camera.
            _camera = GetComponent<Camera>();
        }


        /// <summary>
        /// 判定输入
        /// </summary>
        private void Update()
        {
            // Clearing the state here keeps a drag begun while a panel is open from counting once
            // it closes.
            if (!_camera.enabled
                || LJUIManager.IsPanelShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelDialogue)
                || LJUIManager.IsPanelShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelTask)
                || LJUIManager.IsPanelShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelTaskShort)
                )
            {
                _timer = 0;
                _distance = 0;
                return;
            }
            // Returning early means the movement in the press frame is not added to the distance.
            if (Input.GetMouseButtonDown(0))
            {
                _timer = 0;
                _distance = 0;
                return;
            }

            // With the defaults, a drag held 0.15 s that sums -10 on the axis passes, since 0.15
            // <= 0.2 and 10 >= 8.
            if (Input.GetMouseButtonUp(0) && (_timer <= MaxTime) && (Mathf.Abs(_distance) >= MinDistance))
            {
                // A negative sum fires the right callback and a positive sum fires the left one.
                if (_distance < 0 && _onSlideRight != null)
                {
                    //正常滑动_onSlideRight
                    _onSlideRight.Invoke();
                }
                if (_distance > 0 && _onSlideLeft != null)
                {
                    //反向滑动_onSlideLeft
                    _onSlideLeft.Invoke();
                }
            }
            // On the release frame GetMouseButton is already false, so nothing more is added after
            // the check above.
            if (Input.GetMouseButton(0))
            {
                _timer += Time.deltaTime;
                var mouseX = Input.GetAxis("Mouse X");
                _distance += mouseX;
            }
        }
    }
}
