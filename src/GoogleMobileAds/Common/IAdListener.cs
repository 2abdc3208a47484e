#region


#endregion

namespace GoogleMobileAds.Common {
    internal interface IAdListener {

        /// <summary>
        /// Called when an ad request successfully loaded an ad.
        /// </summary>
        void FireAdLoaded();

        /// <Summary>
        /// Called when an ad request failed to load an ad.
        /// </Summary>
        void FireAdFailedToLoad(string message);

        /// <Summary>
        /// Called when an ad is shown as a result of user interaction.
        /// </Summary>
        void FireAdOpened();

        /// <summary>
        /// Called when an ad is closing.
        /// </summary>
        void FireAdClosing();

        /// <Summary>
        /// Called when the browser is closed.
        /// </Summary>
        void FireAdClosed();

        /// <Summary>
        /// Called when an ad opens an external app such as the Google Play store.
        /// </Summary>
        void FireAdLeftApplication();
    }
}
