/*
 * Creates one shared bottom banner ad on first access, requests an ad for it, and shows it when
 * this component starts.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour {
	static BannerView banner;
	public static BannerView Banner {
		get {
			if (banner == null) {
				banner = new BannerView ("YOUR_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
				AdRequest request = new AdRequest.Builder ().Build ();
				banner.LoadAd (request);
			}
			return banner;
		}
	}

	void Start () {
		Banner.Show ();
	}

	void Update () {
	
	}
}
