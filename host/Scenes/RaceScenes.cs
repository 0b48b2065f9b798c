/*
 * Builds the 32 race scenes from cup and track numbers alone: Register gives each build index a
 * closure over its cup and track, LoopOf turns the pair into a straight length and bend radius,
 * and Build lays the whole scene around that Loop. Loop.At maps a distance along the loop to a
 * position and heading, and Loop.Marks picks the distances where checkpoints stand. Build reuses
 * those marks for AI waypoints and places items, scenery and the start grid by distance through
 * OnLoop. The checkpoint array goes to the player and every rival, its length to raceState, which
 * also gets the six cars, UI and prefabs.
 */
using System;
using System.Collections.Generic;
using SymeFen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The 32 race scenes `0c_0t` (build index 100 + (c-1)*4 + (t-1)): a stadium loop whose straight
/// and bend grow with cup and track, on a flat ground box with walls along its sides and open ends
/// over a respawn trigger; track items and scenery on the loop; six cars on the start line; System
/// with raceState and menuInGame; the camera; the interstitial.
/// </summary>
public static class RaceScenes
{
    /// <summary>
    /// Build index of 01_01; the others follow in blocks of four per cup.
    /// </summary>
    public const int FirstIndex = 100;
    /// <summary>
    /// Lane is the clearance on either side of the centre line (ground edges, walls, checkpoint
    /// width); SegmentMax caps the spacing of checkpoints on a straight.
    /// </summary>
    const float Lane = 10f, SegmentMax = 25f;

    public static void Register()
    {
        for (int c = 1; c <= 8; c++)
        {
            for (int t = 1; t <= 4; t++)
            {
                // Per-iteration copies: a C# for loop keeps one c and one t, so lambdas capturing
                // them directly would all see c = 9, t = 5 when called. Example: c = 3, t = 2
                // registers index 109 as 03_02.
                int cup = c, track = t;
                SceneManager.Register(FirstIndex + (c - 1) * 4 + (t - 1), "0" + c + "_0" + t, () => Build(cup, track));
            }
        }
    }

    /// <summary>The loop: a right straight heading +z at x = R, bends of radius R round (0, ±L/2).</summary>
    public class Loop
    {
        public float straight, radius;

        /// <summary>
        /// Two straights plus two half circles; 01_01 (44, 26) gives 88 + 52π ≈ 251.4.
        /// </summary>
        public float Length { get { return 2 * straight + 2 * Mathf.PI * radius; } }

        // Point and heading at distance s along the loop from (R, -L/2).
        public Vector3 At(float s, out Vector3 dir)
        {
            float l = straight, r = radius, arc = Mathf.PI * r;
            // Wraps s into [0, Length), negative s included: with Length 100, -5 becomes 95, and
            // At(Length) equals At(0).
            s = ((s % Length) + Length) % Length;
            // Right straight at x = R, from z = -L/2 upwards.
            if (s < l)
            {
                dir = Vector3.forward;
                return new Vector3(r, 0, -l / 2 + s);
            }
            if (s < l + arc)
            {
                // Far bend round (0, L/2): the angle runs 0 to π; at a = π/2 the point is (0, L/2
                // + R) with heading -x.
                float a = (s - l) / r;
                dir = new Vector3(-Mathf.Sin(a), 0, Mathf.Cos(a));
                return new Vector3(r * Mathf.Cos(a), 0, l / 2 + r * Mathf.Sin(a));
            }
            if (s < 2 * l + arc)
            {
                // Left straight at x = -R, running back down.
                dir = -Vector3.forward;
                return new Vector3(-r, 0, l / 2 - (s - l - arc));
            }
            // Near bend: b runs π to 2π, ending at (R, -L/2) where s wraps to 0.
            float b = Mathf.PI + (s - 2 * l - arc) / r;
            dir = new Vector3(-Mathf.Sin(b), 0, Mathf.Cos(b));
            return new Vector3(r * Mathf.Cos(b), 0, -l / 2 + r * Mathf.Sin(b));
        }

