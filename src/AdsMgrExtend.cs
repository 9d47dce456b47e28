using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Tells whether the rewarded ad is ready to show.
    /// </summary>
    public class AdsMgrExtend : TSingleton<AdsMgrExtend>
    {
        public bool CheckAdsIsReady()
        {
            return AdDisplayer.adReady;
        }

        public bool AdsIsReadyByName()
        {
            return CheckAdsIsReady();
        }
    }
}
