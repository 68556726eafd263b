/*
 * On start, locks the screen to portrait and initializes the AppsFlyer SDK with the dev key. It
 * then registers the callback receivers for conversion data and in-app purchase validation, and
 * reports the launch plus two start events. AppsFlyerGameWon lets callers report a won level as a
 * rich event. didReceiveConversionData logs the conversion payload, sends another event and labels
 * the install organic or non-organic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerTracking : MonoBehaviour {
	public string devKey;
	public string iOSAppID;
	public string androidPackageName;

	void Start() {
		Screen.orientation = ScreenOrientation.Portrait;
		
		AppsFlyer.init (devKey);
		AppsFlyer.setIsDebug (true);

		AppsFlyer.setAppID (androidPackageName);

                AppsFlyer.loadConversionData("StartUp", "didReceiveConversionData", "didReceiveConversionDataWithError");

        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");

        AppsFlyer.trackAppLaunch ();
		AppsFlyer.trackEvent ("CustomEvent", "Game Started");

		AppsFlyerCustomEvent ();
	}

	public void AppsFlyerCustomEvent() {
		Debug.Log ("Custom Event - Wheel of Magic started.");

		// add any extra parameters to the event
		Dictionary<string, string> extrasParameters = new Dictionary<string, string>();
		extrasParameters.Add("AppsFlyerStatus", "Started");
		AppsFlyer.trackRichEvent("AppsFlyerStatus", extrasParameters);
	}

	public void AppsFlyerGameWon() {
			// add any extra parameters to the event
			Dictionary<string, string> extrasParameters = new Dictionary<string, string>();
			extrasParameters.Add("LevelStatus", "Won");
			AppsFlyer.trackRichEvent("Game_Won", extrasParameters);
	}

	public void didReceiveConversionData(string conversionData) {
		print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);

		AppsFlyer.trackEvent ("ConversionEvent", "Whatever");
		// The label rests on a plain substring test of the raw payload text.
		if (conversionData.Contains ("Non")) {
			Debug.Log ("Non-Organic Install");
		} else {
			Debug.Log ("Organic Install");
		}
	}
}