        // Distances of the checkpoints: the straights in pieces of at most 25, each bend in six;
        // the first is the one after the start line, the last the start/finish line at s = 0.
        public List<float> Marks()
        {
            List<float> marks = new List<float>();
            // Pieces per straight; for 01_01, ceil(44 / 25) = 2, so the straight marks are 22
            // apart.
            int n = (int)Math.Ceiling(straight / SegmentMax);
            float arc = Mathf.PI * radius;
            for (int side = 0; side < 2; side++)
            {
                // Side 0 walks the right straight and far bend, side 1 starts at L + πR on the
                // left straight and near bend; each side adds n + 6 marks.
                float start = side * (straight + arc);
                for (int k = 0; k < n; k++) marks.Add(start + k * straight / n);
                for (int k = 0; k < 6; k++) marks.Add(start + straight + k * arc / 6);
            }
            // The start-line mark moves to the end as Length, which At wraps back to s = 0; for
            // 01_01 the 16 marks run 22, 44, 57.6, ... up to 251.4.
            marks.Add(marks[0] + Length);
            marks.RemoveAt(0);
            return marks;
        }
    }

    public static Loop LoopOf(int cup, int track)
    {
        // Both grow with cup and track: 01_01 gets straight 44 with radius 26, 08_04 gets 118 with
        // 46.
        return new Loop { straight = 30 + 8 * cup + 6 * track, radius = 22 + 2 * cup + 2 * track };
    }

    static GameObject OnLoop(Loop loop, float s, string name, Vector3 size, float side = 0)
    {
        Vector3 pos = loop.At(s, out Vector3 dir);
        // Cross(up, dir) points right of the heading, so a positive side moves right; on the right
        // straight (dir +z) that is +x, outward. Lifting by half the height puts the box's base on
        // y = 0.
        pos += Vector3.Cross(Vector3.up, dir) * side + Vector3.up * (size.y / 2);
        GameObject go = Kit.Box(name, pos, size, null, null, true);
        go.transform.rotation = Quaternion.LookRotation(dir);
        return go;
    }

