using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity ads manager.
/// Responsible for showing interstitial ads and handle callback response.
/// </summary>
public class UnityAdsManager : MonoBehaviour {

	public GameData gameData;

	public void ShowAd () 
	{
		// The call does nothing when no ad is ready. No retry is made and no callback runs.
		if (Advertisement.IsReady())
			Advertisement.Show();
	}

    // Show a rewarded Unity Ad and call the an handling function to process the result.
    public void ShowRewardedAd()
    {
		// "rewardedVideo" must match the placement ID set up for the game in Unity Ads.
		if (Advertisement.IsReady("rewardedVideo"))
        {
			// Set show options
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
        }
    }

    // Log the outcome of the rewarded ad.
	private void HandleShowResult(ShowResult result)
   	{
		// Each result is only logged here. No reward or game-state change follows from it.
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
}
