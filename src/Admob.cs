/*
 * Creates a banner and an interstitial ad when the component starts and requests both with default
 * ad requests. The banner stays hidden until it is asked for. Callers then toggle the banner with
 * ShowBanner and HideBanner, and call ShowInterstitial, which shows the full-screen ad only if it
 * has finished loading. The three interstitial event handlers only write to the log.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Admob : MonoBehaviour {

	public string bannerAdID = string.Empty;		// Get this ad Unit ID from Admob
	public string interstitialAdID = string.Empty;	// Get this ad Unit ID from Admob
	public AdPosition bannerAdPosition;

	private BannerView bannerView;
	private InterstitialAd interstitial;

	#region Intialization
	// Use this for initialization
	void Start () {
		RequestBanner ();
		RequestInterstitial (); 
	}


	// Update is called once per frame
	void Update () {
	
	}
	#endregion

	#region Admob
	private void RequestBanner() {
		bannerView = new BannerView (bannerAdID, AdSize.Banner, bannerAdPosition);
		AdRequest request = new AdRequest.Builder().Build();

		bannerView.LoadAd (request);
		// Hiding the banner straight after the load request keeps it off-screen until ShowBanner
		// is called.
		bannerView.Hide ();
	}

	private void RequestInterstitial() {
		interstitial = new InterstitialAd (interstitialAdID);
		AdRequest request = new AdRequest.Builder().Build();

		// The handlers are attached before LoadAd, so a failure during this load is logged.
		interstitial.AdClosed += InterstitialAdClosed;
		interstitial.AdOpened += InterstitialAdOpen;
		interstitial.AdFailedToLoad += InterstitialAdLoadFailed;

		interstitial.LoadAd (request);
	}

	public void ShowInterstitial() {
		if (interstitial.IsLoaded()) {
			interstitial.Show ();
		}
	}

	public void ShowBanner() {
		bannerView.Show ();
	}

	public void HideBanner() {
		bannerView.Hide ();
	}

	public void InterstitialAdClosed(object sender, System.EventArgs args)
	{
		print ("InterstitialAdClosed event received.");
	}

	public void InterstitialAdOpen(object sender, System.EventArgs args)
	{
		print ("InterstitialAdOpen event received.");
	}

	public void InterstitialAdLoadFailed(object sender, AdFailedToLoadEventArgs args)
	{
		print ("InterstitialAdLoadFailed event received." + args.Message);
	}
	#endregion
}
