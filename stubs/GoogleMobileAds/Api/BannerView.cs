/*
 * Stand-in for the Google Mobile Ads banner (not the plug-in): it shows no ad and calls no server;
 * it only keeps whether the banner is shown.
 */
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public bool IsShown { get; private set; }

		public void LoadAd(AdRequest request)
		{
		}

		public void Show() => IsShown = true;

		public void Hide() => IsShown = false;
	}
}
