/*
 * Claims the char-update-file result command through ProtocolCode. ProcessMessage is empty, so the
 * response is recognised but nothing is posted to the data layer.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResResDownloadStatResult : LJCharUpdateFileResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJCharUpdateFileResultCmd;
            }
        }

        public void ProcessMessage()
        {
        }
    }
}
