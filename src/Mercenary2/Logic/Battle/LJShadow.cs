/*
 * Loads a model by resource id. While it is loaded, each Update moves it to the average position
 * of the living fighters in LJBattle.Instance that have a transform. Unload releases the model and
 * drops the handler, so after that OnLoaded calls nothing.
 */
using UnityEngine;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Map;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// The battle's shadow caster: a model loaded by resource id that each frame is kept above
    /// the middle of the living fighters, so their shadows fall under them.
    /// </summary>
    public class LJShadow
    {
        private LJEntityModel entity;
        private EntityLoadedHandler loadedHandler;

        public void Load(int resId, EntityLoadedHandler handler)
        {
            loadedHandler = handler;
            entity = new LJEntityModel();
            // OnLoaded wraps the handler so that Unload can cut it off by clearing loadedHandler.
            entity.Load(resId, OnLoaded, true);
        }

        private void OnLoaded()
        {
            if (loadedHandler != null)
            {
                loadedHandler();
            }
        }

        public void Update()
        {
            // Nothing moves before the model has loaded or while there is no battle.
            if (entity == null || !entity.IsLoaded || LJBattle.Instance == null)
            {
                return;
            }
            Vector3 center = Vector3.zero;
            int count = 0;
            for (int i = 0; i < LJBattle.Instance.AllFighter.Count; i++)
            {
                LJFighter fighter = LJBattle.Instance.AllFighter[i];
                Transform trans = fighter != null && !fighter.IsDead ? fighter.GetTransform() : null;
                if (trans != null)
                {
                    center += trans.position;
                    count++;
                }
            }
            // With no living fighter the shadow keeps its last place; fighters at x 0 and x 4 put
            // it at x 2.
            if (count > 0)
            {
                center /= count;
                entity.SetPosition(center.x, center.y, center.z);
            }
        }

        public void Unload()
        {
            if (entity != null)
            {
                entity.Unload();
                entity = null;
            }
            loadedHandler = null;
        }
    }
}
