/*
 * Wraps an NGUI button so game code can set its text, colour, enabled and grey state and receive
 * its presses. Initial requires a UIWidgetContainer on the object, registers NGUIEventListener
 * with it, caches the first child UILabel and preloads the click sound named by a UISound
 * component. Each NGUI event records whether it was a click or a hold, passes this button to the
 * listeners through SendMessage, and plays the cached sound only for a click.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIButton : LJUIEventWidget
    {
        /// <summary>
        /// The values match UIButton.OperateType and UIImageButton.OperateType by number, because
        /// SetOPType and NGUIEventListener convert between them by casting.
        /// </summary>
        public enum OperateType
        {
            Click = 0,
            Hold = 1,
            BothClick_Hold = 2,
        }
        protected UIButton nguiButton;
        protected UIImageButton nguiImageButton;
        protected UIWidgetContainer buttonContainer;
        protected UILabel nguiLabel;
        /// <summary>
        /// Sound id read from UISound; it stays 0 when the object has no UISound.
        /// </summary>
        private int soundId;
        /// <summary>
        /// Kind of the last event received, returned by GetButtonState.
        /// </summary>
        private OperateType opState;

        public UIButtonColor.State State
        {
            get
            {
                return nguiButton.state;
            }
        }
        public LJUIButton(string name, Transform tran) : base(name, tran) {}
        protected override bool Initial()
        {
            if (base.Initial())
            {
                if (cachedTransform != null)
                {
                    nguiButton = cachedTransform.GetComponent<UIButton>();
                    buttonContainer = cachedTransform.GetComponent<UIWidgetContainer>();
                    // Without a container there is no event source, so initialisation fails; a
                    // missing UIButton alone is allowed and leaves nguiButton null.
                    if (buttonContainer == null)
                    {
                        return false;
                    }
                    buttonContainer.AddMessageListener(this, NGUIEventListener);
                    //获取Label
                    GetLabel();
                    IntialSound();
                }
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Copies the sound id from UISound and asks the sound pool to cache it before the first
        /// click.
        /// </summary>
        private void IntialSound()
        {
            UISound us = cachedTransform.GetComponent<UISound>();
            if (us != null)
            {
                soundId = us.SoundId;
                UI.Sound.LJUISoundPool.CacheSound(soundId);
            }
        }
        /// <summary>
        /// 设置文字
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="appendStr">后缀</param>
        /// <param name="rgbStr">NGUI RGB 标记</param>
        public void SetText(string text, string appendStr = "", string rgbStr = "")
        {
            if (nguiLabel != null)
            {
                LJUIUtils.Instance.FillLabelStyle(nguiLabel, text, appendStr, rgbStr);
            }
        }
        /// <summary>
        /// 修改按钮颜色（卡片品质显示）
        /// </summary>
        /// <param name="col"></param>
        public void SetColor(Color col)
        {
            if (nguiLabel != null)
            {
                nguiLabel.color = col;
            }

            // GetComponentsInChildren includes the button object itself and, by default, skips
            // inactive children, so sprites under hidden children keep their old colour.
            UISprite[] uis=cachedTransform.GetComponentsInChildren<UISprite>();
            if (uis != null)
            {
                for (int i = 0; i < uis.Length; i++)
                {
                    uis[i].color = col;
                }
            }
            UITexture[] uits = cachedTransform.GetComponentsInChildren<UITexture>();
            if (uits != null)
            {
                for (int i = 0; i < uits.Length; i++)
                {
                    uits[i].color = col;
                }
            }
            
        }
        /// <summary>
        /// Looks up the first UILabel among the children once and reuses it afterwards.
        /// </summary>
        protected UILabel GetLabel()
        {
            if (cachedTransform != null && nguiLabel == null)
            {
                nguiLabel = cachedTransform.GetComponentInChildren<UILabel>();
            }
            return nguiLabel;
        }

        public string GetButtonText()
        {
            UILabel label = GetLabel();
            if (label != null)
            {
                return label.text;
            }
            return string.Empty;
        }
         /// <summary>
        /// 设置按钮label的显示隐藏，设置alpha达到隐藏效果
        /// </summary>
        /// <param name="visible">是否显示</param>
        public void SetLabelVisible(bool visible)
        {
            if (nguiLabel != null)
            {
                nguiLabel.alpha = visible ? 1 : 0.001f;
            }
        }
        /// <summary>
        /// A container that is neither a UIButton nor a UIImageButton keeps its operation type.
        /// </summary>
        public void SetOPType(OperateType type)
        {
            if (buttonContainer is UIButton)
            {
                (buttonContainer as UIButton).oT = (UIButton.OperateType)type;
            }
            if (buttonContainer is UIImageButton)
            {
                (buttonContainer as UIImageButton).oT = (UIImageButton.OperateType)type;
            }
        }
        /// <summary>
        /// Casts the sender to the container's own type to read its operation state, so obj must be
        /// that button. Listeners hear every kind of event, but the sound plays only for a click,
        /// even when SendMessage filters the event out during a guide.
        /// </summary>
        private void NGUIEventListener(object obj)
        {
            if (buttonContainer is UIButton)
            {
                opState = (OperateType)((UIButton)obj).opState;
            }
            else if (buttonContainer is UIImageButton)
            {
                opState = (OperateType)((UIImageButton)obj).opState;
            }
            SendMessage(this);
            if (opState == OperateType.Click)
            {
                UI.Sound.LJUISoundPool.PlaySound(soundId);
            }
        }
        public void SetEnable(bool isEnable)
        {
            if (buttonContainer is UIButton)
            {
                (buttonContainer as UIButton).isEnabled = isEnable;
            }
            if (buttonContainer is UIImageButton)
            {
                (buttonContainer as UIImageButton).isEnabled = isEnable;
            }
        }
        public void SetGrey(bool isGrey)
        {
            UIUtils.SetWidgetGrey(cachedTransform, isGrey);
        }
        public OperateType GetButtonState()
        {
            return opState;
        }
        /// <summary>
        /// Fetches UIButton again when Initial found none, so a component added later is picked up.
        /// </summary>
        public void SetTweenTarget(GameObject obj)
        {
            if (nguiButton == null)
            {
                nguiButton = cachedTransform.GetComponent<UIButton>();
            }
            if (nguiButton != null)
            {
                nguiButton.tweenTarget = obj;
            }
        }
        /// <summary>
        /// The collider must be a BoxCollider, because it is cast directly.
        /// </summary>
        public void SetColliderSize(Vector2 size)
        {
            if (cachedTransform != null && cachedTransform.collider != null)
            {
                BoxCollider bc = (BoxCollider)cachedTransform.collider;
                bc.size = size;
            }
        }
    }
}
