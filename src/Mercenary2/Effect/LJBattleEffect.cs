using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using UnityEngine;

namespace Cymevel.Mercenary2.Effect
{
    /// <summary>
    /// An effect of a fight: it lives for a given time of the fight, belongs to the fighter that
    /// used the skill (and the one it hit, if any), and pauses and highlights with the fight.
    /// </summary>
    public class LJBattleEffect : LJEffect
    {
        private float lifeTime;
        private float passedTime;
        private bool paused;

        public LJBattleEffect()
        {
        }

        /// <summary>
        /// Fighter hit by the skill; null for an effect on the ground.
        /// </summary>
        public LJFighter skillTarget;

        /// <summary>
        /// Fighter that used the skill.
        /// </summary>
        public LogicFighter SkillUser { get; private set; }

        /// <summary>
        /// True while the effect is shown highlighted (the fight's skill close-up).
        /// </summary>
        private bool highLight;

        /// <summary>
        /// The effect lives time seconds of the fight from now.
        /// </summary>
        public void Init(float time, LogicFighter user, LJFighter target)
        {
            lifeTime = time;
            passedTime = 0f;
            SkillUser = user;
            skillTarget = target;
        }

        /// <summary>
        /// Counts time passed in the fight; true once the effect's time is over. A paused effect
        /// does not age.
        /// </summary>
        public bool Update(float time)
        {
            if (!paused)
            {
                passedTime += time;
            }
            return passedTime >= lifeTime;
        }

        /// <summary>
        /// Stops the effect's particles where they are, or lets them go on.
        /// </summary>
        public void SetPause(bool pause)
        {
            paused = pause;
            if (entity == null || entity.GameObj == null)
            {
                return;
            }
            foreach (ParticleSystem ps in entity.GameObj.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (pause)
                {
                    ps.Pause();
                }
                else
                {
                    ps.Play();
                }
            }
        }

        public void ChangeHighLightShader(bool highLight)
        {
            this.highLight = highLight;
        }

        /// <summary>
        /// Ends the effect: it goes back to the cache when it was loaded with the cache flag.
        /// </summary>
        public void UnloadEffect()
        {
            SetPause(false);
            ChangeHighLightShader(false);
            Unload(false);
            skillTarget = null;
            SkillUser = null;
        }
    }
}
