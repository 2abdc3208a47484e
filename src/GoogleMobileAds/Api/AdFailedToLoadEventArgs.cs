/*
 * Event arguments holding the message of a failed ad load.
 */
namespace GoogleMobileAds.Api
{
    using UnityEngine;

    public class AdFailedToLoadEventArgs : System.EventArgs
    {
        public string Message { get; set; }
    }
}
