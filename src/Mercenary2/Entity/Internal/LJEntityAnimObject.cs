using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Entity.Internal
{
    /// <summary>
    /// Cloned object with legacy animation clips: plays, stops, pauses and times them.
    /// </summary>
    public abstract class LJEntityAnimObject : LJEntityObject
    {
        /// <summary>
        /// Animation component of the clone.
        /// </summary>
        protected Animation animation;

        /// <summary>
        /// Clip played last.
        /// </summary>
        private string curAnim;

        private bool paused;

        /// <summary>
        /// Clip speeds kept while paused.
        /// </summary>
        private Dictionary<AnimationState, float> pausedSpeeds = new Dictionary<AnimationState, float>();

        protected LJEntityAnimObject()
        {
        }

        protected override bool PreparedRes(string strName)
        {
            if (!base.PreparedRes(strName))
            {
                return false;
            }
            SetAnimationController();
            return true;
        }

        protected override void DestroyRes()
        {
            base.DestroyRes();
            animation = null;
            curAnim = null;
            paused = false;
            pausedSpeeds.Clear();
        }

        /// <summary>
        /// Takes the animation component of the object (after SetGameObject, say).
        /// </summary>
        public void SetAnimationController()
        {
            animation = gameObject != null ? gameObject.animation : null;
        }

        /// <summary>
        /// Mode 0 holds the last frame, 1 plays once and goes back to the first, 2 loops.
        /// </summary>
        private static WrapMode ModeToWrap(int mode)
        {
            if (mode == 0)
            {
                return WrapMode.ClampForever;
            }
            if (mode == 2)
            {
                return WrapMode.Loop;
            }
            return WrapMode.Once;
        }

        private AnimationState Prepare(string ani, int mode, float speed)
        {
            if (animation == null || string.IsNullOrEmpty(ani))
            {
                return null;
            }
            AnimationState state = animation[ani];
            if (state == null)
            {
                return null;
            }
            state.wrapMode = ModeToWrap(mode);
            if (paused)
            {
                pausedSpeeds[state] = speed;
                state.speed = 0f;
            }
            else
            {
                state.speed = speed;
            }
            return state;
        }

        /// <summary>
        /// Cross-fades to clip ani. The layer is the fighter's animation layer; clips play one at a
        /// time here.
        /// </summary>
        public void PlayAnim(string ani, int mode, float speed, int layer = 0)
        {
            if (Prepare(ani, mode, speed) == null)
            {
                return;
            }
            curAnim = ani;
            animation.CrossFade(ani);
        }

        /// <summary>
        /// Plays clip ani at once from its start.
        /// </summary>
        public void PlayAnimNotCrossFade(string ani, int mode, float speed)
        {
            if (Prepare(ani, mode, speed) == null)
            {
                return;
            }
            curAnim = ani;
            animation.Play(ani);
        }

        public void StopAnim()
        {
            if (animation == null)
            {
                return;
            }
            animation.Stop();
        }

        public void StopAnim(string ani)
        {
            if (animation == null)
            {
                return;
            }
            animation.Stop(ani);
        }

        public bool IsPlaying(string ani)
        {
            if (animation == null)
            {
                return false;
            }
            return animation.IsPlaying(ani);
        }

        /// <summary>
        /// Sets the speed of every clip.
        /// </summary>
        public void SetAnimSpeed(float speed)
        {
            if (animation == null)
            {
                return;
            }
            foreach (AnimationState state in animation)
            {
                if (paused)
                {
                    pausedSpeeds[state] = speed;
                }
                else
                {
                    state.speed = speed;
                }
            }
        }

        /// <summary>
        /// Sets the time of the clip played last.
        /// </summary>
        public void SetAnimTime(float t)
        {
            if (animation == null || curAnim == null)
            {
                return;
            }
            AnimationState state = animation[curAnim];
            if (state != null)
            {
                state.time = t;
            }
        }

        public float GetAnimTime()
        {
            if (animation == null || curAnim == null)
            {
                return 0f;
            }
            AnimationState state = animation[curAnim];
            return state != null ? state.time : 0f;
        }

        /// <summary>
        /// Pausing freezes every clip where it is; resuming gives them the speed back.
        /// </summary>
        public void SetAnimPause(bool pause)
        {
            if (paused == pause)
            {
                return;
            }
            paused = pause;
            if (animation == null)
            {
                return;
            }
            if (pause)
            {
                foreach (AnimationState state in animation)
                {
                    pausedSpeeds[state] = state.speed;
                    state.speed = 0f;
                }
            }
            else
            {
                foreach (KeyValuePair<AnimationState, float> pair in pausedSpeeds)
                {
                    pair.Key.speed = pair.Value;
                }
                pausedSpeeds.Clear();
            }
        }

        public bool GetPause()
        {
            return paused;
        }
    }
}
