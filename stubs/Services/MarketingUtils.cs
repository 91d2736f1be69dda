/*
 * Stand-in for the maker's marketing notice service (AddinExpress.AddIns.Common.Marketing), which
 * now and then shows an advert for the maker's other products after a command. This stand-in shows
 * no advert.
 */
namespace AddinExpress.AddIns.Common.Marketing
{
    public static class MarketingUtils
    {
        /// <summary>
        /// Would show the marketing notice of the product described by the properties when it is
        /// due; the stand-in shows nothing.
        /// </summary>
        public static void ShowMarketingNoticeIfNeeded(AdxThreadInfoProperties properties)
        {
        }
    }
}
