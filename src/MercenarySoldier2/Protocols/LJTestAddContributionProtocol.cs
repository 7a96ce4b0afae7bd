/*
 * A request that adds Contribution to the character, a value that LJCharInfoResultProtocol reports
 * in Contribution and ContributionSum.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// +贡献值
    /// </summary>
    public class LJTestAddContributionProtocol : LJClientSendProtocolBase
    {
        public LJTestAddContributionProtocol()
        {
        }

        /// <summary>
        /// 加贡献值
        /// 最大999999999
        /// </summary>
        public int Contribution
        {
            get;
            set;
        }
    }
}
