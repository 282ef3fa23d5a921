/*
 * Exposes interstitial ad display as one call that takes no arguments and returns nothing.
 */
namespace LichTiViVN.Ads
{
    public interface IAdInterstitial
    {
        void ShowAd();
    }
}
