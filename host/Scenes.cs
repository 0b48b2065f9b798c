/// <summary>The host's scene list: every builder registers its scenes here.</summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        MenuScenes.Register();
        RewardScenes.Register();
        RaceScenes.Register();
        MiniGamesA.Register();
        MiniGamesB.Register();
    }
}