    static void Build(int cup, int track)
    {
        Loop loop = LoopOf(cup, track);
        float r = loop.radius, l = loop.straight, P = loop.Length;
        // The track's outer edges lie Lane outside the centre line; for 01_01 halfX = 36 and halfZ
        // = 22 + 26 + 10 = 58, a 72 x 116 ground.
        float halfX = r + Lane, halfZ = l / 2 + r + Lane;

        // Ground, grass infield, side walls, respawn trigger under all.
        Kit.Box("ground", new Vector3(0, -0.5f, 0), new Vector3(2 * halfX, 1, 2 * halfZ), null, "raceTrack");
        // Grass covers only the infield between the straights (2(R - 6) by L), its top at y =
        // 0.02, just over the ground.
        Kit.Box("grass", new Vector3(0, -0.48f, 0), new Vector3(2 * (r - 6), 1, l));
        // Walls stand only at x = ±(halfX + 0.5); the ground's ends at z = ±halfZ get none.
        Kit.Box("wallRight", new Vector3(halfX + 0.5f, 1, 0), new Vector3(1, 4, 2 * halfZ));
        Kit.Box("wallLeft", new Vector3(-halfX - 0.5f, 1, 0), new Vector3(1, 4, 2 * halfZ));
        // The respawn trigger spans y -21..-11 and reaches 40 beyond each edge of the ground.
        Kit.Box("respawn", new Vector3(0, -16, 0), new Vector3(2 * halfX + 80, 10, 2 * halfZ + 80), null, null, true).AddComponent<triggerRespawn>();

        // Checkpoints and, on the same marks, the AI waypoints.
        List<float> marks = loop.Marks();
        Transform checkPoints = Kit.Obj("checkPoints").transform, wayPoints = Kit.Obj("wayPoints").transform;
        Transform[] cps = new Transform[marks.Count], wps = new Transform[marks.Count];
        for (int i = 0; i < marks.Count; i++)
        {
            Vector3 pos = loop.At(marks[i], out Vector3 dir);
            cps[i] = Kit.Obj("checkPoint" + i, checkPoints, pos).transform;
            cps[i].rotation = Quaternion.LookRotation(dir);
            // Each checkpoint is a trigger 20 wide (2 x Lane) across the heading, 3 high and 1
            // deep; the waypoints share the positions but are given no rotation here.
            Kit.Trigger(cps[i].gameObject, new Vector3(2 * Lane, 3, 1));
            wps[i] = Kit.Obj("wayPoint" + i, wayPoints, pos).transform;
        }

        // Track items: coin rows, turbo and jump pads on the back straight, bushes, quest items.
        // The back straight's coin row lies before the jump pad: a launched car flies over the
        // ground behind it.
        float back = l + Mathf.PI * r;
        // back is where the left (back) straight starts. Two rows of three coins, 2.5 apart across
        // the track: at 15 % of the lap and 40 % along the back straight.
        foreach (float s in new[] { 0.15f * P, back + 0.4f * l })
        {
            for (int k = -1; k <= 1; k++)
            {
                GameObject coin = OnLoop(loop, s, "coin", new Vector3(1.6f, 1.6f, 1.6f), 2.5f * k);
                coin.AddComponent<AudioSource>();
                coin.AddComponent<Coin>();
            }
        }
        // On the back straight the order is turbo at 20 %, coins at 40 %, jump at 70 %.
        OnLoop(loop, back + 0.2f * l, "turbo", new Vector3(10, 0.5f, 3)).AddComponent<triggerTurbo>();
        OnLoop(loop, back + 0.7f * l, "jump", new Vector3(10, 0.6f, 2)).AddComponent<triggerJump_race>();
        GameObject hojas = Kit.Prefab("hojas");
        // A bush at the middle of each straight, both sharing one leaves prefab.
        foreach (float s in new[] { 0.5f * l, back + 0.5f * l })
            OnLoop(loop, s, "bush", new Vector3(4, 1.5f, 1.5f)).AddComponent<arbustoInteraccion>().hojas = hojas;
        Transform quest = Kit.Obj("questItemsContainer").transform;
        GameObject pickItemParts = Kit.Prefab("pickItemParts");
        // Five quest items at 10, 30, 50, 70 and 90 % of the lap, gathered under the container
        // raceState receives.
        for (int i = 0; i < 5; i++)
        {
            GameObject item = OnLoop(loop, P * (0.1f + 0.2f * i), "questItem", new Vector3(6, 1.5f, 1.5f));
            item.transform.SetParent(quest);
            item.AddComponent<itemQuest>().pickItemParts = pickItemParts;
        }

        // Scenery.
        Kit.Obj("windmill", null, new Vector3(-halfX - 30, 8, 0)).AddComponent<windmill>();
        Kit.Obj("zeppelin", null, new Vector3(0, 40, 0)).AddComponent<zeppelin>();
        // The robot stands 20 beyond the right wall, the windmill 30 beyond the left; head and
        // arms hang under the robot's body.
        Roboto robot = Kit.Obj("Roboto", null, new Vector3(halfX + 20, 0, 0)).AddComponent<Roboto>();
        robot.body = Kit.Obj("body", robot.transform).transform;
        robot.head = Kit.Obj("head", robot.body).transform;
        robot.armR = Kit.Obj("armR", robot.body).transform;
        robot.armL = Kit.Obj("armL", robot.body).transform;
        // The toy soldier stands 1.5 right of the centre line at 45 % of the lap, raised by half
        // its 1.5-high trigger.
        Vector3 spot = loop.At(P * 0.45f, out Vector3 heading);
        GameObject soldier = Kit.Obj("toySoldier", null, spot + Vector3.Cross(Vector3.up, heading) * 1.5f + Vector3.up * 0.75f);
        Kit.Trigger(soldier, new Vector3(1, 1.5f, 1));
        Kit.Obj("soldierModel", soldier.transform).AddComponent<Animator>();
        soldier.AddComponent<toySoldierIA>();

        // Cars on the start line, two abreast behind the first checkpoint; the player at the back.
        GameObject cam = Kit.Camera();
        Kit.Weapons weapons = Kit.MakeWeapons();
        Transform[] cars = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            // slot = 5 - i puts car 0, the player, in the last slot. Even slots take x = R - 2.5,
            // odd R + 2.5, and slot / 2 is the row, 5 back per row from z = -L/2 + 14. For 01_01
            // the player sits at (28.5, 0, -18) and the front row at z = -8, behind the first
            // checkpoint at z = 0.
            int slot = 5 - i;
            Vector3 pos = new Vector3(r + (slot % 2 == 0 ? -2.5f : 2.5f), 0, -l / 2 + 14 - 5 * (slot / 2));
            if (i == 0)
            {
                // Every car faces +z, the heading of the right straight.
                PlayerCar player = Kit.PlayerCar(pos, Quaternion.identity, cam, weapons);
                player.checkPoints = cps;
                cars[i] = player.transform;
            }
            else
            {
                IA_Car ai = Kit.RivalCar("AI (" + i + ")", pos, Quaternion.identity, weapons);
                ai.checkPoints = cps;
                ai.wayPoints = wps;
                ai.selRndCar = true;
                cars[i] = ai.transform;
            }
        }

