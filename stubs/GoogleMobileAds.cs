// Stand-in for the AdMob ad service (GoogleMobileAds.Api): a plain stand-in with no network, only
// the members that Admob calls. Each call is logged; an interstitial with an ad unit id loads at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class BannerView {
		private readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { Debug.Log("Banner " + adUnitId + " loaded"); }
		public void Show() { Debug.Log("Banner shown"); }
		public void Hide() { Debug.Log("Banner hidden"); }
	}

	public class InterstitialAd {
		private readonly string adUnitId;
		private bool loaded;

		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) {
			if (string.IsNullOrEmpty(adUnitId)) {
				if (AdFailedToLoad != null)
					AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
			} else {
				loaded = true;
			}
		}

		public bool IsLoaded() { return loaded; }

		/// <summary>Opens and closes the ad at once; it is used up.</summary>
		public void Show() {
			loaded = false;
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
			if (AdClosed != null)
				AdClosed(this, EventArgs.Empty);
		}
	}
}
