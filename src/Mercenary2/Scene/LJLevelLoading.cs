namespace Cymevel.Mercenary2.Scene
{
    /// <summary>
    /// Waits for a level to finish loading: the fight reports its progress, and on the first
    /// frame after it reaches 1 the end handler runs, once.
    /// </summary>
    public class LJLevelLoading
    {
        private SceneLoadedHandler endHandler;
        private float progress;

        public LJLevelLoading()
        {
        }

        public void Begin(SceneLoadedHandler endHandler)
        {
            this.endHandler = endHandler;
            progress = 0f;
        }

        /// <summary>
        /// Progress from 0 to 1.
        /// </summary>
        public void SetProgress(float progress)
        {
            this.progress = progress;
        }

        public void Update()
        {
            if (endHandler == null || progress < 1f)
            {
                return;
            }

            SceneLoadedHandler handler = endHandler;
            endHandler = null;
            handler();
        }
    }
}