        // System: raceState and menuInGame with the race UI.
        GameObject system = Kit.Obj("System");
        raceState race = system.AddComponent<raceState>();
        menuInGame menu = system.AddComponent<menuInGame>();
        // Cars in index order: the player first, then AI (1) to AI (5).
        race.cars = cars;
        race.checkPointsLenght = cps.Length;
        race.laps = 5;
        race.questItemsContainer = quest;
        race.explosion = weapons.explosion;
        race.winPartic = Kit.Prefab("winPartic");
        race.medalSprite = Kit.Prefab("medalSprite");
        race.medalSprite.AddComponent<MeshRenderer>();
        medal3dSprite medal = race.medalSprite.AddComponent<medal3dSprite>();
        medal.bronzeTexture = Kit.BlankTexture();
        medal.silverTexture = Kit.BlankTexture();
        medal.goldTexture = Kit.BlankTexture();
        // Eight blank item sprites, and blank textures for the three medals.
        race.itemSprites = new Sprite[8];
        for (int i = 0; i < 8; i++) race.itemSprites[i] = Kit.Blank<Sprite>();

        // The canvas is a child of System; lifeCount nests inside lifeCountRect, the nitro and
        // item buttons inside nitroPanel.
        Transform canvas = Kit.Obj("Canvas", system.transform).transform;
        race.countDownText = Kit.Text("countDownText", canvas);
        race.raceInfoText = Kit.Text("raceInfoText", canvas);
        race.timeInfoText = Kit.Text("timeInfoText", canvas);
        race.fpsText = Kit.Text("fpsText", canvas);
        race.lifeCountRect = Kit.Image("lifeCountRect", canvas);
        race.lifeCount = Kit.Image("lifeCount", race.lifeCountRect.transform);
        Transform nitroPanel = Kit.Obj("nitroPanel", canvas).transform;
        race.nitroCount = Kit.Image("nitroCount", nitroPanel);
        race.nitroButton = Kit.Image("nitroButton", nitroPanel).gameObject;
        race.itemButton = Kit.Image("itemButton", nitroPanel).gameObject;
        menu.botonesTouch = Kit.Obj("botonesTouch", canvas);
        Kit.Button("pause", canvas, menu.pauseGame);
        Kit.Button("camera", canvas, menu.changeCamera);
        menu.panelPause = Kit.Obj("panelPause", canvas);
        // The pause panel and exit button start hidden.
        menu.panelPause.SetActive(false);
        menu.buttonExit = Kit.Button("buttonExit", canvas, menu.exitToTrackSelectionMenu).gameObject;
        menu.buttonExit.SetActive(false);

        AdMobInterstitial interstitial = Kit.Obj("interstitial").AddComponent<AdMobInterstitial>();
        interstitial.adMobData = Kit.Data<AdMbobDataSO>("interstitialData", d => d.androidID = "test-interstitial");
        interstitial.onAdClosedOrFailedToLoad = new UnityEvent();
        // Both a closed ad and a failed load lead to the track selection menu, so the retry
        // panel's exit, which shows the interstitial, ends in the menu either way.
        interstitial.onAdClosedOrFailedToLoad.AddListener(menu.exitToTrackSelectionMenu);

        menu.panel_Retry_Next = Kit.Obj("panel_Retry_Next", canvas);
        // Order retry, next, exit; the array holds each button's Image.
        menu.botonesRetryNextExit = new Image[]
        {
            Kit.Button("retry", menu.panel_Retry_Next.transform, menu.retryScene).GetComponent<Image>(),
            Kit.Button("next", menu.panel_Retry_Next.transform, menu.nextRaceButton).GetComponent<Image>(),
            Kit.Button("exit", menu.panel_Retry_Next.transform, interstitial.ShowAdd).GetComponent<Image>(),
        };
        // The retry/next panel is built hidden.
        menu.panel_Retry_Next.SetActive(false);
    }
}
