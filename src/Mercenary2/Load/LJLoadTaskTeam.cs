using System.Collections.Generic;

namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// A list of load tasks run one after another, one started when the one before is done, so
    /// the work is spread over frames and done in task order.
    /// </summary>
    public abstract class LJLoadTaskTeam
    {
        protected List<LJLoadTask> listTasks = new List<LJLoadTask>();

        /// <summary>
        /// Number of tasks done so far.
        /// </summary>
        protected int finishCount;

        protected LJLoadTaskTeam()
        {
        }

        public int TaskCount
        {
            get { return listTasks.Count; }
        }

        public void AddTask(LJLoadTask task)
        {
            if (task != null)
            {
                listTasks.Add(task);
            }
        }

        /// <summary>
        /// True when every task is done (or the team was cleared).
        /// </summary>
        public bool IsDone
        {
            get { return finishCount >= listTasks.Count; }
        }

        /// <summary>
        /// Counts the tasks done in a row and starts the first one not yet begun.
        /// </summary>
        public void Update()
        {
            while (finishCount < listTasks.Count)
            {
                LJLoadTask task = listTasks[finishCount];
                if (task.Done)
                {
                    finishCount++;
                    continue;
                }
                if (!task.IsBegin)
                {
                    task.Begin();
                }
                break;
            }
        }

        /// <summary>
        /// Drops every task; coroutines still running find the list empty and mark nothing.
        /// </summary>
        public void Clear()
        {
            listTasks.Clear();
            finishCount = 0;
        }
    }
}
