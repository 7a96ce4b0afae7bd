namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// One monster of a PVE wave, built by the PVE fighter team.
    /// </summary>
    public class LJLoadPveFighterTask : LJLoadTask
    {
        private int groupId;
        private int position;

        /// <summary>
        /// monsterTabId is the monster row, groupId the wave (team index) and position its place
        /// in the wave.
        /// </summary>
        public LJLoadPveFighterTask(int taskid, int monsterTabId, int groupId, int position, LJLoadTaskTeam taskTeam)
        {
            loadTaskTeam = taskTeam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = monsterTabId;
            this.groupId = groupId;
            this.position = position;
        }

        public override void Begin()
        {
            if (loadTaskTeam != null)
            {
                bBegin = true;
                LJLoadPveFighterTaskTeam taskTeam = loadTaskTeam as LJLoadPveFighterTaskTeam;
                if (taskTeam == null)
                {
                    return;
                }
                Loading = true;
                LJCoroutiner.StartCoroutine(taskTeam.AddFighterAsync(TaskId, Index, groupId, position));
            }
        }
    }
}
