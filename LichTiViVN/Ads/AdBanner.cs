/*
 * A Xamarin.Forms view that draws nothing itself and only records which banner size to show.
 */
using Xamarin.Forms;

namespace LichTiViVN.Ads
{
    public class AdBanner : View
    {
        /// <summary>
        /// Unset, this is Standardbanner, the enum's first value.
        /// </summary>
        public Sizes Size { get; set; }

        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }
    }
}
