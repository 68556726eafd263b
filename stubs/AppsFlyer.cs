// Stand-in for the AppsFlyer tracking service: a plain stand-in, only the members that
// AppsFlyerTracking calls. Each call is logged with its values; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer {
	/// <summary>Stand-in only: the install's conversion data, an organic install unless a test sets other data.</summary>
	public static string conversionData = "{\"af_status\":\"Organic\"}";

	public static void init(string devKey) { Debug.Log("AppsFlyer.init " + devKey); }
	public static void setIsDebug(bool shouldEnable) { Debug.Log("AppsFlyer.setIsDebug " + shouldEnable); }
	public static void setAppID(string appID) { Debug.Log("AppsFlyer.setAppID " + appID); }
	public static void trackAppLaunch() { Debug.Log("AppsFlyer.trackAppLaunch"); }
	public static void trackEvent(string eventName, string eventValue) { Debug.Log("AppsFlyer.trackEvent " + eventName + " " + eventValue); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		List<string> values = new List<string>();
		foreach (KeyValuePair<string, string> pair in eventValues)
			values.Add(pair.Key + "=" + pair.Value);
		Debug.Log("AppsFlyer.trackRichEvent " + eventName + " " + string.Join(", ", values));
	}

	/// <summary>No purchases here, so nothing is ever validated.</summary>
	public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod) { Debug.Log("AppsFlyer.createValidateInAppListener " + aObject); }

	/// <summary>Delivers the conversion data to the named object's method.</summary>
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod) {
		GameObject.Find(callbackObject).SendMessage(callbackMethod, conversionData);
	}
}
