/*
 * Stand-in for the Google Mobile Ads request (not the plug-in): it asks for nothing.
 */
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}
}
