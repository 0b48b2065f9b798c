using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Mini-games 2 infiniteRoad, 3 shepherd, 4 bowlingTime, 5 rally, 6 footballTime, 7 jumpingFever
/// and 10 infiniteRoadPlain: the common part from MiniGameKit, then each game's own pieces.
/// </summary>
public static class MiniGamesA
{
    public static void Register()
    {
        SceneManager.Register(2, "infiniteRoad", () => BuildRoad(false));
        SceneManager.Register(3, "shepherd", BuildShepherd);
        SceneManager.Register(4, "bowlingTime", BuildBowling);
        SceneManager.Register(5, "rally", BuildRally);
        SceneManager.Register(6, "footballTime", BuildFootball);
        SceneManager.Register(7, "jumpingFever", BuildJumping);
        SceneManager.Register(10, "infiniteRoadPlain", () => BuildRoad(true));
    }

    // A piece template: a root at the piece's start and one box along the chord the generator
    // advances over (turned by half of the piece's pitch, yaw and roll), its top at the start,
    // lengthened by extra at both ends to close the gap on the outside of turns.
    static GameObject Piece(string name, Quaternion model, float length, float width, Vector3 turn, float extra)
    {
        GameObject root = Kit.Obj(name, Kit.Prefabs());
        root.transform.rotation = model;
        Quaternion half = Quaternion.Euler(turn * 0.5f);
        Vector3 centre = half * new Vector3(0, -0.5f, length * 0.5f);
        GameObject box = Kit.Box("road", centre, new Vector3(width, 1, length + 2 * extra), root.transform, "raceTrack");
        box.transform.rotation = half;
        return root;
    }

    static void BuildRoad(bool planar)
    {
        MiniGameKit.Game game = MiniGameKit.Common(planar ? miniGamesSystem.miniGamesEnum.infinitePlanar : miniGamesSystem.miniGamesEnum.infinite, Vector3.zero, Quaternion.identity);
        RoadGenerator gen = Kit.Obj("RoadGenerator").AddComponent<RoadGenerator>();
        gen.planar = planar;
        gen.system = game.system.gameObject;
        gen.player = game.player.transform;
        gen.generationPoint = Kit.Obj("generationPoint", null, new Vector3(0, 0, -12.5f)).transform;
        gen.piecesContainer = Kit.Obj("piecesContainer").transform;
        // The turns of pieces 0-10, in the order of the generator's switch.
        Vector3[] turns =
        {
            Vector3.zero, new Vector3(0, -15, 0), new Vector3(0, 15, 0), new Vector3(0, -30, 0), new Vector3(0, 30, 0),
            new Vector3(0, -45, 0), new Vector3(0, 45, 0), new Vector3(-10, 0, 0), new Vector3(10, 0, 0),
            new Vector3(0, 0, 10), new Vector3(0, 0, -10),
        };
        // 22 wide: traffic keeps to lanes up to 8.8 from the middle and time items lie 9 aside.
        gen.roadPieces = new GameObject[planar ? 7 : 11];
        for (int i = 0; i < gen.roadPieces.Length; i++)
            gen.roadPieces[i] = Piece("roadPiece" + i, Quaternion.identity, i == 5 || i == 6 ? 24.7f : 25, 22, turns[i], i > 0 && i < 7 ? 3 : 0);

        GameObject car = Kit.Prefab("hiWay_Car");
        car.layer = Kit.RivalLayer;
        BoxCollider body = car.AddComponent<BoxCollider>();
        body.center = new Vector3(0, -0.8f, 0);
        body.size = new Vector3(1.6f, 1, 3.4f);
        car.AddComponent<hiWay_IA_Car>();
        Transform bodies = Kit.Obj("bodies", car.transform).transform;
        for (int i = 0; i < 3; i++) Kit.Obj("body" + i, bodies);
        gen.hiWay_Car = car;

        gen.timeItem = TimeItem();
        gen.ground = planar
            ? Kit.Box("ground", new Vector3(0, -0.1f, 0), new Vector3(2000, 0.1f, 2000)).transform
            : Kit.Obj("cloud").transform;
    }

    static GameObject TimeItem()
    {
        GameObject item = Kit.Prefab("timeItem");
        Kit.Trigger(item, new Vector3(2, 2, 2));
        item.AddComponent<timeItem>().pickItemParts = Kit.Prefab("pickItemParts");
        return item;
    }

