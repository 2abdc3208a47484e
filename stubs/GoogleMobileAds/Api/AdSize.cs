/*
 * Stand-in for the Google Mobile Ads banner size (not the plug-in).
 */
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}
}
