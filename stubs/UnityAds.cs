// Stand-in for the Unity Ads service (UnityEngine.Advertisements): a plain stand-in, only the
// members that src/ calls. Every placement is ready, and a shown ad is logged and finishes.
namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public System.Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool IsReady() { return true; }
		public static bool IsReady(string placementId) { return true; }
		public static void Show() { Debug.Log("Advertisement shown"); }

		public static void Show(string placementId, ShowOptions options) {
			Debug.Log("Advertisement " + placementId + " shown");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
