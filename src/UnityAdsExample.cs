/*
 * Shows a Unity Ads rewarded video and, if viewing finishes, grants the reward named by the reward
 * field. For a car or challenge reward it persists the new counts and refreshes the menu.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsExample : MonoBehaviour
{
	public rewardType reward;
	public enum rewardType
	{
		none,
		nitro,
		car,
		challenge
	}

	public void ShowRewardedAd ()
	{
		// If the placement is not ready nothing is shown, and no reward or callback follows.
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
		}
	}

	private void HandleShowResult (ShowResult result)
	{
		switch (result) {
		// Only Finished pays out. The save and menu objects are found by name at that moment, and
		// the reward value none only logs.
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			if (reward == rewardType.car)
			{
				globalVariables.videosForCars++;
				GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
				GameObject.Find("System").GetComponent<menuSelect>().reFreshCars();
			}
			if (reward == rewardType.challenge)
			{
                globalVariables.videosForChallenges++;
                GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
                GameObject.Find("System").GetComponent<menuSelect>().minigamesShowUnlocked();
            }
			if(reward == rewardType.nitro)
			{
                // Sets nitro to exactly 100 rather than adding to it.
                globalVariables.nitro = 100;
                GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
            }
            break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	public void ShowAd()
	{
		// Uses the default placement with no result callback, so this path never grants a reward.
		Advertisement.Show();
	}
}
