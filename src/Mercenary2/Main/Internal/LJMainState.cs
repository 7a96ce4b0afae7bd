/*
 * Abstract base for every main state here; each subclass must implement Enter, Update and Leave,
 * and splits its setup and teardown between Enter and Leave.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 开始基类
    /// </summary>
    public abstract class LJMainState
    {
        protected LJMainState()
        {
        }
        public abstract void Enter();
        public abstract void Update();
        public abstract void Leave();
    }
}
