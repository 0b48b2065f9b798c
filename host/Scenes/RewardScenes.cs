/*
 * Registers three reward scenes at indices 30 to 32, each built around the same video canvas whose
 * hidden exit button calls the action it is given. The car and challenge scenes exit by unloading
 * their own scene index; the nitro scene adds a reward listener and exits through its
 * CloseLoadingPanel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The additive reward scenes: 30 rewardNitro, 31 rewardCar, 32 rewardChallenge.</summary>
public static class RewardScenes
{
    public static void Register()
    {
        SceneManager.Register(30, "rewardNitro", BuildNitro);
        SceneManager.Register(31, "rewardCar", () => Canvas(() => SceneManager.UnloadSceneAsync(31)));
        SceneManager.Register(32, "rewardChallenge", () => Canvas(() => SceneManager.UnloadSceneAsync(32)));
    }

    // The canvas shown while a video plays; its exit button appears after 7 s.
    static void Canvas(Action exit)
    {
        GameObject canvas = Kit.Obj("canvasVideoReward");
        GameObject exitButton = Kit.Button("exitButton", canvas.transform, exit).gameObject;
        exitButton.SetActive(false);
        // SetField assigns the button to the component's exitButton field by name.
        Kit.SetField(canvas.AddComponent<CanvasVideoReward>(), "exitButton", exitButton);
    }

    static void BuildNitro()
    {
        AdMobRewardNitroListener listener = Kit.Obj("rewardNitro").AddComponent<AdMobRewardNitroListener>();
        // Fully qualified because this file does not import SymeFen.
        listener.rewardData = Kit.Data<SymeFen.AdMbobDataSO>("nitroReward", d => d.androidID = "test-nitroReward");
        Canvas(listener.CloseLoadingPanel);
    }
}
