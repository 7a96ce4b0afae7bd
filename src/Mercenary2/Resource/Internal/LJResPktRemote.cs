/*
 * Base for packets fetched over the network. PreparePacket and RemoteLoading each start a download
 * of GetUrl(). Once the download completes, the subclass stores the result in PreparePacketImp
 * before OnPreparedPacket signals readiness. Destroy and creation are sealed here and routed to
 * the subclass hooks.
 */
using System.Collections;

namespace Cymevel.Mercenary2.Resource.Internal
{
	public abstract class LJResPktRemote : LJResPacket
	{
        //版本号
        ushort version;

        /// <summary>
        /// 获取URL地址
        /// </summary>
        protected abstract string GetUrl();
        protected abstract void PreparePacketImp(LJResWWW www);
        protected abstract void DestroyPacketImp();
        protected abstract LJResObject CreateResObjectImp(string asset, ResTypeEnum type);

        public LJResPktRemote(string path, ushort version) : base(path)
        {
            this.version = version;
        }

        public override void PreparePacket()
        {
            LJResWWW www = new LJResWWW(GetUrl(), OnWWWLoading);
            www.Download();
        }

        /// <summary>
        /// Each call starts a new download, so calling it after PreparePacket fetches twice.
        /// </summary>
        public void RemoteLoading()
        {
            LJResWWW www = new LJResWWW(GetUrl(), OnWWWLoading);
            www.Download();
        }

        protected void OnWWWLoading(LJResWWW www)
        {
            // Callbacks for an unfinished download return here, so the hooks run only after
            // completion.
            if (!www.IsDone)
            {
                return;
            }

            PreparePacketImp(www);
            OnPreparedPacket();
        }

        protected sealed override void DestroyPacket()
        {
            DestroyPacketImp();
            OnDestroyPacket();
        }

        protected sealed override LJResObject CreateResObject(string asset, ResTypeEnum type)
        {
            return CreateResObjectImp(asset, type);
        }

         /// <summary>
         /// Builds the object in one step and calls the finish handler only for a non-null result,
         /// then yields.
         /// </summary>
         protected override IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type, LJResPacket.FinishLoadResDelegate fishHandler, ResLoadedHandler Reshandler)
        {
            LJResObject resObj = CreateResObjectImp(asset, type);
            if (resObj != null)
            {
                fishHandler(Reshandler,type, resObj, asset);
            }
            yield return null;
        }
	}
}
