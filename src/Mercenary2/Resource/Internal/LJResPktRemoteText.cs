/*
 * Remote packet that keeps the downloaded text and records on LJGame.Instance whether any text
 * arrived. Its PreparePacket does nothing, so the download starts only through RemoteLoading.
 * Every asset request then wraps the same text, ignoring name and type.
 */
using Cymevel.Mercenary2.Main.Internal;


namespace Cymevel.Mercenary2.Resource.Internal
{
	public class LJResPktRemoteText : LJResPktRemote
	{
        protected string text;

        public LJResPktRemoteText(string path, ushort version) :
            base(path, version) { }

        public sealed override void PreparePacket()
        {

        }

        protected override string GetUrl()
        {
            return path;
        }

        protected override void PreparePacketImp(LJResWWW www)
        {
            // Null or empty text records Error and leaves the stored text as it was.
            if (www.Text==string.Empty || www.Text==null)
            {

                LJGame.Instance.GetInformationState=EGetInformation.Error;
            }
            else
            {
                LJGame.Instance.GetInformationState=EGetInformation.Success;
                text = www.Text;
            }
        }

        protected override void DestroyPacketImp()
        {
            text = null;
        }

        protected override LJResObject CreateResObjectImp(string asset, ResTypeEnum type)
        {
            return new LJResObjText(text);
        }
	}
}
