using System.Collections;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// Runs the load teams of the screen or fight shown now, each frame, until they are done.
    /// </summary>
    public class LJLoadTaskManager
    {
        private static LJLoadTaskManager instance;

        public static LJLoadTaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LJLoadTaskManager();
                }
                return instance;
            }
        }

        private List<LJLoadTaskTeam> teams = new List<LJLoadTaskTeam>();
        private bool running;

        private LJLoadTaskManager()
        {
        }

        /// <summary>
        /// Queues team; its tasks start on the next frame.
        /// </summary>
        public void AddTaskTeam(LJLoadTaskTeam team)
        {
            if (team == null || teams.Contains(team))
            {
                return;
            }
            teams.Add(team);
            if (!running)
            {
                running = true;
                LJCoroutiner.StartCoroutine(Run());
            }
        }

        /// <summary>
        /// Drops every team, with the tasks not yet done (the screen that asked for them is
        /// going).
        /// </summary>
        public void Destroy()
        {
            foreach (LJLoadTaskTeam team in teams)
            {
                team.Clear();
            }
            teams.Clear();
        }

        /// <summary>
        /// Drives the teams once a frame while there are any.
        /// </summary>
        private IEnumerator Run()
        {
            while (teams.Count > 0)
            {
                yield return null;
                foreach (LJLoadTaskTeam team in teams.ToArray())
                {
                    team.Update();
                    if (team.IsDone)
                    {
                        teams.Remove(team);
                    }
                }
            }
            running = false;
        }
    }
}
