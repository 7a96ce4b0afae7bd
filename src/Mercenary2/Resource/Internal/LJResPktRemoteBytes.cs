/*
 * Remote packet that keeps its download as raw bytes fetched from the bare path, with no URL
 * suffix. Every asset request, whatever its name or type, returns a new LJResObjBytes over that
 * same array.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public class LJResPktRemoteBytes : LJResPktRemote
	{
        protected byte[] bytes;

        public LJResPktRemoteBytes(string path, ushort version) :
            base(path, version) { }

        protected override string GetUrl()
        {
            return path;
        }

        protected override void PreparePacketImp(LJResWWW www)
        {
            bytes = www.Bytes;
        }

        protected override void DestroyPacketImp()
        {
            bytes = null;
        }

        protected override LJResObject CreateResObjectImp(string asset, ResTypeEnum type)
        {
            return new LJResObjBytes(bytes);
        }
	}
}
