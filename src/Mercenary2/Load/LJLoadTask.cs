namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// One piece of work of a load team (a list row, a fighter ...): Begin starts it, and the
    /// team marks it Done when its coroutine has finished.
    /// </summary>
    public abstract class LJLoadTask
    {
        protected LJLoadTaskTeam loadTaskTeam;

        /// <summary>
        /// Set by Begin, also when the team turns out to be of another kind.
        /// </summary>
        protected bool bBegin;

        protected LJLoadTask()
        {
        }

        /// <summary>
        /// Slot of the task in its team.
        /// </summary>
        public int TaskId { get; protected set; }

        /// <summary>
        /// Index of the thing the task builds.
        /// </summary>
        public int Index { get; protected set; }

        public bool Done { get; set; }

        public bool Loading { get; set; }

        public bool IsBegin
        {
            get { return bBegin; }
        }

        public abstract void Begin();
    }
}
