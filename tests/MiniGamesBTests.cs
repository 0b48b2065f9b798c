/*
 * Plays more mini-game scenes with a loop that emulates a thumb on the touch screen frame by
 * frame, then checks counters, records and the objects the modes move or remove. Car, Sys, Info
 * and Ended are re-read on every access. Drive runs EngineLoop frames directly, steering toward a
 * target function evaluated anew each frame. It stops on its time limit or a done predicate, and
 * DriveToCount builds on it. The later tests place the car or call system methods directly to
 * reach wrap, tile, train, tron and record rules.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Mini-games 8 terrain (quest), 9 pacman, 11 crossyRoad, 12 rainbow, 13 tron, 14 terrain02 (cross
/// country) played in the host's scenes, then the rules they rest on.
/// </summary>
public class MiniGamesBTests : GameTest
{
    static Transform Car { get { return Obj("carPlayer").transform; } }
    static miniGamesSystem Sys { get { return Get<miniGamesSystem>("System"); } }
    static string Info { get { return Sys.timeInfoText.text; } }
    static bool Ended { get { return Sys.panel_Retry_Next.activeSelf; } }

    /// <summary>
    /// Height is ignored: (0,5,0) to (3,0,4) is 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z)); }

    /// <summary>
    /// The result is the signed yaw to the target in car space, positive to the right. For example,
    /// local (1,0,1) gives 45.
    /// </summary>
    static float Angle(Vector3 target)
    {
        Vector3 local = Car.InverseTransformPoint(target);
        return Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
    }

    // Plays as a thumb on the touch screen: gas held (unless not), steering toward the target, until
    // done.
    static void Drive(Func<Vector3> target, float seconds, Func<bool> done = null, bool gas = true)
    {
        // done is checked before each frame, and time advances by one frame per pass.
        for (float t = 0; t < seconds && !(done != null && done()); t += Program.FrameTime)
        {
            Input.LiftTouches();
            if (gas) Input.HoldTouch(1000, 100);
            float angle = Angle(target());
            // The loop steers only beyond a 3-degree dead zone, touching x 100 for a target on the
            // left and 400 for one on the right.
            if (Math.Abs(angle) > 3) Input.HoldTouch(angle < 0 ? 100 : 400, 300);
            EngineLoop.Frame(Program.FrameTime);
        }
        Input.LiftTouches();
    }

    /// <summary>
    /// The text before the first space is parsed. int.Parse throws if that part is not an integer.
    /// </summary>
    static int TimeLeft { get { return int.Parse(Info.Split(' ')[0]); } }

    // Drives to the quest checkpoint until the count shows n; returns the time left just before.
    static int DriveToCount(Transform checkPoint, int n, float seconds)
    {
        // before is refreshed every frame until the count appears, so it holds the time left on
        // the frame just before the checkpoint added time.
        int before = TimeLeft;
        Drive(() => checkPoint.position, seconds, () =>
        {
            if (Info.EndsWith("(" + n + ")")) return true;
            before = TimeLeft;
            return false;
        });
        // The assertion fails if the time limit ran out before the count showed n.
        Assert.EndsWith("(" + n + ")", Info);
        return before;
    }

    [Fact]
    public void QuestCountsCheckpointsOnLowGroundAndTheRecord()
    {
        Start("terrain");
        Wait(6.7f);
        Transform checkPoint = Obj("checkPoint").transform;
        // An untagged roof over the ground behind the car turns some new spots down.
        Kit.Box("roof", Car.position + new Vector3(-170, 100, 0), new Vector3(400, 1, 800));
        int before = DriveToCount(checkPoint, 1, 20);
        // The gain is 15 s, less one tick that may fall on the same frame.
        Assert.InRange(TimeLeft - before, 14, 15);
        Assert.InRange(Flat(Car.position, checkPoint.position), 79, 180);
        // The new spot must be below 12 and have a raceTrack-tagged collider within 2 under it.
        Assert.True(checkPoint.position.y < 12);
        Assert.True(Physics.Raycast(checkPoint.position + Vector3.up, -Vector3.up, out RaycastHit hit, 2) && hit.collider.tag == "raceTrack");
        // Driving away puts it behind: a turn hint shows.
        Vector3 away = Car.position * 2 - checkPoint.position;
        Drive(() => away, 1.5f);
        Assert.True(Math.Abs(Angle(checkPoint.position)) > 100);
        Assert.True(Obj("turnLeftPanel").activeSelf || Obj("turnRightPanel").activeSelf);
        DriveToCount(checkPoint, 2, 40);
        // One pickup effect for each checkpoint reached, none at the spots a retry rejected.
        Assert.Equal(2, EngineLoop.Objects.Count(go => go.name == "pickItemParts(Clone)"));
        // The test waits out the clock plus a second. Slot 6 then holds the 2 checkpoints.
        Wait(TimeLeft + 1);
        Assert.True(Ended);
        Assert.Equal(2, globalVariables.records[6]);
    }

    [Fact]
    public void CrossCountryDropsFarCheckpointsOntoTrack()
    {
        Start("terrain02");
        Wait(6.7f);
        Transform checkPoint = Obj("checkPoint").transform;
        int before = DriveToCount(checkPoint, 1, 20);
        // The gain here is 23 s, less a possible tick.
        Assert.InRange(TimeLeft - before, 22, 23);
        Assert.Equal(10.15f, globalVariables.nitro, 0.01f);
        Assert.InRange(Flat(Car.position, checkPoint.position), 519, 801);
        // The next checkpoint lies 519 to 801 away and within 41 degrees of the car's heading.
        Assert.InRange(Angle(checkPoint.position), -41, 41);
        // The test drives on until the flag object is active.
        Drive(() => checkPoint.position, 20, () => Obj("flag").activeSelf);
        Assert.Equal(Vector3.one, Obj("marker").transform.localScale);
        Assert.True(Physics.Raycast(checkPoint.position + Vector3.up, -Vector3.up, out RaycastHit hit, 2) && hit.collider.tag == "raceTrack");
        Wait(TimeLeft + 1);
        Assert.True(Ended);
        // The checkpoint count between the parentheses of Info is the one stored in slot 12.
        Assert.Equal(int.Parse(Info.Split('(', ')')[1]), globalVariables.records[12]);
    }

    [Fact]
    public void PacmanCountsPickupsWrapsAndEndsWhenCaught()
    {
        Start("pacman");
        Wait(8.7f);
        float lastZ = Car.position.z;
        bool wrapped = false;
        // Up the middle column and through the wrap until its 15 pickups are taken, then head-on
        // into the nearest chaser coming its way.
        Drive(() => Car.position + Car.forward, 15, () =>
        {
            // A drop of over 100 in z within one frame can only be the wrap.
            wrapped |= Car.position.z < lastZ - 100;
            lastZ = Car.position.z;
            return Info == "15 / 165";
        });
        Assert.True(wrapped);
        Assert.Equal("15 / 165", Info);
        Drive(() =>
        {
            // The chasers are every car after the first. The car heads for the nearest chaser
            // facing it, or else the nearest one.
            var near = Sys.cars.Skip(1).Select(c => c.transform).OrderBy(c => Vector3.Distance(c.position, Car.position));
            return (near.FirstOrDefault(c => Vector3.Dot(c.forward, Car.position - c.position) > 0) ?? near.First()).position;
        }, 20, () => Ended);
        Assert.False(Obj("carPlayer").activeSelf);
        // A chaser must be within 4.3 of where the car was caught.
        Assert.Contains(Sys.cars.Skip(1), c => Vector3.Distance(c.transform.position, Car.position) < 3.3f + 1);
        Assert.Equal(globalVariables.records[7] + " / 165", Info);
    }

    [Fact]
    public void CrossyEndsOnAHitAndTrainsVanish()
    {
        Start("crossyRoad");
        Wait(6.7f);
        Assert.Equal(2, EngineLoop.Objects.Count(o => o.name == "train"));
        Drive(() => Car.position + Car.forward, 20, () => Ended);
        Assert.False(Obj("carPlayer").activeSelf);
        int meters = int.Parse(Info.Split(' ')[0]);
        Assert.True(meters > 50);
        Assert.Equal(meters, globalVariables.records[9]);
        // After 20 s nothing named train remains.
        Wait(20);
        Assert.Null(Obj("train"));
    }

    [Fact]
    public void RainbowLaysColourCyclingPiecesForFortySeconds()
    {
        Start("rainbow");
        Wait(6.7f);
        Transform container = Obj("container").transform;
        // The first 26 pieces' colours are read. Neighbours differ and the same colour returns 25
        // pieces on.
        Color[] colours = Enumerable.Range(0, 26).Select(i => container.GetChild(i).GetComponent<Renderer>().material.color).ToArray();
        Assert.NotEqual(colours[0], colours[1]);
        Assert.Equal(colours[0], colours[25]);
        Vector3 last = Car.position;
        float Yaw(Vector3 v) { return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg; }
        // The track three pieces past the nearest, turned on by the angle the car slides off it, as
        // a player countersteers.
        Vector3 Ahead()
        {
            int near = 0;
            for (int i = 1; i < container.childCount; i++)
                if (Vector3.Distance(container.GetChild(i).position, Car.position) < Vector3.Distance(container.GetChild(near).position, Car.position)) near = i;
            // The car aims three pieces past the nearest, clamped to the last piece.
            Vector3 to = container.GetChild(Math.Min(near + 3, container.childCount - 1)).position - Car.position, motion = Car.position - last;
            last = Car.position;
            // The direction is turned by the gap between its yaw and the yaw of the last frame's
            // motion, so the car aims beyond the track by as much as it slides. Below 0.05 of
            // motion per frame there is no correction.
            return Car.position + Quaternion.AngleAxis(motion.magnitude < 0.05f ? 0 : Yaw(to) - Yaw(motion), Vector3.up) * to;
        }
        Assert.Equal("40", Sys.countDownText.text);
        float start = Time.time;
        // Gas until three time items are taken, then it rolls to a stop and the clock ends it.
        Drive(Ahead, 60, () => globalVariables.nitro >= 15);
        Assert.False(Ended);
        Drive(Ahead, 60, () => Ended, false);
        Assert.Equal("0", Sys.countDownText.text);
        // Each item added 5 s (and 5 nitro) to the 40.
        Assert.InRange(Time.time - start, 39 + globalVariables.nitro, 41 + globalVariables.nitro);
        int meters = int.Parse(Info.Split(' ')[0]);
        Assert.True(meters > 500);
        Assert.Equal(meters, globalVariables.records[10]);
    }

    [Fact]
    public void TronTrailsItemsAndRisingWalls()
    {
        Start("tron");
        Wait(6.7f);
        Drive(() => Car.position + Car.forward, 2);
        // A trail cube must lie within 12 of the point 2.25 behind the car.
        Assert.Contains(EngineLoop.Objects, o => o.name == "trailCube(Clone)" && Vector3.Distance(o.transform.position, Car.position - Car.forward * 2.25f) < 12);
        Wait(18);
        // Info must show a bot score from 1 to 9.
        Assert.Matches(@"bot_\d = [1-9]", Info);
        Assert.Equal(0, Obj("gWalls1").transform.position.y);
        Assert.Equal(-3, Obj("gWalls2").transform.position.y);
    }

    [Theory]
    [InlineData("terrain", 6)]
    [InlineData("pacman", 7)]
    [InlineData("crossyRoad", 9)]
    [InlineData("rainbow", 10)]
    [InlineData("tron", 11)]
    [InlineData("terrain02", 12)]
    public void RecordSlotKeptWhenNotBeaten(string scene, int slot)
    {
        // The record is set before the scene loads, so loading must not reset it.
        globalVariables.records[slot] = 1000;
        Start(scene);
        Wait(6.7f);
        Sys.bowlHit();
        Drive(() => Car.position + Car.forward, 2);
        // Each mode is ended its own way: a chaser on the car, restoreLife, a bot score of 20, or
        // endTime.
        if (scene == "pacman") Sys.cars[1].transform.position = Car.position;
        else if (scene == "crossyRoad") Car.GetComponent<PlayerCar>().restoreLife();
        else if (scene == "tron") Sys.tronScore(3, 20, 0, 0);
        else Sys.endTime();
        Wait(0.1f);
        Assert.True(Ended);
        Assert.Equal(1000, globalVariables.records[slot]);
    }

    [Fact]
    public void TronWinsAtTwentyPickupsAndCapsTheTrail()
    {
        Start("tron");
        Wait(6.7f);
        tronTrails tron = Get<tronTrails>("tron");
        // After 19 pickups the player is one short of the 20 that end the round.
        for (int i = 0; i < 19; i++) tron.addTrailtoCar(0);
        Assert.Contains("player =19", Info);
        Assert.False(Ended);
        tron.addTrailtoCar(0);
        Assert.Equal("you win", Info);
        Assert.True(Ended);
        Assert.Equal(20, globalVariables.records[11]);
        // One more pickup after the win leaves the player's trail count at 110.
        tron.addTrailtoCar(0);
        int[] trailCount = (int[])typeof(tronTrails).GetField("trailCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tron);
        Assert.Equal(110, trailCount[0]);
    }

    [Fact]
    public void PacmanWrapsBetweenZ75AndMinus75()
    {
        Start("pacman");
        Wait(6.7f);
        // One unit past the wrap line at 75 lands the car near -75 after a single frame. The
        // reverse case lands near 75.
        Car.position = new Vector3(0, 0.3f, 76);
        Wait(Program.FrameTime);
        Assert.InRange(Car.position.z, -75, -73);
        Car.position = new Vector3(0, 0.3f, -76);
        Wait(Program.FrameTime);
        Assert.InRange(Car.position.z, 73, 75);
    }

    [Fact]
    public void TerrainTilesMove400WhenMoreThan200Away()
    {
        Start("terrain");
        Wait(Program.FrameTime);
        Transform terrain = Obj("terrain").transform;
        Vector3[] before = Enumerable.Range(0, 25).Select(i => terrain.GetChild(i).position).ToArray();
        // From the car at (100, 40, -100), tiles more than 200 away on an axis move 400 toward it.
        // A tile at x -200 goes to 200, and one at z 200 goes to -200.
        Car.position = new Vector3(100, 40, -100);
        Wait(1);
        for (int i = 0; i < 25; i++)
        {
            // Per the title's 200 rule, only tiles with x below -150 or z above 150 are expected
            // to move.
            Vector3 shift = new Vector3(before[i].x < -150 ? 400 : 0, 0, before[i].z > 150 ? -400 : 0);
            Assert.Equal(before[i] + shift, terrain.GetChild(i).position);
        }
    }

    [Fact]
    public void TrainsVanish200BehindOr300Away()
    {
        Start("crossyRoad");
        Wait(6.7f);
        GameObject[] trains = EngineLoop.Objects.Where(o => o.name == "train").ToArray();
        // At z 340 the first train is removed and the second stays 150 to 250 from the car.
        Car.position = new Vector3(0, 0.3f, 340);
        Wait(0.1f);
        // A destroyed Unity object compares false, so this checks the removal.
        Assert.False(trains[0]);
        Assert.True(trains[1]);
        Assert.InRange(Vector3.Distance(trains[1].transform.position, Car.position), 150, 250);
        // Moving the car back to z -200 removes the second train too.
        Car.position = new Vector3(0, 0.3f, -200);
        Wait(0.1f);
        Assert.False(trains[1]);
    }
}