    static void BuildShepherd()
    {
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.shepherd, new Vector3(0, 0, -25), Quaternion.identity);
        // A meadow tagged raceTrack where the goal may fall, in a wider field of grass.
        Kit.Box("ground", new Vector3(0, -0.5f, 0), new Vector3(240, 1, 240), null, "raceTrack");
        Kit.Box("grass", new Vector3(0, -0.52f, 0), new Vector3(600, 1, 600));
        GameObject flockObject = Kit.Obj("sheepFlock");
        flockObject.AddComponent<AudioSource>();
        sheepFlock flock = flockObject.AddComponent<sheepFlock>();
        flock.car = game.player.transform;
        flock.goal = Kit.Obj("goal").transform;
        for (int i = 0; i < 110; i++)
        {
            GameObject sheep = Kit.Obj("sheep" + i, flockObject.transform, new Vector3(i % 11 * 2f - 10, 0.4f, i / 11 * 2f - 5));
            sheep.layer = Kit.RivalLayer;
            sheep.AddComponent<sheep>();
            sheep.AddComponent<Rigidbody>();
            sheep.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.8f, 1);
        }
    }

    static void BuildBowling()
    {
        MiniGameKit.Common(miniGamesSystem.miniGamesEnum.bowlling, Vector3.zero, Quaternion.identity);
        // The lane ends over a drop: past its end the car falls.
        Kit.Box("ground", new Vector3(0, -0.5f, 50), new Vector3(16, 1, 120), null, "raceTrack");
        for (int row = 0; row < 4; row++)
            for (int i = 0; i <= row; i++)
                Kit.Box("pin", new Vector3((i - row * 0.5f) * 2f, 0.75f, 80 + row * 2f), new Vector3(0.5f, 1.5f, 0.5f)).AddComponent<Rigidbody>();
    }

    static void BuildRally()
    {
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.rally, Vector3.zero, Quaternion.identity);
        GameObject genObject = Kit.Obj("rallyGen");
        genObject.AddComponent<AudioSource>();
        rallyGen gen = genObject.AddComponent<rallyGen>();
        gen.system = game.system.gameObject;
        gen.player = game.player.transform;
        gen.generationPoint = Kit.Obj("generationPoint", null, new Vector3(0, 0, -9)).transform;
        gen.container = Kit.Obj("container").transform;
        // The pieces are modelled lying down: the generator stands them up with Rotate(-90, 0, 0).
        float[] turns = { 0, 45, -45, 30, -30, 15, -15 };
        gen.pieces = new GameObject[7];
        for (int i = 0; i < 7; i++)
            gen.pieces[i] = Piece("rallyPiece" + i, Quaternion.Euler(-90, 0, 0), 18, 10, new Vector3(0, turns[i], 0), i > 0 ? 2 : 0);
        gen.mine = game.weapons.mine;
        gen.stone = Kit.Box("stone", Vector3.zero, Vector3.one, Kit.Prefabs());
        gen.brench = Kit.Prefab("brench");
        gen.meta1 = Kit.Obj("meta1", null, new Vector3(0, 0, 60)).transform;
        gen.meta2 = Kit.Obj("meta2", null, new Vector3(0, -1000, 0)).transform;
        gen.ground = Kit.Box("ground", new Vector3(0, -0.2f, 0), new Vector3(1000, 0.2f, 1000)).transform;
    }

    static void BuildFootball()
    {
        MiniGameKit.Common(miniGamesSystem.miniGamesEnum.football, new Vector3(0, 0, -20), Quaternion.identity);
        Kit.Box("field", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 100), null, "raceTrack");
        Kit.Box("ball", new Vector3(0, 1, 0), new Vector3(2, 2, 2));
        Kit.Box("goal1", new Vector3(0, 1.5f, 48), new Vector3(12, 3, 2));
        Kit.Box("goal2", new Vector3(0, 1.5f, -48), new Vector3(12, 3, 2));
    }

    // Exit offsets of the eight jump pieces, as jmpingGenerator advances genPoint.
    static readonly Vector3[] JumpExits =
    {
        new Vector3(80, 0, 0), new Vector3(80, 0, 40), new Vector3(80, 0, -40), new Vector3(40, 0, 80),
        new Vector3(40, 0, -80), new Vector3(100, 0, 0), new Vector3(40, 0, -80), new Vector3(40, 0, 80),
    };

    static void BuildJumping()
    {
        // The generator comes first, so its first piece is laid before the car's first frame.
        GameObject genObject = Kit.Obj("jmpingGenerator");
        jmpingGenerator gen = genObject.AddComponent<jmpingGenerator>();
        MiniGameKit.Game game = MiniGameKit.Common(miniGamesSystem.miniGamesEnum.jumping, Vector3.zero, Quaternion.Euler(0, 90, 0));
        gen.player = game.player.transform;
        gen.genPoint = Kit.Obj("genPoint", null, new Vector3(-5, 0, 0)).transform;
        gen.container = Kit.Obj("container").transform;
        gen.pieces = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // A run-up along x, a jump pad at its end, a gap, then a landing pad that reaches
            // the exit, where the next piece's run-up starts.
            Vector3 exit = JumpExits[i];
            GameObject root = Kit.Obj("jumpPiece" + i, Kit.Prefabs());
            float runUp = exit.x < 80 ? 10 : exit.x * 0.4f, gap = 6;
            Kit.Box("runUp", new Vector3(runUp * 0.5f, -0.5f, 0), new Vector3(runUp, 1, 10), root.transform, "raceTrack");
            GameObject pad = Kit.Obj("jumpPad", root.transform, new Vector3(runUp - 1.5f, 0.5f, 0));
            Kit.Trigger(pad, new Vector3(3, 1, 10));
            pad.AddComponent<triggerJump>();
            float landX = runUp + gap, minZ = System.Math.Min(0, exit.z) - 5, maxZ = System.Math.Max(0, exit.z) + 5;
            Kit.Box("landing", new Vector3((landX + exit.x) * 0.5f, -0.5f, (minZ + maxZ) * 0.5f), new Vector3(exit.x - landX, 1, maxZ - minZ), root.transform, "raceTrack");
            gen.pieces[i] = root;
        }
    }
}
