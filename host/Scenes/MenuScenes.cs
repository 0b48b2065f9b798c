using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The splash (0: Logo) and the menu (1: Select_Menu).</summary>
public static class MenuScenes
{
    public static void Register()
    {
        SceneManager.Register(0, "Logo", BuildLogo);
    }

    static void BuildLogo()
    {
        Logo logo = Kit.Obj("Logo").AddComponent<Logo>();
        logo.cube = Kit.Obj("cube");
        Kit.Obj("loadSaveSystem").AddComponent<loadSaveGame>().action = loadSaveGame.ActionEnum.load;
    }
}
