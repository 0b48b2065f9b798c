/*
 * Builds six mini-game scenes in code: Register maps build indices to builder delegates, and each
 * builder starts from MiniGameKit.Common, which supplies the player, the system object and, where
 * used, the weapons. Each builder then adds that game's ground, generator or manager and any rival
 * cars. Templates that a generator copies at run time (the time item, the traffic car, the rainbow
 * shape, the trail cube) are made once and handed over as fields. Pacman and tron fill a cars
 * array whose slot 0 is the player and assign it to the system.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Mini-games 8 terrain (quest), 9 pacman, 11 crossyRoad, 12 rainbow, 13 tron and 14 terrain02
/// (cross country): the common part from MiniGameKit plus each game's own pieces.
/// </summary>
public static class MiniGamesB
{
    public static void Register()
    {
        // Quest and cross country share one builder; the flag picks the game mode, the first
        // checkpoint's distance and the quest generator's second mode.
        SceneManager.Register(8, "terrain", () => BuildTerrain(false));
        SceneManager.Register(9, "pacman", BuildPacman);
        SceneManager.Register(11, "crossyRoad", BuildCrossy);
        SceneManager.Register(12, "rainbow", BuildRainbow);
        SceneManager.Register(13, "tron", BuildTron);
        SceneManager.Register(14, "terrain02", () => BuildTerrain(true));
    }

    /// <summary>
    /// Template for the time pickups that the crossy and rainbow generators receive: a trigger 2
    /// units on each side, with the given parts prefab and autoDestuct switched on.
    /// </summary>
    static GameObject TimeItem(GameObject parts)
    {
        GameObject item = Kit.Prefab("timeItem");
        Kit.Trigger(item, new Vector3(2, 2, 2));
        timeItem t = item.AddComponent<timeItem>();
        t.pickItemParts = parts;
        t.autoDestuct = true;
        return item;
    }

    // A plane of 10 x 10 quads spanning -5..5 in x and z, as Unity's built-in plane.
    static Mesh PlaneMesh()
    {
        // 11 x 11 vertices make 10 x 10 quads; each quad takes two triangles of three indices, so
        // 100 x 6 = 600.
        Vector3[] vertices = new Vector3[121];
        Vector2[] uv = new Vector2[121];
        int[] triangles = new int[600];
        for (int z = 0, i = 0; z <= 10; z++)
        {
            for (int x = 0; x <= 10; x++, i++)
            {
                // The vertex index is z * 11 + x, since i steps through x inside z. x = 0 lands at
                // +5 and x = 10 at -5, so positions run opposite to the uv, which go 0..1 with x
                // and z.
                vertices[i] = new Vector3(5 - x, 0, 5 - z);
                uv[i] = new Vector2(x / 10f, z / 10f);
            }
        }
        for (int z = 0, t = 0; z < 10; z++)
        {
            for (int x = 0; x < 10; x++, t += 6)
            {
                // a is the quad's corner at (x, z), a + 1 the next vertex in x and a + 11 the one
                // a row further. For x = z = 0 the triangles are (0, 11, 1) and (1, 11, 12).
                int a = z * 11 + x;
                triangles[t] = a; triangles[t + 1] = a + 11; triangles[t + 2] = a + 1;
                triangles[t + 3] = a + 1; triangles[t + 4] = a + 11; triangles[t + 5] = a + 12;
            }
        }
        // The one mesh returned here is shared by all 25 terrain tiles.
        return new Mesh { vertices = vertices, triangles = triangles, uv = uv };
    }

    // Endless Perlin terrain (made in its Start) with a quest checkpoint; the car starts above the
    // hills and lands during the countdown.
    static void BuildTerrain(bool crossCountry)
    {
        // The player starts at the origin, in the middle of the tile grid.
        MiniGameKit.Game game = MiniGameKit.Common(crossCountry ? miniGamesSystem.miniGamesEnum.crossCountry : miniGamesSystem.miniGamesEnum.quest,
            Vector3.zero, Quaternion.identity, 34);
        infiniteTerrain terrain = Kit.Obj("terrain").AddComponent<infiniteTerrain>();
        terrain.player = game.player.transform;
        // Low ground stays flat; hills ease in (the stand-in's curve is linear between keys).
        terrain.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 0), new Keyframe(0.7f, 0.04f), new Keyframe(0.8f, 0.16f),
            new Keyframe(0.9f, 0.4f), new Keyframe(1, 1));
        terrain.colorUp = new Color(0.9f, 0.9f, 0.9f);
        terrain.colorDown = new Color(0.3f, 1, 0.1f);
        Mesh plane = PlaneMesh();
        // A 5 x 5 grid of tiles: the plane is 10 wide, scaled by 8 it spans 80, matching the 80
        // step, so tiles meet edge to edge and cover -200..200 in x and z.
        for (int x = -2; x <= 2; x++)
        {
            for (int z = -2; z <= 2; z++)
            {
                GameObject tile = Kit.Obj("tile", terrain.transform, new Vector3(x * 80, 0, z * 80));
                tile.transform.localScale = Vector3.one * 8;
                // Tagged raceTrack like the other mini-games' ground, with a MeshCollider built on
                // the shared plane mesh.
                tile.tag = "raceTrack";
                tile.AddComponent<MeshFilter>().mesh = plane;
                tile.AddComponent<MeshRenderer>();
                tile.AddComponent<MeshCollider>();
                tile.AddComponent<perlinPlain>().shad = new Shader();
                // Twelve decoration children per tile, each carrying only a MeshRenderer.
                for (int d = 0; d < 12; d++) Kit.Obj("decoration", tile.transform).AddComponent<MeshRenderer>();
            }
        }
        QuestGenerator quest = Kit.Obj("questGenerator").AddComponent<QuestGenerator>();
        quest.questMode2 = crossCountry;
        quest.player = game.player.transform;
        // Quest's first checkpoint waits on the low ground ahead; cross country's is dropped onto
        // the track by the game itself, being more than 120 away.
        quest.checkPoint = Kit.Obj("checkPoint", null, new Vector3(0, 0, crossCountry ? 150 : 45)).transform;
        Kit.Obj("marker", quest.checkPoint);
        Kit.Obj("flag", quest.checkPoint);
        // The player's checkpoint list holds just this one transform, the same one the quest
        // generator holds.
        game.player.checkPoints = new[] { quest.checkPoint };
        // The turn panels go onto the canvas that holds the system's time text and start hidden.
        Transform canvas = game.system.timeInfoText.transform.parent;
        quest.turnRightPanel = Kit.Obj("turnRightPanel", canvas);
        quest.turnRightPanel.SetActive(false);
        quest.turnLeftPanel = Kit.Obj("turnLeftPanel", canvas);
        quest.turnLeftPanel.SetActive(false);
        quest.system = game.system.gameObject;
        quest.pickItemParts = Kit.Prefab("pickItemParts");
    }

    // A board wrapped in z between -75 and 75, 165 pickups in 11 columns, four chasers on loops.
    static void BuildPacman()
    {
        // The player starts at z = -5 facing +z, among the pickup rows.
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.pacman, new Vector3(0, 0, -5), Quaternion.identity);
        // Floor 110 x 180 centred at the origin, top at y = 0; the side walls at x = ±55.5, 1
        // thick, close its long edges at ±55, and no walls are placed at its ends.
        Kit.Box("floor", new Vector3(0, -0.5f, 0), new Vector3(110, 1, 180), null, "raceTrack");
        Kit.Box("wallL", new Vector3(-55.5f, 1, 0), new Vector3(1, 3, 180));
        Kit.Box("wallR", new Vector3(55.5f, 1, 0), new Vector3(1, 3, 180));
        pacmanManager manager = Kit.Obj("pacmanManager").AddComponent<pacmanManager>();
        manager.sys = game.system.gameObject;
        Transform pickups = Kit.Obj("pickups", manager.transform).transform;
        GameObject parts = Kit.Prefab("pickItemParts");
        for (int x = 0; x < 11; x++)
        {
            for (int z = 0; z < 15; z++)
            {
                // Pickups lie on a 10-unit grid, x from -50 to 50 (11 columns) and z from -70 to
                // 70 (15 rows), 0.8 above the floor; each is a 1-unit trigger sharing one parts
                // prefab.
                GameObject pickup = Kit.Obj("pickup", pickups, new Vector3(-50 + x * 10, 0.8f, -70 + z * 10));
                Kit.Trigger(pickup, Vector3.one);
                pickup.AddComponent<itemQuest>().pickItemParts = parts;
            }
        }
        // Each loop: its corners, in driving order; the chaser starts at the first one.
        Vector3[][] loops =
        {
            new[] { new Vector3(-30, 0, 20), new Vector3(-30, 0, 50), new Vector3(30, 0, 50), new Vector3(30, 0, 20) },
            new[] { new Vector3(30, 0, -20), new Vector3(30, 0, -50), new Vector3(-30, 0, -50), new Vector3(-30, 0, -20) },
            new[] { new Vector3(-45, 0, -60), new Vector3(-45, 0, 60), new Vector3(-15, 0, 60), new Vector3(-15, 0, -60) },
            new[] { new Vector3(45, 0, 60), new Vector3(45, 0, -60), new Vector3(15, 0, -60), new Vector3(15, 0, 60) },
        };
        // Slot 0 is the player, slots 1 to 4 the chasers in loop order.
        GameObject[] cars = new GameObject[5];
        cars[0] = game.player.gameObject;
        for (int i = 0; i < 4; i++)
        {
            Transform loop = Kit.Obj("loop" + (i + 1)).transform;
            Transform[] points = new Transform[4];
            for (int p = 0; p < 4; p++) points[p] = Kit.Obj("point" + p, loop, loops[i][p]).transform;
            // Each chaser faces from its first corner towards its second; for loop 1 that is (-30,
            // 0, 20) to (-30, 0, 50), which is +z.
            Quaternion heading = Quaternion.LookRotation(loops[i][1] - loops[i][0]);
            IA_Car chaser = Kit.RivalCar("AI (" + (i + 1) + ")", loops[i][0], heading, game.weapons);
            // The same four corner transforms serve as both waypoints and checkpoints.
            chaser.wayPoints = points;
            chaser.checkPoints = points;
            cars[i + 1] = chaser.gameObject;
        }
        game.system.cars = cars;
    }

    /// <summary>
    /// Turn in degrees of roadPiece0..6 by index; piece 0 is the straight one that carries the lane
    /// cars, and the array length sets how many pieces are made.
    /// </summary>
    static readonly float[] PlanarTurns = { 0, -15, 15, -30, 30, -45, 45 };

    // A traffic car that drives straight along its forward (layer 11, its box below its pivot).
    static GameObject StraightCar(string name, Transform parent, Vector3 localPosition, float yaw)
    {
        GameObject car = Kit.Obj(name, parent, localPosition);
        car.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        car.layer = Kit.RivalLayer;
        // The box spans y -1.3 to -0.1 relative to the pivot, so a car placed 1.5 up has its box
        // from 0.2 to 1.4.
        BoxCollider box = car.AddComponent<BoxCollider>();
        box.size = new Vector3(1.6f, 1.2f, 3.2f);
        box.center = new Vector3(0, -0.7f, 0);
        Transform bodies = Kit.Obj("bodies", car.transform).transform;
        for (int i = 0; i < 3; i++) Kit.Obj("body" + i, bodies);
        // straitMode is on for every car made here, including the generator's template.
        car.AddComponent<hiWay_IA_Car>().straitMode = true;
        return car;
    }

    /// <summary>
    /// A train whose 40-long box runs along its forward and stands on its pivot (centre 1.5, height
    /// 3), placed in world space with no parent.
    /// </summary>
    static void Train(Vector3 position, float yaw)
    {
        GameObject train = Kit.Obj("train", null, position);
        train.transform.rotation = Quaternion.Euler(0, yaw, 0);
        train.layer = Kit.RivalLayer;
        BoxCollider box = train.AddComponent<BoxCollider>();
        box.size = new Vector3(3, 3, 40);
        box.center = new Vector3(0, 1.5f, 0);
        train.AddComponent<train_Move>();
    }

    // The road (RoadGenerator, planar, which also measures the distance) over an untagged plain:
    // each straight piece carries a lane of cars crossing it, and trains cross the first stretch.
    static void BuildCrossy()
    {
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.crossy, new Vector3(0, 0, 5), Quaternion.identity);
        GameObject[] pieces = new GameObject[PlanarTurns.Length];
        for (int k = 0; k < pieces.Length; k++)
        {
            pieces[k] = Kit.Prefab("roadPiece" + k);
            // The box follows the piece's chord, half its turn, and overlaps its neighbours.
            Quaternion chord = Quaternion.Euler(0, PlanarTurns[k] * 0.5f, 0);
            // Example: piece 5 turns -45, so its chord heads -22.5; the 31-long box centred 12.5
            // out covers -3 to 28 along that heading. Its top is at y = 0.02, just above the
            // ground's top at 0.
            GameObject road = Kit.Box("road", chord * new Vector3(0, 0, 12.5f) + new Vector3(0, -0.23f, 0), new Vector3(20, 0.5f, 31), pieces[k].transform, "raceTrack");
            road.transform.localRotation = chord;
        }
        // Two lane cars on piece 0 at its mid-depth z = 12.5, 55 apart, both yawed 90 so they
        // drive along +x across the road.
        StraightCar("laneCar", pieces[0].transform, new Vector3(-40, 1.5f, 12.5f), 90);
        StraightCar("laneCar", pieces[0].transform, new Vector3(-95, 1.5f, 12.5f), 90);
        RoadGenerator generator = Kit.Obj("roadGenerator").AddComponent<RoadGenerator>();
        generator.planar = true;
        generator.roadPieces = pieces;
        // The generator's traffic template lies under Kit.Prefabs() at zero position and yaw.
        generator.hiWay_Car = StraightCar("hiWay_Car", Kit.Prefabs(), Vector3.zero, 0);
        generator.timeItem = TimeItem(Kit.Prefab("pickItemParts"));
        generator.system = game.system.gameObject;
        // generationPoint starts 25 behind the player's start at z = 5.
        generator.generationPoint = Kit.Obj("generationPoint", null, new Vector3(0, 0, -20)).transform;
        generator.piecesContainer = Kit.Obj("piecesContainer").transform;
        generator.player = game.player.transform;
        // 800 x 800 centred on the origin, its top at y = 0.
        generator.ground = Kit.Box("ground", new Vector3(0, -0.1f, 0), new Vector3(800, 0.2f, 800)).transform;
        // The trains start on opposite sides, at x = -250 facing +x and at x = 240 facing -x, on
        // rows z = 130 and z = 175, so both head towards x = 0.
        Train(new Vector3(-250, 0, 130), 90);
        Train(new Vector3(240, 0, 175), -90);
    }

    // The sky track along +x; the car starts on a first piece at the origin.
    static void BuildRainbow()
    {
        // The player faces +x (yaw 90), the direction the track runs.
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.rainbow, Vector3.zero, Quaternion.Euler(0, 90, 0));
        // firstPiece spans x -15..5 and z -6..6 with its top at 0, so the origin start lies 5 from
        // its front end.
        Kit.Box("firstPiece", new Vector3(-5, -0.25f, 0), new Vector3(20, 0.5f, 12), null, "raceTrack");
        trialsGenerator generator = Kit.Obj("trialsGenerator").AddComponent<trialsGenerator>();
        generator.system = game.system.gameObject;
        generator.item = TimeItem(Kit.Prefab("pickItemParts"));
        // Template handed to trialsGenerator: a 10 x 6 box whose collider sits 0.5 below the box
        // centre.
        GameObject shape = Kit.Box("shape", Vector3.zero, new Vector3(10, 0.5f, 6), Kit.Prefabs(), "raceTrack");
        shape.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
        generator.shape = shape;
        generator.shad = new Shader();
        generator.container = Kit.Obj("container").transform;
        generator.player = game.player.transform;
        generator.clouds = Kit.Obj("clouds").transform;
    }

    // An arena with four cars; each leaves a ring of cubes, items come in waves, walls rise.
    static void BuildTron()
    {
        // The player starts at z = -45 facing +z, one of four starts 45 from the centre.
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.tron, new Vector3(0, 0, -45), Quaternion.identity);
        Kit.Box("floor", new Vector3(0, -0.5f, 0), new Vector3(120, 1, 120), null, "raceTrack");
        // s = -1 and 1 give the two walls on each axis; at ±60.5 and 122 long they close the
        // corners of the 120 x 120 floor.
        for (int s = -1; s <= 1; s += 2)
        {
            Kit.Box("wall", new Vector3(0, 1.5f, s * 60.5f), new Vector3(122, 3, 1));
            Kit.Box("wall", new Vector3(s * 60.5f, 1.5f, 0), new Vector3(1, 3, 122));
        }
        tronTrails tron = Kit.Obj("tron").AddComponent<tronTrails>();
        tron.system = game.system.gameObject;
        // A piece stands where the car was and looks back at the previous one: its box runs from
        // its pivot along its forward, so the pieces join into a ring behind the car.
        GameObject cube = Kit.Box("trailCube", Vector3.zero, Vector3.one, Kit.Prefabs());
        cube.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
        tron.cube = cube;
        // The item template gets a 2 x 3 x 2 trigger and a tronItem with the shared parts prefab.
        tron.item = Kit.Prefab("tronItem");
        Kit.Trigger(tron.item, new Vector3(2, 3, 2));
        tron.item.AddComponent<tronItem>().pickItemParts = Kit.Prefab("pickItemParts");
        tron.itemsContainer = Kit.Obj("itemsContainer", tron.transform).transform;
        tron.itemsGenerationPoints = Kit.Obj("itemsGenerationPoints").transform;
        // 7 x 7 = 49 item spawn points, 16 apart, from -48 to 48 in x and z.
        for (int x = -3; x <= 3; x++)
            for (int z = -3; z <= 3; z++)
                Kit.Obj("point", tron.itemsGenerationPoints, new Vector3(x * 16, 0, z * 16));
        // Both inner wall groups start 3 below the floor's top: gWalls1 holds the walls at x = ±30
        // running along z, gWalls2 those at z = ±30 running along x, each 30 long.
        tron.gWalls1 = Kit.Obj("gWalls1", null, new Vector3(0, -3, 0)).transform;
        tron.gWalls2 = Kit.Obj("gWalls2", null, new Vector3(0, -3, 0)).transform;
        for (int s = -1; s <= 1; s += 2)
        {
            Kit.Box("wall", new Vector3(s * 30, -1.5f, 0), new Vector3(1, 3, 30), tron.gWalls1);
            Kit.Box("wall", new Vector3(0, -1.5f, s * 30), new Vector3(30, 3, 1), tron.gWalls2);
        }
        tron.cars = new GameObject[4];
        tron.cars[0] = game.player.gameObject;
        // Rival starts at +x, +z and -x, 45 out; LookRotation(-start) turns each to face the
        // centre.
        Vector3[] starts = { new Vector3(45, 0, 0), new Vector3(0, 0, 45), new Vector3(-45, 0, 0) };
        for (int i = 0; i < 3; i++)
        {
            IA_Car car = Kit.RivalCar("AI (" + (i + 1) + ")", starts[i], Quaternion.LookRotation(-starts[i]), game.weapons);
            // Each rival gets its own target transform, given to tronIA and used as the car's only
            // waypoint and checkpoint.
            Transform target = Kit.Obj("targetWayPoint" + (i + 1)).transform;
            tronIA ai = car.gameObject.AddComponent<tronIA>();
            ai.targetWayPoint = target;
            ai.itemsContainer = tron.itemsContainer;
            car.wayPoints = new[] { target };
            car.checkPoints = new[] { target };
            tron.cars[i + 1] = car.gameObject;
        }
        // The system and tronTrails hold the same array instance.
        game.system.cars = tron.cars;
    }
}
