/*
 * Registers the splash at index 0 and the menu at index 1 and builds both. The splash holds Logo
 * and a loadSaveGame set to load. The menu puts menuSelect, the ad reward manager and the Unity
 * ads component on System, places the showroom camera and car, then builds one panel per screen
 * under Canvas, each starting inactive, with its buttons wired to menuSelect or ad methods.
 * menuSelect reads its button arrays by index, so each array's order and length decide which
 * button an index means.
 */
using System;
using SymeFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The splash (0: Logo) and the menu (1: Select_Menu).</summary>
public static class MenuScenes
{
    // The mini-game scenes in the order of menuSelect's gamepad switch: challenge0..challenge12.
    public static readonly string[] Challenges =
    {
        "infiniteRoad", "shepherd", "bowlingTime", "rally", "footballTime", "jumpingFever", "terrain",
        "pacman", "infiniteRoadPlain", "crossyRoad", "rainbow", "tron", "terrain02",
    };

    public static void Register()
    {
        SceneManager.Register(0, "Logo", BuildLogo);
        SceneManager.Register(1, "Select_Menu", BuildMenu);
    }

    static void BuildLogo()
    {
        Logo logo = Kit.Obj("Logo").AddComponent<Logo>();
        logo.cube = Kit.Obj("cube");
        // The splash loads the saved game; the menu's own loadSaveGame is set to save.
        Kit.Obj("loadSaveSystem").AddComponent<loadSaveGame>().action = loadSaveGame.ActionEnum.load;
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Kit.Obj(name, parent);
        // Each panel starts inactive, so the menu opens with none of them shown.
        panel.SetActive(false);
        return panel;
    }

    static Image Button(string name, Transform parent, Action onClick)
    {
        // Returns the Image because menuSelect's button arrays hold Images.
        return Kit.Button(name, parent, onClick).GetComponent<Image>();
    }

    static AdMbobDataSO AdData(string name)
    {
        // Each data asset gets an androidID built from its name: "carReward" gets
        // "test-carReward".
        return Kit.Data<AdMbobDataSO>(name, d => d.androidID = "test-" + name);
    }

    static AdMobReward Reward(string name, AdMobReward.rewardType reward)
    {
        AdMobReward video = Kit.Obj(name).AddComponent<AdMobReward>();
        video.reward = reward;
        video.adMobData = AdData(name);
        return video;
    }

