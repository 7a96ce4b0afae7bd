/*
 * Static helpers that animate UI game objects. The two Action_ methods drive a TweenPosition on
 * the target: they create one if it is missing or rewind the one already there, then set the
 * endpoints, duration and play style and start it forward. They differ only in whether the
 * endpoints are converted from screen space first. The icon helpers do no tweening themselves;
 * they look up the scene object named "SlotPanel" and hand the request to its UISlotControl.
 */
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.Mercenary2.UI;

namespace Cymevel.Mercenary2.UI
{
    public class LJUIActionUtils
    {
        /// <summary>
        /// Every member is static, so this empty constructor is never needed to use the helpers.
        /// </summary>
        public LJUIActionUtils()
        {
        }       
        /// <summary>
        /// A null target is ignored. Both endpoints arrive in screen space and are converted
        /// against the target's parent transform with UIUtils.InverseToLocal before being assigned.
        /// </summary>
        public static void Action_Position(GameObject target, Vector3 screenFrom, Vector3 screenTo, float during, UIWidgetContainer.MessageListener handler, bool loop = false)
        {
            if (target != null)
            {
                TweenPosition position = target.GetComponent<TweenPosition>();
                if (position == null)
                {
                    position = target.AddComponent<TweenPosition>();
                }
                else
                {
                    // Rewinding a reused tweener makes the new run start from the new from value
                    // instead of carrying on from where the last run stopped.
                    position.ResetToBeginning();
                }
                position.from = UIUtils.InverseToLocal(target.transform.parent, screenFrom);
                position.to = UIUtils.InverseToLocal(target.transform.parent, screenTo);
                position.duration = during;
                // loop true repeats the motion; false plays it once.
                UITweener.Style playStyle = loop ? UITweener.Style.Loop : UITweener.Style.Once;
                position.style = playStyle;
                position.AddMessageListener(position, handler);
                position.PlayForward();
            }
        }

        /// <summary>
        /// This is the same as Action_Position, except that localFrom and localTo are assigned as
        /// given, with no conversion.
        /// </summary>
        public static void Action_LocalPosition(GameObject target, Vector3 localFrom, Vector3 localTo, float during, UIWidgetContainer.MessageListener handler, bool loop = false)
        {
            if (target != null)
            {
                TweenPosition position = target.GetComponent<TweenPosition>();
                if (position == null)
                {
                    position = target.AddComponent<TweenPosition>();
                }
                else
                {
                    position.ResetToBeginning();
                }
                position.from = localFrom;
                position.to = localTo;
                position.duration = during;
                UITweener.Style playStyle = loop ? UITweener.Style.Loop : UITweener.Style.Once;
                position.style = playStyle;
                position.AddMessageListener(position, handler);
                position.PlayForward();
            }
        }
        // icon移动
        public static void MoveIconAction(GameObject obj, Vector3 from, Vector3 to, float during, EventDelegate.Callback handler, bool loop = false)
        {
            // Nothing happens when no object named SlotPanel exists or it has no UISlotControl.
            // The name lookup runs again on every call.
            GameObject UIRoot = GameObject.Find("SlotPanel");
            if (UIRoot != null)
            {
                UISlotControl whc = UIRoot.GetComponent<UISlotControl>();
                if (whc != null)
                {
                    // UISlotControl takes loop before handler, which is the reverse of this
                    // method's own parameter order.
                    whc.MoveIconAction(obj, from, to, during, loop, handler);
                }
            }
        }
        // icon显示或隐藏
        public static void AlphaIconAction(GameObject obj, float from, float to, float during)
        {
            // This uses the same lookup as MoveIconAction. from and to are alpha values passed
            // straight through.
            GameObject UIRoot = GameObject.Find("SlotPanel");
            if (UIRoot != null)
            {
                UISlotControl whc = UIRoot.GetComponent<UISlotControl>();
                if (whc != null)
                {
                    whc.AlphaIconAction(obj, from, to, during);
                }
            }
        }
    }
}
