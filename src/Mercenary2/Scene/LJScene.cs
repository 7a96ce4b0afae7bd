using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.Scene;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Sound;

namespace Cymevel.Mercenary2.Scene
{
    /// <summary>
    /// A scene loaded by its id in the scene table: the level of the row's ResId, then its
    /// background music (SoundResId, none when 0); the handler runs once the level is in (at once
    /// when the table has no row for the id).
    /// </summary>
    public abstract class LJScene
    {
        private int sceneId;
        private SceneLoadedHandler loadedHandler;
        private LJEntityScene entity;
        private LJSound backMusic;

        protected LJScene()
        {
        }

        public void Load(int sceneId, SceneLoadedHandler loadedHandler)
        {
            Unload();

            this.sceneId = sceneId;
            this.loadedHandler = loadedHandler;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgScene, OnSceneCfgQueried, new LJData.QPAll()));
        }

        private void OnSceneCfgQueried(LJData data)
        {
            LJDtSceneCfg cfg = data as LJDtSceneCfg;
            if (cfg == null || loadedHandler == null)
            {
                return;
            }
            LJDtSceneTab tab = cfg.GetTab(sceneId) as LJDtSceneTab;
            if (tab == null)
            {
                // A scene the table does not know keeps the level shown now, and the game goes on.
                UnityEngine.Debug.LogWarning("LJScene: no row for scene " + sceneId + " in the scene table");
                SceneLoadedHandler handler = loadedHandler;
                loadedHandler = null;
                handler();
                return;
            }

            entity = new LJEntityScene();
            LJEntityScene loading = entity;
            int soundResId = tab.SoundResId;
            loading.Load(tab.ResId, () => OnSceneLoaded(loading, soundResId), false);
        }

        private void OnSceneLoaded(LJEntityScene loaded, int soundResId)
        {
            if (loaded != entity)
            {
                return;
            }

            if (soundResId != 0)
            {
                backMusic = new LJSound();
                LJSound music = backMusic;
                backMusic.Load(soundResId, () =>
                {
                    music.IsBackMusic = true;
                    music.Play();
                });
            }

            SceneLoadedHandler handler = loadedHandler;
            loadedHandler = null;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Once a frame while the scene is shown.
        /// </summary>
        public void Update()
        {
        }

        public void Unload()
        {
            loadedHandler = null;
            if (backMusic != null)
            {
                backMusic.Stop();
                backMusic.Unload(false);
                backMusic = null;
            }
            if (entity != null)
            {
                entity.Unload();
                entity = null;
            }
        }
    }
}
