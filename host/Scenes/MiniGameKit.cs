/*
 * Builds what every mini-game scene shares and returns it as a Game for the caller to extend: the
 * camera, the weapon templates, the player car and a System object whose miniGamesSystem points at
 * the UI under Canvas. The camera and weapons are made before the car because PlayerCar takes
 * both, and the player is the system's only car.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What every mini-game scene holds: System with miniGamesSystem and its UI and buttons, the
/// camera, the weapon prefabs and carPlayer. Each game's builder adds its own pieces.
/// </summary>
public static class MiniGameKit
{
    public class Game
    {
        public miniGamesSystem system;
        public PlayerCar player;
        public GameObject cam;
        public Kit.Weapons weapons;
    }

    /// <summary>
    /// groundY passes through to the rig, so a game whose ground is not at height 0 can set the car
    /// on it.
    /// </summary>
    public static Game Common(miniGamesSystem.miniGamesEnum mode, Vector3 start, Quaternion rotation, float groundY = 0)
    {
        Game game = new Game();
        game.cam = Kit.Camera();
        game.weapons = Kit.MakeWeapons();
        game.player = Kit.PlayerCar(start, rotation, game.cam, game.weapons, groundY);
        // PlayerCar tracks its checkpoints while running, so the car gets one, out of its way.
        game.player.checkPoints = new[] { Kit.Obj("farCheckPoint", null, new Vector3(0, 0, -5000)).transform };

        GameObject systemObject = Kit.Obj("System");
        miniGamesSystem s = systemObject.AddComponent<miniGamesSystem>();
        game.system = s;
        s.miniGame = mode;
        s.cars = new[] { game.player.gameObject };
        Transform canvas = Kit.Obj("Canvas", systemObject.transform).transform;
        s.timeInfoText = Kit.Text("timeInfoText", canvas);
        s.countDownText = Kit.Text("countDownText", canvas);
        s.fpsText = Kit.Text("fpsText", canvas);
        s.lifeCountRect = Kit.Image("lifeCountRect", canvas);
        s.lifeCount = Kit.Image("lifeCount", s.lifeCountRect.transform);
        s.nitroCount = Kit.Image("nitroCount", canvas);
        s.botonesTouch = Kit.Obj("botonesTouch", canvas);
        Kit.Button("pause", canvas, s.pauseGame);
        Kit.Button("camera", canvas, s.changeCamera);
        s.panelPause = Kit.Obj("panelPause", canvas);
        // The pause panel, the exit button and the retry panel are built, then hidden.
        s.panelPause.SetActive(false);
        s.buttonExit = Kit.Button("buttonExit", canvas, s.exitToChallengesMenu).gameObject;
        s.buttonExit.SetActive(false);
        s.panel_Retry_Next = Kit.Obj("panel_Retry_Next", canvas);
        // next gets no listener, so clicking it does nothing here.
        s.botonesRetryNextExit = new Image[]
        {
            Kit.Button("retry", s.panel_Retry_Next.transform, s.retryScene).GetComponent<Image>(),
            Kit.Button("next", s.panel_Retry_Next.transform).GetComponent<Image>(),
            Kit.Button("exit", s.panel_Retry_Next.transform, s.exitToChallengesMenu).GetComponent<Image>(),
        };
        s.panel_Retry_Next.SetActive(false);
        return game;
    }
}
