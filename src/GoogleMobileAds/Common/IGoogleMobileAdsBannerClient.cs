namespace GoogleMobileAds.Common {
    using GoogleMobileAds.Api;

    /// <summary>
    /// This interface provides methods by which the GoogleMobileAds plugin can communicate with an underlying
    /// Android or iOS client library.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient {
        /// <summary>
        /// Creates an object that represents a banner view with specified ad unit ID, size, and position.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Loads an ad as per the specified request.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the banner view.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the banner view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
