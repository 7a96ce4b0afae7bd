/*
 * Packet for content already in the scene. Prepare and destroy only signal completion, and no
 * asset object is ever created.
 */
using System.Collections.Generic;
using System.Collections;

namespace Cymevel.Mercenary2.Resource.Internal
{
    public class LJResPktFromScene : LJResPacket
    {
        public LJResPktFromScene(string path) : base(path) { }

        public override void PreparePacket()
        {
         
            OnPreparedPacket();
        }

        protected override void DestroyPacket()
        {
       
            OnDestroyPacket();
        }

        protected override LJResObject CreateResObject(string asset, ResTypeEnum type)
        {
            // Callers always get null, so a request through this packet finds nothing.
            return null;
          
        }

        protected override IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type, LJResPacket.FinishLoadResDelegate fishHandler, ResLoadedHandler Reshandler)
        {
            // The coroutine never calls the finish handler.
            yield return null;
        }
    }
}
