namespace com.ralvetro.services.AdManager
{
    public partial class AdNetworks
    {
        /// <summary>
        /// Tries the type's networks in priority order; the first that shows wins. Once ads are
        /// removed, only reward videos are shown.
        /// </summary>
        public bool ShowAds(AdType type)
        {
            if (AdManager.isAdRemoved && type != AdType.RewardVideo)
                return false;

            AdNetworkName[] priority = adPriorities.GetNetworkNamesByAdType(type);
            for (int i = 0; i < priority.Length; i++)
            {
                var adNetwork = GetAdNetworkByName(priority[i]);
                if (adNetwork != null && Show(type, adNetwork))
                    return true;
            }

            return false;
        }
    }
}
