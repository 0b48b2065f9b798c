/*
 * Drives the host game's mini-game scenes through scripted touches and checks what each mode
 * shows, stores and ends on. Static helpers read label text, look up the system and the car by
 * name, and use reflection to read or set non-public fields and call non-public methods. Nearest
 * and FollowRoad steer by the pieces under piecesContainer. AssertEnded checks the end state most
 * modes share. Each play test starts a scene, waits about 6.5 s past the countdown, plays inputs,
 * then asserts on UI text, global records and object state. The last tests call generator methods
 * directly and check which piece, item or mine each case picks.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Mini-games 2 infiniteRoad, 3 shepherd, 4 bowlingTime, 5 rally, 6 footballTime, 7 jumpingFever and
/// 10 infiniteRoadPlain, played in the host's scenes; then the rules their ends and generators follow.
/// </summary>
public class MiniGamesATests : GameTest
{
    /// <summary>
    /// Touch commands fed to Play. FollowRoad holds the same points directly and uses x 100 instead
    /// of 400 to steer the other way.
    /// </summary>
    const string Gas = "touch 1000 100", Right = "touch 400 360";

    static string Text(string name) { return Get<Text>(name).text; }

    /// <summary>
    /// These properties look the object up on every access and cache nothing, so they are re-read
    /// after a retry reloads the scene.
    /// </summary>
    static miniGamesSystem Sys { get { return Get<miniGamesSystem>("System"); } }

    static Transform Car { get { return Obj("carPlayer").transform; } }

    /// <summary>
    /// GetField returns null for a wrong or renamed field, so a bad name fails here with a
    /// NullReferenceException rather than with an assertion.
    /// </summary>
    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static void SetField(object o, string name, object value)
    {
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    /// <summary>
    /// Only parameterless methods can be called, since Invoke gets null arguments.
    /// </summary>
    static void Call(object o, string method)
    {
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
    }

    /// <summary>
    /// The end state checked here is the retry/next panel showing and the player car deactivated.
    /// </summary>
    static void AssertEnded()
    {
        Assert.True(Obj("panel_Retry_Next").activeSelf);
        Assert.False(Obj("carPlayer").activeSelf);
    }

    /// <summary>
    /// This is a linear scan that keeps the lower index on ties. With no children the loop never
    /// runs and 0 is returned without calling GetChild.
    /// </summary>
    static int Nearest(Transform pieces, Vector3 position)
    {
        int near = 0;
        for (int i = 1; i < pieces.childCount; i++)
            if (Vector3.Distance(pieces.GetChild(i).position, position) < Vector3.Distance(pieces.GetChild(near).position, position)) near = i;
        return near;
    }

    // Holds the gas and steers toward the road two pieces ahead of the nearest, as a player would.
    static void FollowRoad(float seconds)
    {
        Transform pieces = Obj("piecesContainer").transform;
        for (float t = 0; t < seconds; t += 0.1f)
        {
            // The target is two pieces past the nearest one, clamped to the last child so the
            // lookahead never indexes past the end of the laid road.
            int next = Math.Min(Nearest(pieces, Car.position) + 2, pieces.childCount - 1);
            // In car space, x is the sideways offset and z the distance ahead.
            Vector3 to = Car.InverseTransformPoint(pieces.GetChild(next).position);
            // Touches are lifted every step so a steering touch does not carry over. The gas is
            // then held again.
            Input.LiftTouches();
            Input.HoldTouch(1000, 100);
            // The car steers only when the sideways offset exceeds 7% of the distance ahead, about
            // 4 degrees. With a target 20 ahead, |x| must pass 1.4. A target behind makes the
            // bound negative, so the car always steers.
            if (Math.Abs(to.x) > to.z * 0.07f) Input.HoldTouch(to.x < 0 ? 100 : 400, 360);
            // Steps are 0.1 s, so FollowRoad(14) plays about 140 steps.
            Wait(0.1f);
        }
    }

    [Fact]
    public void CountdownStartsTheCarThenPauseCameraRetryAndExitWork()
    {
        Start("bowlingTime");
        // At 4 s the pre-start countdown shows 3 and the car is held. By 6.6 s the car runs and
        // the same label has switched to the mode's 40-second clock.
        Wait(4);
        Assert.Equal("3", Text("countDownText"));
        Assert.False(Get<PlayerCar>("carPlayer").running);
        Wait(2.6f);
        Assert.True(Get<PlayerCar>("carPlayer").running);
        Assert.Equal("40", Text("countDownText"));
        // Pausing sets timeScale to 0, which stops the clock: two seconds later it still reads 40.
        Play("click pause\nwait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Obj("panelPause").activeSelf && Obj("buttonExit").activeSelf);
        Assert.Equal("40", Text("countDownText"));
        // The second pause click resumes play. The camera click selects mode 1. After 1.1 s the
        // clock has ticked once to 39.
        Play("click pause\nclick camera\nwait 1.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, globalVariables.cameraModeSelected);
        Assert.Equal("39", Text("countDownText"));

        // Off the side of the lane: the fall ends the round; retry loads the same scene again.
        Play(Gas + "\n" + Right + "\nwait 3\nuntouch");
        AssertEnded();
        Play("click retry\nwait 0.1");
        Assert.Equal(new[] { "bowlingTime" }, Scenes());
        // The retry counts as a second race.
        Assert.Equal(2, globalVariables.raceCount4Video);
        Assert.True(Obj("carPlayer").activeSelf);
        Assert.False(Obj("panel_Retry_Next").activeSelf);
        Play("click pause\nclick buttonExit");
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        // Exit was clicked while paused at timeScale 0, so the menu must restore it to 1.
        Assert.Equal(1, Time.timeScale);
        Wait(0.05f);
        Assert.True(Obj("panelMiniGames").activeSelf);
    }

    [Fact]
    public void InfiniteRoadLaysPiecesAheadWithTrafficAndTimeItemsUntilTheCarFallsOff()
    {
        Start("infiniteRoad");
        // 6.5 s clears the countdown before the road is followed for 14 s.
        Wait(6.5f);
        FollowRoad(14);
        Transform pieces = Obj("piecesContainer").transform;
        Assert.True(pieces.childCount > 36);
        Assert.True(Vector3.Distance(Car.position, Obj("generationPoint").transform.position) > 300);
        Assert.EndsWith(" meters", Text("timeInfoText"));
        // Each traffic car's heading is compared with the piece nearest to it. A dot product above
        // 0.5 means it drives with the road and below -0.5 against it, and both kinds must be
        // present.
        var traffic = EngineLoop.Objects.Where(g => g.name == "hiWay_Car(Clone)")
            .Select(g => Vector3.Dot(g.transform.forward, pieces.GetChild(Nearest(pieces, g.transform.position)).forward)).ToList();
        Assert.Contains(traffic, d => d > 0.5f);
        Assert.Contains(traffic, d => d < -0.5f);

        int left = int.Parse(Text("countDownText"));
        // A time item spawned on the car is picked up within the next 0.1 s wait.
        UnityEngine.Object.Instantiate(Get<RoadGenerator>("RoadGenerator").timeItem, Car.position, Quaternion.identity);
        Wait(0.1f);
        // The item adds 5 s. The range allows one clock tick during the wait, so 30 left becomes
        // 35 or 34.
        Assert.InRange(int.Parse(Text("countDownText")), left + 4, left + 5);
        Assert.Equal(5, globalVariables.nitro);

        // Straight on, off the road: falling 250 below the road's end ends the round.
        Play("untouch\n" + Gas + "\nwait 12");
        AssertEnded();
        // Slot 0 holds the distance reached.
        Assert.True(globalVariables.records[0] > 400);
    }

    [Fact]
    public void InfiniteRoadPlainKeepsTheGroundUnderTheCarAndEndsAfter40Seconds()
    {
        Start("infiniteRoadPlain");
        // The clock starts near 6.5 s, and 6.5 + 9 + 30 = 45.5 s leaves 1 of its 40 seconds. One
        // more second ends the round.
        Play("wait 6.5\n" + Gas + "\nwait 9\nuntouch\nwait 30");
        Transform pieces = Obj("piecesContainer").transform;
        // Every piece must lie flat at height 0, compared to 3 decimals.
        for (int i = 0; i < pieces.childCount; i++) Assert.Equal(0, pieces.GetChild(i).position.y, 3);
        // The ground follows the car in x and z.
        Assert.Equal(new Vector2(Car.position.x, Car.position.z), new Vector2(Obj("ground").transform.position.x, Obj("ground").transform.position.z));
        Assert.InRange(Car.position.y, 0.2f, 0.4f);
        Assert.Equal("1", Text("countDownText"));
        Wait(1);
        AssertEnded();
        Assert.Equal("0", Text("countDownText"));
        Assert.True(globalVariables.records[8] > 200);
    }

    [Fact]
    public void SheepRunFromTheCarAndAFlockAtTheGoalScores()
    {
        Start("shepherd");
        Play("wait 6.5\n" + Gas + "\nwait 1.5\nuntouch");
        Transform flock = Obj("sheepFlock").transform, goal = Obj("goal").transform;
        // The sheep within 6 of where the car is run from that spot: over 1 further in 0.5 s on
        // average (a flock blind to the car drifts 0.5 at most).
        Vector3 spot = Car.position;
        var near = Enumerable.Range(0, flock.childCount).Select(flock.GetChild).Where(s => Vector3.Distance(s.position, spot) < 6).ToList();
        float before = near.Average(s => Vector3.Distance(s.position, spot));
        Wait(0.5f);
        Assert.True(near.Count > 5 && near.Average(s => Vector3.Distance(s.position, spot)) > before + 1);

        // 101 sheep at the goal score one flock, and the goal moves 60-100 from the centre.
        Vector3 mark = goal.position;
        // The grid is 10 sheep wide, 0.4 above the goal. For example, i = 37 goes to offset (7,
        // 0.4, 3). The flock needs at least 101 children.
        for (int i = 0; i < 101; i++) flock.GetChild(i).position = mark + new Vector3(i % 10, 0.4f, i / 10);
        Wait(1.1f);
        // timeInfoText counts the flocks scored.
        Assert.Equal("1", Text("timeInfoText"));
        Assert.True(flock.GetComponent<AudioSource>().isPlaying);
        // The 0.1 slack keeps float error from failing the 60 to 100 range.
        Assert.InRange(goal.position.magnitude, 59.9f, 100.1f);

        // The round ends when the car's life, as the system last read it, falls below 0.1.
        Get<PlayerCar>("carPlayer").hitLife(Get<PlayerCar>("carPlayer").getLife() - 0.05f);
        Wait(0.1f);
        Assert.True(Obj("panel_Retry_Next").activeSelf);
        // Slot 1 stores the flock count, here 1.
        Assert.Equal(1, globalVariables.records[1]);

        // Also when one hit blows the car up, which leaves it no longer reporting hits.
        Play("click retry\nwait 6.7");
        Get<PlayerCar>("carPlayer").hitLife(Get<PlayerCar>("carPlayer").getLife() + 0.5f);
        Wait(0.1f);
        AssertEnded();
    }

    [Fact]
    public void BowlingEndsWhenTheCarFallsAndShowsThePinsHit()
    {
        Start("bowlingTime");
        Wait(6.5f);
        // No pin script is in the first commit: the test counts two hits as a pin would.
        Sys.bowlHit();
        Sys.bowlHit();
        // Two seconds of gas, then 2.5 s holding the gas and steering right, take the car off the
        // lane and far below it.
        Play(Gas + "\nwait 2\n" + Right + "\nwait 2.5");
        Assert.True(Car.position.y < -30);
        AssertEnded();
        // At the end, the countdown label shows the pin count instead of time.
        Assert.Equal("hitted 2 pins", Text("countDownText"));
        Assert.Equal(2, globalVariables.records[2]);
    }

    [Fact]
    public void RallyCheckpointAddsTimeAndNitroAndTheClockEndsIt()
    {
        Start("rally");
        Play("wait 6.5\n" + Gas + "\nwait 3");
        // From 40, 3 s of driving and one checkpoint worth 9 s give 46. One extra tick allows 45.
        Assert.InRange(int.Parse(Text("countDownText")), 40 - 3 + 9 - 1, 40 - 3 + 9);
        // Precision 1 compares to one decimal place.
        Assert.Equal(5, globalVariables.nitro, 1);
        // The test expects meta2 on the ground and more than 100 ahead of the car.
        Assert.Equal(0, Obj("meta2").transform.position.y);
        Assert.True(Vector3.Distance(Obj("meta2").transform.position, Car.position) > 100);
        Assert.True(Obj("container").transform.childCount > 10);
        // Coasting 46 s outlasts whatever the clock holds, so it runs out.
        Play("untouch\nwait 46");
        AssertEnded();
        Assert.Equal("0", Text("countDownText"));
        Assert.True(globalVariables.records[3] > 100);
        Assert.Equal(globalVariables.records[3] + " meters", Text("timeInfoText"));
    }

    [Fact]
    public void FootballLasts200Seconds()
    {
        Start("footballTime");
        // 6.5 + 1 + 198 = 205.5 s, which leaves 1 second of the 200-second clock. timeInfoText
        // carries the clock here.
        Play("wait 6.5\n" + Gas + "\nwait 1\nuntouch\nwait 198");
        Assert.Equal("1", Text("timeInfoText"));
        Assert.False(Obj("panel_Retry_Next").activeSelf);
        Wait(1);
        Assert.Equal("0", Text("timeInfoText"));
        Assert.True(Obj("panel_Retry_Next").activeSelf);
        // The end stops the car, which is checked through running rather than AssertEnded.
        Assert.False(Get<PlayerCar>("carPlayer").running);
    }

    [Fact]
    public void JumpingCountsEachPadOnceUntilTheCarFalls()
    {
        Start("jumpingFever");
        Play("wait 6.5\n" + Gas + "\nwait 2");
        // Two seconds of gas reach the first pad, which counts one jump and throws the car up past
        // x = 33.
        Assert.Equal("1", Text("timeInfoText"));
        Assert.True(Car.position.x > 33 && Car.position.y > 0);
        // The pad passed is spent: entering it again neither launches nor counts.
        triggerJump pad = Obj("container").transform.GetChild(0).GetChild(1).GetComponent<triggerJump>();
        Assert.True((bool)Field(pad, "touched"));
        // The trigger is invoked by hand with the car's BoxCollider, as if the car entered the pad
        // again.
        typeof(triggerJump).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pad, new object[] { Get<BoxCollider>("carPlayer") });
        Assert.Equal("1", Text("timeInfoText"));
        Play("wait 12");
        int jumps = int.Parse(Text("timeInfoText"));
        Assert.True(jumps > 1);
        Assert.True(Car.position.y < -25);
        AssertEnded();
        // Slot 5 holds the jump count.
        Assert.Equal(jumps, globalVariables.records[5]);
    }

    // The end keeps a record only when beaten; shepherd keeps its flock count (bowlHitCount),
    // the others the score the mode set (distance, pins, packed soccer score, jumps).
    [Theory]
    [InlineData("infiniteRoad", 0, false)]
    [InlineData("shepherd", 1, true)]
    [InlineData("bowlingTime", 2, false)]
    [InlineData("rally", 3, false)]
    [InlineData("footballTime", 4, false)]
    [InlineData("jumpingFever", 5, false)]
    [InlineData("infiniteRoadPlain", 8, false)]
    public void EndKeepsTheRecordOnlyWhenBeaten(string scene, int slot, bool hitCount)
    {
        Start(scene);
        miniGamesSystem s = Sys;
        // Both the score and the hit count are set each time, so only the one the mode reads
        // matters. At 3 and 4, both are below the record of 5 and leave it unchanged. At 9 and 7,
        // both beat it.
        globalVariables.records[slot] = 5;
        SetField(s, "miniGameScore", 3);
        SetField(s, "bowlHitCount", 4);
        Call(s, "OpenPanelRetryNext");
        Assert.Equal(5, globalVariables.records[slot]);
        SetField(s, "miniGameScore", 9);
        SetField(s, "bowlHitCount", 7);
        Call(s, "OpenPanelRetryNext");
        Assert.Equal(hitCount ? 7 : 9, globalVariables.records[slot]);
        // isEnded reports true after the end panel has been opened by reflection.
        Assert.True(s.isEnded());
    }

    [Fact]
    public void SoccerScorePacksPlayerTimesTenPlusBot()
    {
        Start("footballTime");
        // 3 × 10 + 1 = 31.
        Sys.setSoccerScore(3, 1);
        Assert.Equal("3 - 1", Text("countDownText"));
        Assert.Equal(31, Field(Sys, "miniGameScore"));
        // 0 × 10 + 12 = 12.
        Sys.setSoccerScore(0, 12);
        Assert.Equal(12, Field(Sys, "miniGameScore"));
    }

    // The road levels climbs, dives and banks, never heads back, and drops time items more often
    // the further the car has gone.
    [Fact]
    public void RoadGeneratorLevelsSlopesAndBanksTurnsBackAndShrinksTheItemGap()
    {
        Start("infiniteRoad");
        RoadGenerator gen = Get<RoadGenerator>("RoadGenerator");
        Transform point = gen.generationPoint, pieces = gen.piecesContainer;
        (Vector3 euler, int[] types)[] cases =
        {
            (new Vector3(-20, 0, 0), new[] { 8 }), (new Vector3(20, 0, 0), new[] { 7 }),
            (new Vector3(0, 0, 15), new[] { 10 }), (new Vector3(0, 0, -15), new[] { 9 }),
            (new Vector3(0, 120, 0), new[] { 1, 3 }), (new Vector3(0, -120, 0), new[] { 2, 4 }),
        };
        // Each case repeats six times, so any random choice among the listed pieces must stay
        // inside the list.
        foreach (var c in cases)
            for (int i = 0; i < 6; i++)
            {
                // The angles are reset before each call because generatePiece turns the generation
                // point.
                point.eulerAngles = c.euler;
                Call(gen, "generatePiece");
                Assert.Contains(c.types, t => pieces.GetChild(pieces.childCount - 1).name == "roadPiece" + t + "(Clone)");
            }
        // -20 is stored as 340. After one piece the test expects 350, which is 10 degrees nearer
        // level.
        point.eulerAngles = new Vector3(-20, 0, 0);
        Call(gen, "generatePiece");
        Assert.Equal(350, point.eulerAngles.x, 1);

        Wait(0.1f);
        foreach (var (distance, reset) in new[] { (0f, 2), (2500f, 1), (5000f, 0) })
        {
            int items = EngineLoop.Objects.Count(g => g.name == "timeItem(Clone)");
            // Each round puts the item counter at 7 and geneTime at 1, then runs one frame. That
            // frame must lay one item and reset the counter by distance: 2 at 0, 1 at 2500, 0 at
            // 5000.
            SetField(gen, "totalDistanceRunned", distance);
            SetField(gen, "countForItemSpawning", 7);
            SetField(gen, "geneTime", 1f);
            Wait(1f / 60);
            Assert.Equal(reset, Field(gen, "countForItemSpawning"));
            Assert.Equal(items + 1, EngineLoop.Objects.Count(g => g.name == "timeItem(Clone)"));
        }
    }

    // The rally road never heads back either, and mines and stones come more often with distance.
    [Fact]
    public void RallyGeneratorTurnsBackAndShrinksTheMineGap()
    {
        Start("rally");
        rallyGen gen = Get<rallyGen>("rallyGen");
        Transform point = gen.generationPoint, container = gen.container;
        // The pieces chosen for a yaw of ±120 are the mirror of the road generator's: 2 or 4 for
        // +120, 1 or 3 for -120.
        foreach (var (yaw, types) in new[] { (120f, new[] { 2, 4 }), (-120f, new[] { 1, 3 }) })
            for (int i = 0; i < 6; i++)
            {
                point.eulerAngles = new Vector3(0, yaw, 0);
                // The mine counter is put back at 5 before each piece in these cases.
                SetField(gen, "countForMine", 5);
                Call(gen, "generatePiece");
                Assert.Contains(types, t => container.GetChild(container.childCount - 1).name == "rallyPiece" + t + "(Clone)");
            }
        // With the counter at 0, the piece gets a mine or stone as its second child. The counter
        // then resets to 10 at distance 0, 7 at 3500 and 1 at 20000.
        foreach (var (distance, gap) in new[] { (0f, 10), (3500f, 7), (20000f, 1) })
        {
            SetField(gen, "totalDistanceRunned", distance);
            SetField(gen, "countForMine", 0);
            Call(gen, "generatePiece");
            Assert.Equal(gap, Field(gen, "countForMine"));
            Transform piece = container.GetChild(container.childCount - 1);
            Assert.Equal(2, piece.childCount);
            Assert.Contains(piece.GetChild(1).name, new[] { "mine(Clone)", "stone(Clone)" });
        }
    }
}
