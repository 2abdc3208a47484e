namespace GoogleMobileAds.Common {
    using GoogleMobileAds.Api;

    /// <summary>
    /// This interface provides methods by which the GoogleMobileAds plugin can communicate with an underlying
    /// Android or iOS client library.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient {

        /// <summary>
        /// Creates an object that represents an interstitial with specified ad unit ID.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads an interstitial ad as per the specified request.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Determines if the interstitial has loaded.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Shows the interstitial.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroys the interstitial.
        /// </summary>
        void DestroyInterstitial();
    }
}
