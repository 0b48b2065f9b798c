/*
 * Holds a static instance and maps reward requests to scenes by build index: 30 for nitro, 31 for
 * car and 32 for challenge. Each Call method loads its scene additively on top of the current one.
 * GetReward applies the matching reward, unloads that same scene, and then saves. Awake sets
 * instance to whichever manager woke last.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdMobRewardManager : MonoBehaviour
{

    public static AdMobRewardManager instance;
    [SerializeField] private SymeFen.AdMbobDataSO cardRewardData;
    [SerializeField] private SymeFen.AdMbobDataSO challengeRewardData;
    [SerializeField] private SymeFen.AdMbobDataSO nitroRewardData;
    public enum rewardType { none, nitro, car, challenge }
    public rewardType reward = rewardType.none;

    private void Awake()
    {
        instance = this;

    }

    /// <summary>
    /// Index 0 is car, 1 is challenge and 2 is nitro. Any other index grants and unloads nothing
    /// but still triggers the save below.
    /// </summary>
    public void GetReward(int rewardIndex)
    {
        if (rewardIndex == 0)
        {
            globalVariables.videosForCars++;
            FindObjectOfType<menuSelect>().reFreshCars();
            SceneManager.UnloadSceneAsync(31);
        }
        else if (rewardIndex == 1)
        {
            globalVariables.videosForChallenges++;
            GameObject.Find("System").GetComponent<menuSelect>().minigamesShowUnlocked();
            SceneManager.UnloadSceneAsync(32);
        }
        else if (rewardIndex == 2)
        {
            // Sets nitro to 100 rather than adding to it.
            globalVariables.nitro = 100;
            SceneManager.UnloadSceneAsync(30);
        }

        GameObject.Find("loadSaveSystem").GetComponent<loadSaveGame>().saveVideoRewards();
    }

    //*** CANVAS CONTROLS ***/

    public void CallNitroReward()
    {
        SceneManager.LoadScene(30, LoadSceneMode.Additive);
    }
    public void CallCarReward()
    {
        SceneManager.LoadScene(31, LoadSceneMode.Additive);
    }
    public void CallChallengeReward()
    {
        SceneManager.LoadScene(32, LoadSceneMode.Additive);
    }
}