    static void BuildMenu()
    {
        GameObject system = Kit.Obj("System");
        menuSelect m = system.AddComponent<menuSelect>();
        AdMobRewardManager manager = system.AddComponent<AdMobRewardManager>();
        // SetField writes these by name, public or not, so each name must match the manager's
        // field exactly or the call throws.
        Kit.SetField(manager, "cardRewardData", AdData("carReward"));
        Kit.SetField(manager, "challengeRewardData", AdData("challengeReward"));
        Kit.SetField(manager, "nitroRewardData", AdData("nitroReward"));
        UnityAdsExample unityAds = system.AddComponent<UnityAdsExample>();
        unityAds.reward = UnityAdsExample.rewardType.car;
        m.clickAudio = system.AddComponent<AudioSource>();
        Kit.Obj("loadSaveSystem").AddComponent<loadSaveGame>().action = loadSaveGame.ActionEnum.save;
        Kit.SetField(Kit.Obj("AdMobManager").AddComponent<AdMobManager>(), "appData", AdData("appData"));
        AdMobReward rewardCar = Reward("rewardCar", AdMobReward.rewardType.car);
        AdMobReward rewardChallenge = Reward("rewardChallenge", AdMobReward.rewardType.challenge);

        // The showroom: the camera, its anchors (start, cups, tracks) and the car with its bodies.
        m.cam = Kit.Obj("Main Camera", null, new Vector3(0, 2, -6)).transform;
        m.camPositions = new Transform[3];
        // Anchors lie 4 apart, at x 0, 4 and 8, each at the camera's height 2 and depth -6.
        for (int i = 0; i < 3; i++) m.camPositions[i] = Kit.Obj("camPosition" + i, null, new Vector3(4 * i, 2, -6)).transform;
        m.car = Kit.Obj("car");
        m.carroceriasSelect = Kit.Obj("carroceriasSelect", m.car.transform).transform;
        m.carNames = new string[23];
        // Bodies named "car 0" to "car 22", the same count as a car rig's bodies.
        for (int i = 0; i < 23; i++)
        {
            Kit.Obj("body" + i, m.carroceriasSelect);
            m.carNames[i] = "car " + i;
        }
        // The showroom wheels are named with a space, "wheel FR", unlike the rig's "wheelFR", each
        // holding a tyre.
        foreach (string w in new[] { "FR", "FL", "BR", "BL" }) Kit.Obj("tyre", Kit.Obj("wheel " + w, m.car.transform).transform);
        m.medalTextures = new Texture2D[] { Kit.BlankTexture(), Kit.BlankTexture(), Kit.BlankTexture() };
        m.trackSprites = new Sprite[32];
        for (int i = 0; i < 32; i++) m.trackSprites[i] = Kit.Blank<Sprite>();

        Transform canvas = Kit.Obj("Canvas", system.transform).transform;
        m.nitroCount = Kit.Image("nitroCount", canvas);

        // Start panel: two columns of four, as the gamepad reads them (column * 4 + row).
        m.panelStart = Panel("panelStart", canvas);
        Transform start = m.panelStart.transform;
        // Index is column * 4 + row: race 0, timeAttack 1, battle 2 and challenges 3 in the first
        // column, cars 4 to exit 7 in the second. gameModeSelect takes 2 for race, 1 for time
        // attack, 3 for battle and 9 for free walk.
        m.botonesMenuStart = new[]
        {
            Button("race", start, () => m.gameModeSelect(2)),
            Button("timeAttack", start, () => m.gameModeSelect(1)),
            Button("battle", start, () => m.gameModeSelect(3)),
            Button("challenges", start, m.openMiniGamesPanel),
            Button("cars", start, m.openCarSelectionPanel),
            Button("freeWalk", start, () => m.gameModeSelect(9)),
            Button("options", start, m.openOptionsPanel),
            Button("exit", start, m.exitGame),
        };
        m.lockedText = new GameObject[4];
        int[] lockable = { 1, 2, 3, 5 };
        // The locked labels go on timeAttack, battle, challenges and freeWalk, as lockedText 0 to
        // 3, each a child of its button.
        for (int i = 0; i < 4; i++) m.lockedText[i] = Kit.Text("lockedText" + i, m.botonesMenuStart[lockable[i]].transform, "locked").gameObject;
        Kit.Button("buttonVideoNitro", start, manager.CallNitroReward);
        m.botonRedefine = Kit.Button("botonRedefine", start, m.openRedefinePanel).gameObject;

        // Cup panel: cups 1..8 and back.
        m.panel2 = Panel("panel2", canvas);
        m.modeSelectedText = Kit.Text("modeSelectedText", m.panel2.transform);
        m.botonesMenuSelectCup = new Image[9];
        for (int i = 0; i < 8; i++)
        {
            // cup copies the number on each pass because every lambda shares the loop variable i;
            // reading i + 1 at click time would make each button call cupSelect(9).
            int cup = i + 1;
            m.botonesMenuSelectCup[i] = Button("cup" + cup, m.panel2.transform, () => m.cupSelect(cup));
        }
        m.botonesMenuSelectCup[8] = Button("back", m.panel2.transform, m.exitToStartMenu);

        // Track panel: tracks 1..4 with their medals and time records, back, championship.
        m.panel3 = Panel("panel3", canvas);
        Transform tracks = m.panel3.transform;
        m.cupSelectedText = Kit.Text("cupSelectedText", tracks);
        // Six entries: tracks 1 to 4 at 0 to 3, back at 4 and championship at 5, which has no
        // listener and starts inactive.
        m.botonesMenuSelectRace = new Image[6];
        m.timeRecordsTexts = new Text[4];
        RawImage[] medals = new RawImage[4];
        for (int i = 0; i < 4; i++)
        {
            // Copied per pass for the same reason as cup.
            int track = i + 1;
            m.botonesMenuSelectRace[i] = Button("track" + track, tracks, () => m.raceSelect(track));
            medals[i] = Kit.Obj("medal" + track, tracks).AddComponent<RawImage>();
            m.timeRecordsTexts[i] = Kit.Text("timeRecord" + track, tracks);
        }
        m.medalImage1 = medals[0];
        m.medalImage2 = medals[1];
        m.medalImage3 = medals[2];
        m.medalImage4 = medals[3];
        m.botonesMenuSelectRace[4] = Button("back", tracks, m.exitToCupMenu);
        m.botonesMenuSelectRace[5] = Button("championship", tracks, null);
        m.botonesMenuSelectRace[5].gameObject.SetActive(false);

        // Car panel.
        m.panelCarSelection = Panel("panelCarSelection", canvas);
        Transform cars = m.panelCarSelection.transform;
        m.carNameText = Kit.Text("carNameText", cars);
        // select and back both return to the start panel; selectThisCar is the select button's
        // object.
        m.botonesMenuCarSelect = new[]
        {
            Button("previous", cars, m.previousCar),
            Button("next", cars, m.nextCar),
            Button("select", cars, m.exitToStartMenu),
            Button("back", cars, m.exitToStartMenu),
        };
        m.selectThisCar = m.botonesMenuCarSelect[2].gameObject;
        m.lockImage = Kit.Image("lockImage", cars).gameObject;
        m.buttonVideo4Car = Kit.Button("buttonVideo4Car", cars, () =>
        {
            // Each click subscribes the reward's events before the ad is shown.
            rewardCar.SubscribeEvents();
            rewardCar.ShowAdd();
        }).gameObject;
        Kit.Button("buttonUnityAdsVideo", cars, unityAds.ShowRewardedAd);

        // Challenges panel: a 4 x 4 grid, each button with its record label, then back.
        m.panelMiniGames = Panel("panelMiniGames", canvas);
        Transform games = m.panelMiniGames.transform;
        m.botonesMenuChallenges = new Image[17];
        m.minigameRecordsTexts = new Text[16];
        // Sixteen grid buttons but thirteen challenges: buttons 13 to 15 get no listener, and back
        // takes index 16. scene is declared inside the loop, so each lambda loads its own scene,
        // challenge0 loading infiniteRoad.
        for (int i = 0; i < 16; i++)
        {
            string scene = i < Challenges.Length ? Challenges[i] : null;
            m.botonesMenuChallenges[i] = Button("challenge" + i, games, scene == null ? null : () => m.CargarEscena(scene));
            m.minigameRecordsTexts[i] = Kit.Text("record" + i, m.botonesMenuChallenges[i].transform);
        }
        m.botonesMenuChallenges[16] = Button("back", games, m.closeMiniGamesPanel);
        Kit.Button("buttonVideo4Challenge", games, () =>
        {
            rewardChallenge.SubscribeEvents();
            rewardChallenge.ShowAdd();
        });

        // Options and the panels they open.
        m.panelOptions = Panel("panelOptions", canvas);
        Transform options = m.panelOptions.transform;
        m.musicOnOffText = Kit.Text("musicOnOffText", options);
        m.shadowsOnOffText = Kit.Text("shadowsOnOffText", options);
        m.textControlModeSelected = Kit.Text("textControlModeSelected", options);
        Kit.Button("music", options, m.shitchMusicOnOff);
        Kit.Button("shadows", options, m.shitchShadowsOnOff);
        Kit.Button("controlMode", options, m.changeControlMode);
        Kit.Button("credits", options, m.openCreditsPanel);
        Kit.Button("help", options, m.OpenHelpPanel);
        Kit.Button("unlockAll", options, m.UnlockAll);
        // resetAll only opens the confirmation panel; its yes button calls ResetAll and no closes
        // it.
        Kit.Button("resetAll", options, m.OpenPanelAreYouSure);
        Kit.Button("optionsBack", options, m.closeOptionsPanel);
        m.panelCredits = Panel("panelCredits", canvas);
        Kit.Button("creditsBack", m.panelCredits.transform, m.exitCredits);
        m.panelHelp = Panel("panelHelp", canvas);
        Kit.Button("helpBack", m.panelHelp.transform, m.CloseHelpPanel);
        m.panelAreYouSure = Panel("panelAreYouSure", canvas);
        Kit.Button("yes", m.panelAreYouSure.transform, m.ResetAll);
        Kit.Button("no", m.panelAreYouSure.transform, m.ClosePanelAreYouSure);
        m.panelRedefine = Panel("panelRedefine", canvas);
        m.instrunccionesText = Kit.Text("instrunccionesText", m.panelRedefine.transform);
        Kit.Button("skip", m.panelRedefine.transform, m.skipNextControl);
    }
}
