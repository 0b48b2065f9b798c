/*
 * Plays the race scenes through the simulated engine loop and checks their outcomes. Each test
 * sets globalVariables' mode, cup, track and control selections and loads the scene named from
 * them. It then advances frames while holding touches, buttons or axes, and asserts on named scene
 * objects, UI texts and game fields. Private fields are read and written by reflection, and Drive
 * steers the player toward its next checkpoint one frame at a time. The rule tests force one
 * value, such as a lap, a placing, a record or a coin position, and check the result after a frame
 * or a direct method call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Races (scenes 0c_0t): one test per mode and per kind of play and the scenery, played from the scene's start
/// with the player's touches, buttons and the host's commands; then rule tests.
/// </summary>
public class RaceTests : GameTest
{
    /// <summary>
    /// 2.9 + 3.9 is 6.8 s, so Go leaves a tenth of a second of margin after the countdown clock
    /// ends.
    /// </summary>
    const float Go = 6.9f; // menuInGame enables raceState after 2.9 s; its clock runs 3.9 s more.

    // The base's re-run of globalVariables' static initializer leaves the fields as they were.
    static void Race(int mode, int cup = 1, int track = 1, int control = 0)
    {
        globalVariables.gameModeSelected = mode;
        globalVariables.cupSelected = cup;
        globalVariables.trackSelected = track;
        globalVariables.controlMode = control;
        // The scene name is built from the numbers: cup 1 and track 2 give "01_02", which the
        // later Scenes() assertions expect. Only single-digit values keep the two-digit form.
        Start("0" + cup + "_0" + track);
    }

    /// <summary>
    /// These helpers look the object up again on every access and never cache it. After retry or
    /// next loads a scene, they resolve the new objects.
    /// </summary>
    static PlayerCar Player { get { return Get<PlayerCar>("carPlayer"); } }
    static IA_Car Rival(int n) { return Get<IA_Car>("AI (" + n + ")"); }
    static raceState State { get { return Get<raceState>("System"); } }
    static string Text(string name) { return Get<Text>(name).text; }
    /// <summary>
    /// Only objects active in the hierarchy with exactly this name are counted, so hidden or
    /// deactivated copies are left out.
    /// </summary>
    static int Count(string name) { return EngineLoop.Objects.Count(go => go.name == name && go.activeInHierarchy); }

    /// <summary>
    /// Car 0 is the player and other numbers index State.cars, so these numbers match the entries
    /// of finalClasification. The race test treats the result as cumulative over laps: a five-lap
    /// finish reaches at least 5 * checkPointsLenght.
    /// </summary>
    static int Progress(int car) { return car == 0 ? Player.getNextWayP() : State.cars[car].GetComponent<IA_Car>().getNextWayP(); }

    /// <summary>
    /// The branch is on the object's name because the player and the rivals are different component
    /// types, each with its own getLife.
    /// </summary>
    static float Life(Transform car) { return car.name == "carPlayer" ? car.GetComponent<PlayerCar>().getLife() : car.GetComponent<IA_Car>().getLife(); }

    static T F<T>(object o, string name)
    {
        // This only finds instance fields. A wrong name makes GetField return null, so GetValue
        // throws NullReferenceException. Reading a field as the wrong type throws
        // InvalidCastException on the unboxing cast.
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    static void SetF(object o, string name, object value)
    {
        // FieldInfo.SetValue does not convert numbers, so the boxed value must match the field's
        // type exactly. SetF(p, "life", 40f) works, but passing 40 for a float field throws
        // ArgumentException.
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    /// <summary>
    /// The loops below turn seconds into frames at 60 per second, so their durations match game
    /// time only when FrameTime is 1/60.
    /// </summary>
    static void Frame() { EngineLoop.Frame(Program.FrameTime); }

    // Steers the player at its next checkpoint with the touch layout of PlayerCar.getControls (left
    // fifth: left, rest of the left half: right; right half: bottom third gas, middle third gas and
    // nitro or item), frame by frame, until done or the time is up.
    static void Drive(float seconds, Func<bool> done = null, bool boost = false, Vector3? to = null)
    {
        // done is checked before each frame, so if it is already true no frame runs. Drive(2) runs
        // at most 120 frames.
        for (int i = 0; i < seconds * 60 && !(done != null && done()); i++)
        {
            // Touches are lifted each frame so that only this frame's steering and gas set is
            // held.
            Input.LiftTouches();
            PlayerCar car = Player;
            // The next-waypoint index keeps growing across laps, so the modulo wraps it into the
            // array. With 10 checkpoints, waypoint 13 targets checkpoint 3. A given to overrides
            // this, for example to drive into a wall.
            Vector3 target = to ?? car.checkPoints[car.getNextWayP() % car.checkPoints.Length].position;
            // The target is put at the car's own height so the angle below is a pure heading,
            // unaffected by slopes.
            target.y = car.transform.position.y;
            Vector3 local = car.transform.InverseTransformPoint(target);
            // Atan2(x, z) gives the signed yaw to the target in degrees, positive to the right. A
            // target at local (1, 0, 1) gives 45, which holds the right-steer touch.
            float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            // Within ±4 degrees neither steering touch is held and the car runs straight.
            if (angle > 4) Input.HoldTouch(400, 360);
            if (angle < -4) Input.HoldTouch(100, 360);
            // Gas is always held: y 100 is plain gas, and y 360 is the nitro or item zone when
            // boost is set.
            Input.HoldTouch(1000, boost ? 360 : 100);
            Frame();
        }
        // Touches are released at the end so that later waits don't keep driving the car.
        Input.LiftTouches();
    }

    static void Until(Func<bool> done, float seconds)
    {
        // Unlike Drive, this touches no input, so whatever is held stays held while it waits.
        for (int i = 0; i < seconds * 60 && !done(); i++) Frame();
    }

    // Holds the given touches (or none) for that many seconds.
    static void Hold(float seconds, params (float x, float y)[] touches)
    {
        // Touches are lifted both before and after, so the given touches last exactly the wait and
        // nothing held earlier leaks in.
        Input.LiftTouches();
        foreach (var t in touches) Input.HoldTouch(t.x, t.y);
        Wait(seconds);
        Input.LiftTouches();
    }

    [Fact]
    public void Race_CountdownLapsPlacesMedalThenNextTrack()
    {
        // Mode 2 with the default cup and track loads "01_01".
        Race(2);
        List<string> countdown = new List<string>();
        // Each frame, a countdown text is recorded only when it differs from the last entry. Each
        // digit is therefore stored once however many frames it shows, and empty texts are
        // skipped.
        while (!Rival(5).running)
        {
            Frame();
            string t = Text("countDownText");
            if (t != "" && (countdown.Count == 0 || countdown[countdown.Count - 1] != t)) countdown.Add(t);
        }
        // Skip keeps the last three entries, so texts shown before "3" are allowed. If fewer than
        // three entries were seen, Skip returns all of them and the assertion fails.
        Assert.Equal(new[] { "3", "2", "1" }, countdown.Skip(countdown.Count - 3));
        Assert.True(Player.running && Enumerable.Range(1, 5).All(n => Rival(n).running));
        Assert.False(Get<Text>("countDownText").enabled);

        // Drive the five laps; note the lap texts and the order in which the cars stop running.
        HashSet<string> laps = new HashSet<string>();
        // Car indices are added in the order they are first seen stopped, sampled once per frame
        // inside the done callback.
        List<int> stopped = new List<int>();
        Transform[] cars = State.cars;
        Drive(120, () =>
        {
            laps.Add(Text("raceInfoText"));
            for (int i = 0; i < 6; i++)
            {
                bool running = i == 0 ? Player.running : cars[i].GetComponent<IA_Car>().running;
                if (!running && !stopped.Contains(i)) stopped.Add(i);
            }
            return !Player.running;
        });
        // The set is sorted ordinally, and "lap 1/5\n" through "lap 5/5\n" sort in lap order. The
        // assertion therefore needs exactly these five texts and no other raceInfoText during the
        // drive.
        Assert.Equal(Enumerable.Range(1, 5).Select(n => "lap " + n + "/5\n"), laps.OrderBy(s => s));
        Assert.StartsWith("FINISH", Text("countDownText"));
        int[] order = F<int[]>(State, "finalClasification");
        // The cars seen stopping first must lead finalClasification in that same order.
        Assert.Equal(stopped, order.Take(stopped.Count));
        Assert.True(Progress(order[0]) >= 5 * State.checkPointsLenght);
        Assert.All(Enumerable.Range(1, 5), n => Assert.True(Progress(n) > 3 * State.checkPointsLenght));
        // The place is 1-based. If the player is missing from the order, IndexOf gives -1, the
        // place becomes 0, and InRange fails.
        int place = Array.IndexOf(order, 0) + 1;
        Assert.InRange(place, 1, 6);

        // Three seconds later: fireworks and the medal of that place; three more: the panel.
        Wait(3.1f);
        Assert.True(Count("winPartic(Clone)") > 0); // one per car behind: checkLap runs once for each
        medal3dSprite medal = Get<medal3dSprite>("medalSprite(Clone)");
        // Slot 0 is null so that the array is indexed directly by place: place 1 is gold.
        Texture2D[] textures = { null, medal.goldTexture, medal.silverTexture, medal.bronzeTexture };
        Assert.Same(textures[place], medal.GetComponent<Renderer>().material.GetTexture("_MainTex"));
        // Mode 2 stores its medal at index mode - 1 = 1. A first place stores 3 and a third place
        // stores 1.
        Assert.Equal(4 - place, globalVariables.medals[1, 0, 0]);
        Assert.Equal(place == 1, Text("countDownText").EndsWith("new car avaliable"));
        Assert.False(Obj("panel_Retry_Next").activeSelf);
        Wait(3.1f);
        Assert.True(Obj("next").activeInHierarchy && Obj("retry").activeInHierarchy && Obj("exit").activeInHierarchy);
        // The Play script clicks the next button and then lets 0.1 s pass.
        Play("click next\nwait 0.1");
        Assert.Equal(2, globalVariables.trackSelected);
        Assert.Equal(new[] { "01_02" }, Scenes());
    }

    [Fact]
    public void TimeAttack_RecordClockTimeOverAndExit()
    {
        // Seeds record slot 1, which this test reads for cup 1, track 2.
        globalVariables.timeAttackRecords[1] = 12345;
        Race(1, 1, 2);
        Wait(Go);
        Assert.True(Enumerable.Range(1, 5).All(n => !Obj("AI (" + n + ")").activeSelf));
        // 12345 hundredths is 123.45 s, shown as 2 minutes 3.45 seconds.
        Assert.StartsWith("2:03.45\nlap 1/5", Text("raceInfoText"));
        Assert.Equal("19", Text("countDownText"));
        Drive(2);
        int passed = Player.getNextWayP();
        Assert.True(passed > 0);
        // The clock starts at 20 and has run 2.1 s: the 0.1 s margin of Go plus 2 s of driving.
        // Each checkpoint passed adds 10, so one checkpoint gives 27.9, checked to one decimal.
        Assert.Equal(20 - 2.1f + 10 * passed, F<float>(State, "timeAttackCountDown"), 1);

        // Left alone, the clock runs out: TIME OVER, the car blows up, the panel opens without next.
        Until(() => !Player.gameObject.activeSelf, 90);
        Assert.Equal("TIME OVER", Text("countDownText"));
        Assert.False(Player.gameObject.activeSelf);
        Assert.True(Count("explosion(Clone)") > 0);
        Wait(3.1f);
        Assert.True(Obj("panel_Retry_Next").activeSelf);
        Assert.False(Obj("next").activeSelf);
        // The record is left untouched because the race never finished.
        Assert.Equal(12345, globalVariables.timeAttackRecords[1]);

        // Exit shows the interstitial, whose close returns to the track list.
        Play("click exit\nwait 0.1");
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        Assert.True(Obj("panel3").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FreeWalk_QuestItemsClearTheTrack()
    {
        // Mode 9 on cup 2, track 3 loads "02_03", so next leads to "02_04".
        Race(9, 2, 3);
        Wait(Go);
        Assert.True(Enumerable.Range(1, 5).All(n => !Obj("AI (" + n + ")").activeSelf));
        Assert.Equal(0, Count("coin"));
        Assert.Equal("remaining: 5", Text("raceInfoText"));
        // Life is lowered to 50 so that the refill to 100 on picking an item is visible.
        SetF(Player, "life", 50f);
        Drive(8, () => Text("raceInfoText") == "remaining: 4");
        Assert.Equal(100f, Player.getLife());
        Assert.Equal(1, Count("pickItemParts(Clone)"));
        Drive(60, () => Text("countDownText") == "CLEARED");
        Assert.Equal("CLEARED", Text("countDownText"));
        Assert.False(Player.running);
        // Index 6 for cup 2, track 3 matches the slots used in the time-attack tests: slot 1 for
        // cup 1, track 2 and slot 5 for cup 2, track 2.
        Assert.Equal(1, globalVariables.questCompleted[6]);
        Wait(3.1f);
        Assert.True(Obj("next").activeInHierarchy);
        Play("click next\nwait 0.1");
        Assert.Equal(new[] { "02_04" }, Scenes());

        // Blown up before clearing: the panel has no next, and the gamepad cannot reach it either.
        globalVariables.controlMode = 1;
        Wait(Go);
        // 200 is more than a full life, so the car is destroyed at once.
        Player.hitLife(200);
        Wait(3.2f);
        Assert.False(Obj("next").activeSelf);
        // The gamepad script moves right and presses Submit. With next absent, the scene name must
        // stay "02_04" after the press.
        Play("axis Horizontal 1\nwait 0.1\naxis Horizontal 0\nwait 0.35\npress Submit\nwait 0.05\nrelease Submit\nwait 0.1");
        Assert.Equal(new[] { "02_04" }, Scenes());
    }

    [Fact]
    public void Battle_CoinsGiveItemsThatPlayerAndRivalsUse()
    {
        Race(3);
        Wait(Go);
        GameObject button = Obj("itemButton");
        Assert.False(Obj("nitroPanel").activeSelf || Obj("nitroButton").activeSelf || button.activeSelf);
        Assert.Equal("Canvas", button.transform.parent.name);

        // The player, the rivals held a moment on the grid, drives into the first coin row.
        for (int n = 1; n <= 5; n++) Rival(n).running = false;
        Drive(5, () => Player.GetPlayerItem() > 0);
        int mine = Player.GetPlayerItem();
        Assert.InRange(mine, 1, 8);
        // One frame passes so the item button can show before it is checked.
        Frame();
        Assert.True(button.activeSelf);
        // itemSprites is zero-based, so item n uses sprite n - 1.
        Assert.Same(State.itemSprites[mine - 1], button.GetComponent<Image>().sprite);

        // The middle of the right half uses it; the button goes.
        Hold(0.1f, (1000, 360));
        Assert.Equal(0, Player.GetPlayerItem());
        Assert.False(button.activeSelf);

        // The rivals, let go, pick items from the coins and spend them.
        for (int n = 1; n <= 5; n++) Rival(n).running = true;
        int[] held = new int[6];
        bool rivalUsed = false;
        Drive(30, () =>
        {
            for (int n = 1; n <= 5; n++)
            {
                int item = F<int>(Rival(n), "itemType");
                // A rival counts as having spent an item when its item goes from nonzero in the
                // previous frame to 0 now. held keeps the previous frame's values, and index 0 is
                // unused.
                rivalUsed |= held[n] > 0 && item == 0;
                held[n] = item;
            }
            return rivalUsed;
        });
        Assert.True(rivalUsed);
    }

    // A battle scene whose start is held back: the cars stay on the grid, the player takes input.
    static void HeldGrid()
    {
        Race(3);
        // A large timer value keeps the automatic start from firing during the test, while setting
        // running lets the player act.
        SetF(Get<menuInGame>("System"), "automaticGoTimer", 1000f);
        Wait(0.5f);
        Player.running = true;
    }

    static GameObject Drop(GameObject prefab, Vector3 at, Quaternion rotation = default)
    {
        // Instantiate appends "(Clone)" to the copy's name, which is what the Obj and Count
        // lookups search for.
        return UnityEngine.Object.Instantiate(prefab, at, rotation);
    }

    [Fact]
    public void Battle_EachOfTheEightItems()
    {
        HeldGrid();
        PlayerCar p = Player;
        // Names are indexed by item - 1. Items 4 and 8 have no spawned object to look up.
        string[] spawned = { "glue(Clone)", "mine(Clone)", "misil(Clone)", null, "oil(Clone)", "shield(Clone)", "machineGun(Clone)", null };
        for (int item = 1; item <= 8; item++)
        {
            // Life is reset to 40 before each item. Item 8 must refill it to 100, and every other
            // item must leave it at 40.
            SetF(p, "life", 40f);
            SetF(p, "itemType", item);
            // The touch is held for one frame in the item zone.
            Hold(1 / 60f, (1000, 360));
            Assert.Equal(0, p.GetPlayerItem());
            if (spawned[item - 1] != null) Assert.NotNull(Obj(spawned[item - 1]));
            Assert.Equal(item == 8 ? 100f : 40f, p.getLife());
        }
        Assert.Equal(p.transform, Obj("shield(Clone)").transform.parent);
        Assert.Equal(p.transform, Obj("machineGun(Clone)").transform.parent);
        Assert.Equal(9f, F<float>(p, "shieldTime"), 0);
        // One of the eight items leaves turboTime between 2.9 and 3.
        Assert.InRange(F<float>(p, "turboTime"), 2.9f, 3f);
        Assert.Equal(0f, Obj("glue(Clone)").transform.position.y, 2);
    }

    [Fact]
    public void Weapons_ArmingAndShieldGuards()
    {
        HeldGrid();
        PlayerCar p = Player;
        Vector3 aside = new Vector3(0, 0, -40);
        SetF(Rival(3), "shieldTime", 30f);

        // Mines: one dropped on a car never fires; armed ones blow up the first car, shield or not.
        GameObject under = Drop(p.mine, Rival(4).transform.position);
        // Armed and shielded mines are dropped away from the cars and 5 units apart, so nothing
        // touches them during the 1 s wait.
        GameObject armed = Drop(p.mine, aside), shielded = Drop(p.mine, aside + Vector3.right * 5);
        Wait(1);
        armed.transform.position = Rival(5).transform.position;
        shielded.transform.position = Rival(3).transform.position;
        Wait(0.1f);
        // Destroyed Unity objects test false. The mine under rival 4 survives, while the two moved
        // mines are gone.
        Assert.True(under && !armed && !shielded);
        // Rival 4, with a mine dropped on it, and rival 3, shielded, keep 100. Rival 5 loses 12.
        Assert.Equal(new[] { 100f, 100f, 88f }, new[] { 3, 4, 5 }.Select(n => Rival(n).getLife()));

        // Glue and oil act only once armed (0.8 s): glue while a car stays in it, oil as one enters.
        GameObject glue = Drop(p.glue, Rival(4).transform.position + Vector3.up);
        // This oil lands on rival 1 before it is armed, so rival 1's oilTime rounds to 0 below.
        Drop(p.oil, Rival(1).transform.position);
        GameObject oil = Drop(p.oil, aside);
        Frame();
        SetF(Rival(4), "_velocity", Vector3.forward * 0.1f);
        Frame();
        // Before arming, the glue leaves a forward velocity of 0.1 above 0.08 after a frame.
        Assert.True(F<Vector3>(Rival(4), "_velocity").z > 0.08f);
        Wait(1);
        // After the 0.8 s arming time, the glue and the unused oil are moved onto rival 4.
        glue.transform.position = oil.transform.position = Rival(4).transform.position;
        Frame();
        SetF(Rival(4), "_velocity", Vector3.forward * 0.1f);
        Frame();
        // Armed glue now cuts the same 0.1 forward velocity below 0.06 in one frame.
        Assert.True(F<Vector3>(Rival(4), "_velocity").z < 0.06f);
        Assert.Equal(new[] { 0f, 2f }, new[] { 1, 4 }.Select(n => (float)Math.Round(F<float>(Rival(n), "oilTime"))));
        UnityEngine.Object.Destroy(glue);

        // Machine guns fire after 3 s, 31 shots of 2 life (one each 9 frames), unless the car hit
        // is shielded.
        foreach (Component shooter in new Component[] { p, Rival(1) })
        {
            Transform t = shooter.transform;
            // Each gun sits 0.4 above and 1 ahead of its shooter and is parented to it, so it
            // turns with the car.
            Drop(p.machineGun, t.position + t.up * 0.4f + t.forward, t.rotation).transform.parent = t;
        }
        Wait(2.9f);
        Assert.Equal(100f, Rival(2).getLife());
        Wait(5);
        // 31 shots at one per 9 frames span 279 frames, about 4.65 s at 60 per second. Starting at
        // 3 s, they end by 7.65 s, inside the 7.9 s waited. 31 * 2 is 62 life.
        Assert.Equal(100f - 31 * 2, Rival(2).getLife(), 1);
        Assert.Equal(100f, Rival(3).getLife());
        Assert.Null(Obj("machineGun(Clone)"));

        // A shield bounces cars 1.2 to 3 away, then goes after 9 s.
        float life = Rival(4).getLife();
        // The shield is dropped 2 units from rival 4, inside the 1.2 to 3 range. One frame costs
        // rival 4 three life, and shielded rival 3 stays at 100.
        Drop(p.shield, Rival(4).transform.position + Vector3.right * 2);
        Frame();
        Assert.Equal(life - 3, Rival(4).getLife());
        Assert.Equal(100f, Rival(3).getLife());
        Wait(9);
        Assert.Null(Obj("shield(Clone)"));

        // A missile follows the waypoints; past its first half second it homes on a car ahead of
        // its nose (a rival alone on the back straight) and blows it up within 1.1.
        Vector3 bend = p.checkPoints[4].position;
        // The missile starts 1 above checkpoint 4, facing along -x.
        GameObject missile = Drop(p.misil, bend + Vector3.up, Quaternion.LookRotation(-Vector3.right));
        int first = missile.GetComponent<IA_Misil>().nextWayPointNumber;
        Wait(0.5f);
        Assert.NotEqual(first, missile.GetComponent<IA_Misil>().nextWayPointNumber);
        UnityEngine.Object.Destroy(missile);
        Transform lone = Rival(1).transform, back = p.checkPoints[7];
        // Rival 1 is placed 14 ahead of checkpoint 7 along that checkpoint's forward, facing the
        // same way.
        lone.position = back.position + back.forward * 14;
        lone.rotation = back.rotation;
        Wait(0.5f);
        float[] before = State.cars.Select(c => Life(c)).ToArray();
        // The missile starts 12 behind the rival with the same heading, so the rival is ahead of
        // its nose.
        missile = Drop(p.misil, lone.position - lone.forward * 12, lone.rotation);
        SetF(missile.GetComponent<IA_Misil>(), "lifeTime", 0.5f);
        Until(() => !missile, 0.5f);
        Assert.False(missile);
        // Life lost per car is taken in State.cars order. Only the car at index 1 may lose 12 or
        // more.
        float[] lost = before.Zip(State.cars.Select(c => Life(c)), (x, y) => x - y).ToArray();
        Assert.Equal(12f, lost[1]);
        Assert.Single(lost, d => d >= 12);
    }

    // The player's inputs in each control mode: steer -1/0/1, gas, nitro (touch, gamepad, tilt).
    static void Controls(int mode, int steer, bool gas, bool nitro = false, bool brake = false)
    {
        Input.LiftTouches();
        // The touches and all three buttons are cleared on each call so inputs from the previous
        // call don't stack.
        foreach (string b in new[] { "Gamepad_Button_0", "Gamepad_Button_1", "Gamepad_Button_2" }) Input.ReleaseButton(b);
        // Gamepad mode uses button 0 for gas, 2 for nitro and 1 for brake, and it returns before
        // any touch or tilt is set.
        if (mode == 1)
        {
            Input.SetAxis("Horizontal", steer);
            if (gas) Input.HoldButton("Gamepad_Button_0");
            if (nitro) Input.HoldButton("Gamepad_Button_2");
            if (brake) Input.HoldButton("Gamepad_Button_1");
            return;
        }
        // Touch steering is held only in mode 0. Tilt is set in both touch and tilt modes: steer 1
        // pitches the attitude to 100 degrees and -1 to 80.
        if (mode == 0 && steer != 0) Input.HoldTouch(steer < 0 ? 100 : 400, 360);
        Input.gyro.attitude = Quaternion.Euler(90 + 10 * steer, 0, 0);
        // The nitro touch replaces the gas touch, and these modes have no brake input.
        if (gas || nitro) Input.HoldTouch(1000, nitro ? 360 : 100);
    }

    static float Heading() { return Player.transform.eulerAngles.y; }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void Driving_GasSteeringNitroInEachControlMode(int mode)
    {
        Race(1, 1, 1, mode);
        Wait(Go);
        // Nitro needs more than 3 and drains 6 a second.
        globalVariables.nitro = 3;
        Controls(mode, 0, true, true);
        Wait(0.5f);
        Assert.Equal(3, globalVariables.nitro);
        Assert.False(F<float>(Player, "turboTime") > 0);
        globalVariables.nitro = 50;
        Wait(1);
        // 1 s at 6 a second takes 50 down to 44.
        Assert.Equal(44, globalVariables.nitro, 0);
        Assert.True(F<float>(Player, "turboTime") > 0.1f);
        Controls(mode, 0, false);
        Wait(2);
        Vector3 start = Player.transform.position;
        Controls(mode, 1, true);
        Wait(0.7f);
        Assert.InRange(Heading(), 10, 120);
        float right = Heading();
        Controls(mode, -1, true);
        Wait(1);
        // The heading difference is normalized to -180..180. For right = 350 and a heading of 330,
        // (330 - 350 + 540) % 360 - 180 is -20, a 20 degree left turn. The +540 keeps the %
        // operand positive.
        Assert.True((Heading() - right + 540) % 360 - 180 < -10);
        Assert.True(Vector3.Distance(start, Player.transform.position) > 5);

        if (mode == 1)
        {
            // B brakes, then backs up; C key and the camera button change the camera.
            Controls(mode, 0, false, false, true);
            Wait(3);
            // Backing up shows as a velocity pointing against the car's forward.
            Assert.True(Vector3.Dot(F<Vector3>(Player, "_velocity"), Player.transform.forward) < 0);
            Play("key C\nwait 0.1\npress Gamepad_Button_3\nwait 0.1");
            Assert.Equal(2, globalVariables.cameraModeSelected);
        }
        Controls(mode, 0, false);
    }

    [Fact]
    public void Driving_OffTrackWallsExplosionCameraAndPause()
    {
        Race(1);
        Wait(Go);
        // Off the track (the grass infield) life drains and the life bar shows.
        Hold(0.5f, (100, 360), (1000, 100));
        Hold(1, (1000, 100));
        Assert.Equal("grass", HitBelow());
        // A drain of more than 0.1 but at most 2 life over that time is accepted.
        Assert.InRange(Player.getLife(), 98, 99.9f);
        Assert.True(Get<Image>("lifeCount").enabled);

        // The camera button cycles four modes; the hood view hides the body.
        for (int m = 1; m <= 4; m++)
        {
            Play("click camera\nwait 0.1");
            // Four clicks cycle modes 1, 2, 3 and back to 0.
            Assert.Equal(m % 4, globalVariables.cameraModeSelected);
            Assert.Equal(m != 3, Obj("carrocerias").activeSelf);
            float d = Vector3.Distance(Obj("CameraContainer").transform.position, Player.transform.position);
            // Modes 0 and 1 keep the camera more than 5 away from the car, and modes 2 and 3 keep
            // it within 2.
            Assert.True(m % 4 < 2 ? d > 5 : d < 2);
        }

        // Pause freezes the clock (the car only coasts out) and shows the exit; a second press resumes.
        Play("click pause\nwait 1");
        Vector3 at = Player.transform.position;
        string clock = Text("timeInfoText");
        Play("touch 1000 100\nwait 1");
        // Gas held while paused may move the car less than 0.5, and the clock text must not
        // change.
        Assert.True(Vector3.Distance(at, Player.transform.position) < 0.5f && clock == Text("timeInfoText"));
        Assert.True(Obj("panelPause").activeSelf && Obj("buttonExit").activeSelf && Time.timeScale == 0);
        Play("click pause\nwait 0.5\nuntouch");
        Assert.True(Time.timeScale == 1 && !Obj("buttonExit").activeSelf && clock != Text("timeInfoText"));

        // Into the right wall: sparks and lost life until the car blows up; the panel follows.
        Drive(5, () => Count("sparcks(Clone)") > 0, false, new Vector3(100, 0, 0));
        Assert.True(Player.isHitted());
        Drive(30, () => !Player.gameObject.activeSelf, false, new Vector3(100, 0, 0));
        Assert.True(Player.getLife() < 0);
        Assert.True(Count("explosion(Clone)") > 0);
        // The wheel colliders stay enabled after the explosion.
        Assert.True(Obj("wheelFR").GetComponent<Collider>().enabled);
        Wait(3.1f);
        Assert.True(Obj("panel_Retry_Next").activeSelf);
        Play("click retry\nwait 0.1");
        // The player is looked up again in the scene that retry loaded, and its life is full.
        Assert.True(Get<PlayerCar>("carPlayer").getLife() == 100);
    }

    static string HitBelow()
    {
        // The ray starts 1 above the car and reaches 5 down. The mask skips layers 2 (Unity's
        // Ignore Raycast) and 10.
        Physics.Raycast(Player.transform.position + Vector3.up, -Vector3.up, out RaycastHit hit, 5, ~((1 << 2) | (1 << 10)));
        return hit.collider == null ? null : hit.collider.name;
    }

    [Fact]
    public void TrackItems_CoinTurboJumpBushAndRespawn()
    {
        Race(1);
        Wait(Go);
        // Coins are captured up front because a taken coin is moved below y -900, not destroyed.
        List<GameObject> coins = EngineLoop.Objects.Where(go => go.name == "coin").ToList();
        int bushes = Count("bush");
        float nitro = 0, turbo = 0, high = 0, hiddenAt = -1, backAt = -1;
        GameObject taken = null;
        Drive(30, () =>
        {
            // The first rise in nitro marks a coin taken, and that coin is found by its position
            // below -900.
            if (globalVariables.nitro > nitro && taken == null)
            {
                taken = coins.First(c => c.transform.position.y < -900);
                hiddenAt = Time.time;
            }
            // The coin counts as back once it is above y 0 again.
            if (taken != null && backAt < 0 && taken.transform.position.y > 0) backAt = Time.time;
            nitro = Math.Max(nitro, globalVariables.nitro);
            turbo = Math.Max(turbo, F<float>(Player, "turboTime"));
            high = Math.Max(high, Player.transform.position.y);
            // The drive stops after one lap's worth of checkpoints.
            return Player.getNextWayP() >= Player.checkPoints.Length;
        });
        // Each coin gives 10 nitro, so the gauge peaks at 10, or at 20 if two coins were taken.
        Assert.Equal(10f * (nitro > 10 ? 2 : 1), nitro, 0);
        // The taken coin comes back 4 s after it was hidden, checked to one decimal.
        Assert.Equal(4, backAt - hiddenAt, 1);
        Assert.InRange(turbo, 2.9f, 3f);
        Assert.True(high > 1.5f); // the jump pad launches the car
        Assert.Equal(bushes - 2, Count("bush"));
        Assert.Equal(2, Count("hojas(Clone)"));

        // Straight on off the far end: the respawn trigger puts the car back on the last checkpoint.
        float life = Player.getLife();
        // The car drives straight toward z 1000 at its current x until it has lost more than 14
        // life.
        Drive(10, () => Player.getLife() < life - 14, false, new Vector3(Player.transform.position.x, 0, 1000));
        Assert.Equal(life - 15, Player.getLife(), 0);
        int n = Player.checkPoints.Length;
        // Adding n before the modulo keeps the previous checkpoint's index non-negative when the
        // next index is 0.
        Transform last = Player.checkPoints[(Player.getNextWayP() + n - 1) % n];
        Assert.True(Vector3.Distance(last.position + Vector3.up, Player.transform.position) < 0.5f);
        Assert.Equal(last.eulerAngles.y, Heading(), 0);
    }

    [Fact]
    public void Scenery_WindmillZeppelinRobotSoldierAndMedal()
    {
        Race(2);
        Transform robot = Obj("Roboto").transform, soldier = Obj("toySoldier").transform;
        bool moved = false;
        // moved accumulates over frames, and the loop also waits until Time.time passes Go, so
        // both conditions must hold before it stops.
        Until(() => (moved |= Obj("armR").transform.rotation.eulerAngles != robot.eulerAngles || Obj("body").transform.eulerAngles != robot.eulerAngles) && Time.time > Go, 20);
        Assert.True(moved);
        // The windmill turns 30 degrees a second about z from scene time 0. The zeppelin below
        // turns 10 degrees a second about y.
        Assert.Equal(30 * Time.time % 360, Obj("windmill").transform.eulerAngles.z, 0);
        Transform zeppelin = Obj("zeppelin").transform;
        Assert.Equal(10 * Time.time % 360, zeppelin.eulerAngles.y, 0);
        Assert.True(zeppelin.position.magnitude > 40 && zeppelin.position.y == 40);

        // The pack runs over the soldier: it lies flat while touched and stands 3 s after.
        Until(() => soldier.eulerAngles.x == 90, 20);
        Assert.Equal(90, soldier.eulerAngles.x);
        // While the soldier lies flat, its first child sits 0.6 lower.
        Assert.Equal(soldier.position.y - 0.6f, soldier.GetChild(0).position.y, 3);
        float flat = Time.time;
        Until(() => soldier.eulerAngles.x == 0, 20);
        Assert.True(Time.time - flat >= 3);
        Assert.Equal(soldier.position, soldier.GetChild(0).position);

        // The medal grows over 2 s, 1.6 in front of the camera, with its texture.
        medal3dSprite medal = Drop(State.medalSprite, Vector3.zero).GetComponent<medal3dSprite>();
        medal.setMedal(2);
        Wait(1);
        Assert.Same(medal.silverTexture, medal.GetComponent<Renderer>().material.GetTexture("_MainTex"));
        // The scale reads 0.25 at 1 s and 0.5 at 2 s, so it grows linearly.
        Assert.Equal(0.25f, medal.transform.localScale.x, 1);
        Wait(1.1f);
        Assert.Equal(0.5f, medal.transform.localScale.x, 1);
        Transform cam = Obj("CameraContainer").transform;
        Assert.Equal(cam.position + cam.GetChild(0).forward * 1.6f, medal.transform.position);
    }

    // Rule tests.

    [Theory]
    [InlineData(2, 1, 0, 3, true)]
    [InlineData(2, 2, 0, 2, false)]
    [InlineData(2, 3, 0, 1, false)]
    [InlineData(2, 4, 0, 0, false)]
    [InlineData(2, 3, 2, 2, false)]
    [InlineData(2, 1, 3, 3, false)]
    [InlineData(3, 2, 1, 2, false)]
    [InlineData(1, 6, 1, 3, false)]
    public void Medals_ByPlaceRaisedOnlyGoldInTimeAttack(int mode, int place, int stored, int medal, bool newCar)
    {
        // Each row is mode, place, stored medal, expected medal and expected new-car text. For
        // example, mode 2 with place 3 and a stored 2 keeps 2, so a lower result never lowers the
        // medal.
        globalVariables.medals[mode - 1, 0, 0] = stored;
        Race(mode);
        Wait(0.5f);
        List<int> order = new List<int> { 1, 2, 3, 4, 5 };
        // The player, car 0, is inserted among rivals 1..5 at its place. Place 3 gives {1, 2, 0,
        // 3, 4, 5}.
        order.Insert(place - 1, 0);
        SetF(State, "finalClasification", order.ToArray());
        // The private method is invoked directly, so no race needs to be driven.
        typeof(raceState).GetMethod("instanciarFuegosArtificiales", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(State, null);
        Assert.Equal(medal, globalVariables.medals[mode - 1, 0, 0]);
        Assert.Equal(newCar, Text("countDownText").Contains("new car avaliable"));
        medal3dSprite sprite = Obj("medalSprite(Clone)")?.GetComponent<medal3dSprite>();
        Texture2D[] textures = sprite == null ? null : new[] { sprite.goldTexture, sprite.silverTexture, sprite.bronzeTexture };
        // Gold, silver and bronze map to 1, 2 and 3, and a missing sprite maps to 4. Mode 2 place
        // 4 therefore expects no sprite, and time attack always expects gold.
        Assert.Equal(mode == 1 ? 1 : place, sprite == null ? 4 : Array.IndexOf(textures, sprite.GetComponent<Renderer>().material.GetTexture("_MainTex")) + 1);
    }

    [Fact]
    public void Laps_FromWaypointProgressAndFirstPastTheLastLapEnds()
    {
        Race(2);
        Wait(Go);
        int n = State.checkPointsLenght;
        foreach (int lap in new[] { 0, 1, 4 })
        {
            SetF(Player, "lap", lap);
            Frame();
            // A lap field of n shows "lap n+1/5".
            Assert.Equal("lap " + (lap + 1) + "/5\n", Text("raceInfoText"));
        }
        Assert.Equal("", Text("countDownText"));
        SetF(Player, "lap", 5);
        Frame();
        // At lap 5 the text stays "lap 5/5", and FINISH appears.
        Assert.Equal("lap 5/5\n", Text("raceInfoText"));
        Assert.Equal("FINISH", Text("countDownText"));
        Assert.False(Player.running);
        SetF(Rival(3), "lap", 5);
        Frame();
        Assert.False(Rival(3).running);
        // The player and rival 3 fill the first two slots, and the unfilled slots hold -1.
        Assert.Equal(new[] { 0, 3, -1 }, F<int[]>(State, "finalClasification").Take(3));
    }

    [Fact]
    public void RivalsEaseOffTheGasAlikeInLeftAndRightBends()
    {
        Race(2);
        Wait(Go);
        IA_Car rival = Rival(1);
        Transform waypoint = rival.wayPoints[F<int>(rival, "nextWayPointNumber")];
        float[] thrust = new float[2];
        for (int side = 0; side < 2; side++)
        {
            // The waypoint 12 degrees to the right, then to the left: past the dead angle, short of
            // the thrust limit.
            Vector3 to = waypoint.position - rival.transform.position;
            // Turning the car by -12 degrees puts the waypoint 12 degrees to its right, and +12
            // puts it to the left.
            rival.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z)) * Quaternion.Euler(0, side == 0 ? -12 : 12, 0);
            // The thrust is reset to -0.3 before each side so both sides start from the same
            // value.
            SetF(rival, "thurstPower", -0.3f);
            Frame();
            thrust[side] = F<float>(rival, "thurstPower");
        }
        Assert.True(thrust[1] > -0.3f);
        Assert.Equal(thrust[0], thrust[1], 4);
    }

    [Theory]
    [InlineData(0, "", false)]
    [InlineData(12345, "2:03.45", true)]
    [InlineData(6005, "1:00.05", true)]
    [InlineData(3, "0:00.03", false)]
    public void TimeAttack_RecordKeptWhenBeatenAndShownAsMinutes(int stored, string shown, bool beaten)
    {
        globalVariables.timeAttackRecords[5] = stored;
        Race(1, 2, 2);
        Wait(0.1f);
        Assert.Equal(shown, Text("raceInfoText"));
        Wait(Go);
        SetF(Player, "lap", 5);
        Frame();
        // The race time is taken in hundredths, truncated.
        int time = (int)(State.getRaceTime() * 100);
        Assert.StartsWith("FINISH\n0:00.", Text("countDownText"));
        // The record takes the new time when it is beaten or when none was stored (0). A stored 3
        // hundredths cannot be beaten.
        Assert.Equal(beaten || stored == 0 ? time : stored, globalVariables.timeAttackRecords[5]);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(9)]
    public void Coins_GiveNitroInModesOneTwoItemsInThree(int mode)
    {
        Race(mode);
        SetF(Get<menuInGame>("System"), "automaticGoTimer", 1000f);
        Wait(0.5f);
        List<GameObject> coins = EngineLoop.Objects.Where(go => go.name == "coin").ToList();
        // The race modes have six coins, and free walk has none.
        Assert.Equal(mode == 9 ? 0 : 6, coins.Count);
        if (mode == 9) return;
        // One coin is put on the player and one on rival 1, so a single frame triggers both
        // pickups.
        coins[0].transform.position = Player.transform.position;
        coins[1].transform.position = Obj("AI (1)").transform.position;
        Frame();
        Assert.Equal(mode < 3 ? 10 : 0, globalVariables.nitro);
        // Sign is used so that any item from 1 to 8 counts.
        Assert.Equal(mode == 3 ? 1 : 0, Math.Sign(Player.GetPlayerItem()));
        Assert.True(coins[0].transform.position.y < -900);
        // Time attack has no active rivals, so the rival checks end here.
        if (mode == 1) return;
        // After the coin, rival 1 holds 95 nitro in mode 2 and 90 in mode 3.
        Assert.Equal(mode < 3 ? 95f : 90f, F<float>(Rival(1), "nitro"));
        Assert.Equal(mode == 3 ? 1 : 0, Math.Sign(F<int>(Rival(1), "itemType")));
    }
}
