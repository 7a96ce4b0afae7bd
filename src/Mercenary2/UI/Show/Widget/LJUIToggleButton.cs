/*
 * Wraps a UIToggleButton found on the widget's transform and exposes its on/off value, group id,
 * and label text and colour. Each toggle event is forwarded through SendMessage and then followed
 * by the click sound from an optional UISound on the same transform.
 */
using Cymevel.Mercenary2.UI.Sound;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIToggleButton : LJUIEventWidget
    {
        UIToggleButton nguiToggle;
        int soundId = -1;

        public LJUIToggleButton(string name, Transform tran)
            : base(name, tran)
        {

        }

        /// <summary>
        /// Initialization fails when the transform has no UIToggleButton; the state, group and
        /// label accessors below then return their defaults or do nothing.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                nguiToggle = cachedTransform.GetComponent<UIToggleButton>();

                if (nguiToggle == null)
                    return false;

                nguiToggle.AddMessageListener(this, OnToggle);

                IntialSound();

                return true;
            }
            return false;
        }

        /// <summary>
        /// soundId stays -1 when no UISound is present, and PlaySound still passes that value to
        /// the pool.
        /// </summary>
        void IntialSound()
        {
            UISound nguiSound = cachedTransform.GetComponent<UISound>();
            if (nguiSound != null)
            {
                soundId = nguiSound.SoundId;
                LJUISoundPool.CacheSound(soundId);
            }
        }

        public void SetToggleState(bool isToggle)
        {
            if (nguiToggle != null)
                nguiToggle.Value = isToggle;
        }

        public bool GetToggleState()
        {
            if (nguiToggle != null)
                return nguiToggle.Value;
            return false;
        }

        public void SetToggleGroup(int gourpId)
        {
            if (nguiToggle != null)
            {
                nguiToggle.groupId = gourpId;
            }
        }

        /// <summary>
        /// Listeners get the message before the sound plays, and the sound plays only when the
        /// event object is a non-null toggle.
        /// </summary>
        void OnToggle(object obj)
        {
            SendMessage(this);
            UIToggleButton btn = (UIToggleButton)obj;
            if (btn != null)
            {
                PlaySound();
            }
        }

        public void PlaySound()
        {
            LJUISoundPool.PlaySound(soundId);
        }

        public void SetToggleText(string text)
        {
            if (nguiToggle != null)
            {
                UILabel lb = nguiToggle.GetLabel();
                if (lb != null)
                {
                    lb.text = text;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when there is no toggle or no label.
        /// </summary>
        public string GetToggleText()
        {
            if (nguiToggle != null)
            {
                UILabel lb = nguiToggle.GetLabel();
                if (lb != null)
                {
                   return lb.text;
                }
            }
            return string.Empty;
        }

        public void SetToggleTextColor(Color col)
        {
            if (nguiToggle != null)
            {
                UILabel lb = nguiToggle.GetLabel();
                if (lb != null)
                {
                    lb.color = col;
                }
            }
        }
    }
}
