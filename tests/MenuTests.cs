/*
 * Drives the splash and the menu with the host's input commands and checks what the player sees:
 * panels, locks, labels, colours, the selected car and the loaded scenes. Each test sets
 * globalVariables before starting a scene, because the checks show the menu reading them as it
 * builds. Then it plays clicks, touches, stick moves and button presses with waits between them,
 * so frames run and the menu reacts. Helpers turn a medal count or a gamepad gesture into those
 * commands. The last test writes the prefs file by hand to check what loading and saving keep.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The splash and the menu, played through the host's scenes.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The gamepad-selected menu button turns green and the others go back to white, as
    /// GamepadNavigation checks.
    /// </summary>
    static readonly Color Green = new Color(0, 1, 0, 1), White = new Color(1, 1, 1, 1);

    static menuSelect Menu { get { return Get<menuSelect>("System"); } }

    // The active object of that name (several panels have a "back").
    static GameObject Active(string name) { return GameObject.Find(name); }

    static bool Open(string name) { return Active(name).GetComponent<Button>().interactable; }

    static string Label(string name) { return Get<Text>(name).text; }

    /// <summary>
    /// Sets gold (3) in mode index 1, filling four tracks per cup in order. For example, i = 5 sets
    /// cup 1, track 1, since 5 / 4 = 1 and 5 % 4 = 1.
    /// </summary>
    static void Gold(int count)
    {
        for (int i = 0; i < count; i++) globalVariables.medals[1, i / 4, i % 4] = 3;
    }

    // Opens the menu and leaves the title with a touch.
    static void Menu0()
    {
        Start("Select_Menu");
        Play("wait 0.05\ntouch 600 300\nwait 0.05\nuntouch");
    }

    /// <summary>
    /// Holds the axis for 0.1 s, centres it, then waits 0.35 s, so each call moves the selection
    /// one step.
    /// </summary>
    static void Stick(string axis, int value) { Play("axis " + axis + " " + value + "\nwait 0.1\naxis " + axis + " 0\nwait 0.35"); }

    /// <summary>
    /// Waits 0.35 s after the release so the next gesture is not merged with this one.
    /// </summary>
    static void Confirm(string button = "Submit") { Play("press " + button + "\nwait 0.05\nrelease " + button + "\nwait 0.35"); }

    [Fact]
    public void SplashSlidesThenLoadsTheMenu()
    {
        Start("Logo");
        Wait(1);
        // After one second the splash cube is at x ≈ 2, checked to one decimal place.
        Assert.Equal(2f, Obj("cube").transform.position.x, 1);
        Assert.Equal(new[] { "Logo" }, Scenes());
        // At half speed the menu still loads within five more seconds, and timeScale is back to 1
        // once it has.
        Time.timeScale = 0.5f;
        Wait(5);
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("touch 10 10")]
    [InlineData("mouse")]
    [InlineData("press Submit")]
    [InlineData("press Gamepad_Button_0")]
    public void SplashSkipsOnAnyInput(string command)
    {
        Start("Logo");
        Time.timeScale = 0.5f;
        // The 0.1 s wait lets the splash run before the input, and the 0.05 s wait lets the skip
        // load the menu.
        Play("wait 0.1\n" + command + "\nwait 0.05");
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SecondRunSeesWhatTheFirstSaved()
    {
        Start("Logo");
        Wait(0.1f);
        globalVariables.medals[1, 2, 3] = 2;
        globalVariables.records[5] = 7;
        globalVariables.timeAttackRecords[9] = 4321;
        globalVariables.questCompleted[4] = 1;
        globalVariables.ghostPos[0, 1].Add(new Vector3(1, 2, 3));
        globalVariables.ghostRot[0, 1].Add(new Vector3(0, 90, 0));
        globalVariables.musicPath = "song.ogg";
        globalVariables.controlMode = 2;
        globalVariables.nitro = 12.5f;
        Wait(2.5f);
        // medals[1, 2, 3] is saved as medal_mode1_cup2_track3, with the three indices in order.
        Assert.Contains("int medal_mode1_cup2_track3 2", File.ReadAllLines(prefsFile));

        // A new run of the program: fresh globals, the store read again from the file.
        GlobalDefaults.Restore();
        PlayerPrefs.FilePath = prefsFile;
        Start("Logo");
        Wait(0.05f);
        Assert.Equal(2, globalVariables.medals[1, 2, 3]);
        Assert.Equal(7, globalVariables.records[5]);
        Assert.Equal(4321, globalVariables.timeAttackRecords[9]);
        Assert.Equal(1, globalVariables.questCompleted[4]);
        Assert.Equal(new Vector3(1, 2, 3), globalVariables.ghostPos[0, 1].Single());
        Assert.Equal(new Vector3(0, 90, 0), globalVariables.ghostRot[0, 1].Single());
        Assert.Equal("song.ogg", globalVariables.musicPath);
        Assert.Equal(2, globalVariables.controlMode);
        Assert.Equal(12.5f, globalVariables.nitro);
    }

    [Fact]
    public void TitleThenStartMenuWithGoldLocks()
    {
        Gold(2);
        globalVariables.nitro = 20;
        globalVariables.musicActive = false;
        Start("Select_Menu");
        Wait(0.05f);
        // The title shows first, and the start panel opens only after an input.
        Assert.False(Menu.panelStart.activeSelf);
        Play("press Gamepad_Button_0\nwait 0.05");
        Assert.True(Menu.panelStart.activeSelf);
        Assert.True(Open("race") && Open("timeAttack") && Open("challenges"));
        Assert.False(Open("battle") || Open("freeWalk"));
        // The locked labels are the inverse of the open flags of start buttons 1, 2, 3 and 5. With
        // two gold medals those flags are open, locked, open, locked.
        Assert.Equal(new[] { false, true, false, true }, Menu.lockedText.Select(t => t.activeSelf));
        // 20 nitro shows as a bar width of 40.
        Assert.Equal(40f, Menu.nitroCount.rectTransform.sizeDelta.x);
        Assert.Equal("Music Off", Label("musicOnOffText"));
        Assert.Equal("Shadows On", Label("shadowsOnOffText"));
        Assert.Equal("TOUCH MODE", Label("textControlModeSelected"));
    }

    [Fact]
    public void ModeCupAndTrack()
    {
        globalVariables.medals[1, 0, 0] = 3;
        globalVariables.medals[1, 0, 1] = 2;
        globalVariables.medals[1, 0, 2] = 1;
        globalVariables.medals[1, 0, 3] = 1;
        Menu0();
        Play("click race\nclick cup1");
        Assert.Equal("Race Mode\nSelect Cup", Label("modeSelectedText"));
        Assert.Equal("CUP 1\nRace Mode\nSelect Race", Label("cupSelectedText"));
        // A medal value of 2 shows texture 1. Value 1 shows texture 0 in CupsAndTracksOpenInOrder.
        Assert.Same(Menu.medalTextures[1], Menu.medalImage2.texture);
        Assert.True(Menu.medalImage4.enabled);
        // The championship button shows here because all four tracks of cup 1 have medals. With
        // two of four in CupsAndTracksOpenInOrder it stays hidden.
        Assert.True(Active("championship") != null);
        Play("click back\nclick cup2");
        // Cup 2's first track button shows sprite 4, that is cup index 1 times four plus track 0.
        Assert.Same(Menu.trackSprites[4], Menu.botonesMenuSelectRace[0].sprite);
        // Track 2 is locked because no medal was set for cup 2, track 1.
        Assert.False(Open("track2"));
        Play("click track1\nwait 0.05");
        // The race loads as a Single load, so the menu is gone and only 02_01 remains.
        Assert.Equal(new[] { "02_01" }, Scenes());

        // Back from a race: the track list of the same cup and mode.
        globalVariables.exitingFromTrack = true;
        Start("Select_Menu");
        Wait(0.05f);
        // exitingFromTrack brings the menu back on the track list of the last cup and mode, rather
        // than the title.
        Assert.True(Menu.panel3.activeSelf);
        Assert.Equal("CUP 2\nRace Mode\nSelect Race", Label("cupSelectedText"));
        Play("click back\nclick back");
        Assert.True(Menu.panelStart.activeSelf);
    }

    [Fact]
    public void CarSelection()
    {
        Gold(1);
        Menu0();
        Play("click cars\nclick previous");
        // Previous from car 0 wraps to car 22, the last one.
        Assert.Equal(22, globalVariables.carSelected);
        Assert.Equal("car 22", Label("carNameText"));
        Play("click next\nclick next\nclick next\nclick next\nclick next");
        // One gold medal leaves cars 0 to 3 open. Five clicks go 22, 0, 1, 2, 3, 4 and stop on the
        // first locked car.
        Assert.Equal(4, globalVariables.carSelected);
        Assert.True(Obj("lockImage").activeSelf && Obj("buttonVideo4Car").activeSelf);
        // Only the selected car's body, out of the 23, is active.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 23).Where(i => Obj("body" + i).activeSelf));
        Play("click next");
        Assert.False(Obj("tyre").activeSelf);
        Play("click back");
        // Back from a locked car selects the last open one, car 3 with one gold medal, and shows
        // its body and tyre again.
        Assert.Equal(3, globalVariables.carSelected);
        Assert.True(Obj("tyre").activeSelf);
        Assert.True(Obj("body3").activeSelf);
    }

    [Fact]
    public void Challenges()
    {
        Gold(2);
        globalVariables.videosForChallenges = 1;
        globalVariables.records[1] = 3;
        Menu0();
        Play("click challenges");
        // Two gold medals plus one challenge video open four challenges, one more than gold alone
        // would.
        Assert.Equal(4, Menu.botonesMenuChallenges.Take(16).Count(b => b.GetComponent<Button>().interactable));
        Assert.Equal("3 flocks", Label("record1"));
        Play("click back");
        Assert.True(Menu.panelStart.activeSelf);
        Play("click challenges\nclick challenge3\nwait 0.05");
        Assert.Equal(new[] { "rally" }, Scenes());
        // Starting challenge 3 loads rally as a Single load and sets gameModeSelected to 0.
        Assert.Equal(0, globalVariables.gameModeSelected);

        // Back from a challenge: the challenges list again.
        globalVariables.exitingFromTrack = true;
        Start("Select_Menu");
        Wait(0.05f);
        Assert.True(Menu.panelMiniGames.activeSelf);
    }

    [Fact]
    public void Options()
    {
        Menu0();
        Play("click options\nclick music\nclick shadows\nclick controlMode");
        // The labels after a toggle are lower case, unlike the ones set when the menu opens in
        // TitleThenStartMenuWithGoldLocks.
        Assert.Equal("music off", Label("musicOnOffText"));
        Assert.Equal("shadows off", Label("shadowsOnOffText"));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal("GAMEPAD MODE", Label("textControlModeSelected"));
        Play("click controlMode");
        Assert.Equal("Gyroscope", Label("textControlModeSelected"));
        // Control mode cycles through touch (0), gamepad (1) and gyroscope (2), and this third
        // click brings it back to 0.
        Play("click controlMode\nclick credits");
        Assert.Equal(0, globalVariables.controlMode);
        Assert.True(Menu.panelCredits.activeSelf && !Menu.panelOptions.activeSelf);
        Play("click creditsBack\nclick help");
        Assert.True(Menu.panelHelp.activeSelf);
        Play("click helpBack\nclick unlockAll");
        Assert.False(Menu.panelHelp.activeSelf);
        Assert.Equal(96, globalVariables.medals.Cast<int>().Count(m => m == 3));
        Assert.True(Menu.botonesMenuStart.All(b => b.GetComponent<Button>().interactable));
        globalVariables.videosForCars = 2;
        globalVariables.carSelected = 5;
        Play("click resetAll\nclick no");
        Assert.False(Menu.panelAreYouSure.activeSelf);
        // Yes clears the medals, the car videos and the selected car, then reloads the menu, which
        // opens on the title.
        Play("click resetAll\nclick yes\nwait 0.05");
        Assert.Equal(0, globalVariables.medals.Cast<int>().Sum());
        Assert.Equal(0, globalVariables.videosForCars + globalVariables.carSelected);
        Assert.False(Menu.panelStart.activeSelf);
        Play("mouse\nwait 0.05\nclick exit");
        // Exit sets Application.QuitRequested here, since no process is stopped.
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void GamepadRemapping()
    {
        globalVariables.controlMode = 1;
        Menu0();
        Play("wait 0.35\nclick botonRedefine\nwait 0.05");
        Assert.Equal("press Acelerate (button)", Label("instrunccionesText"));
        Play("press Gamepad_Button_5\nwait 0.05\nrelease Gamepad_Button_5");
        Assert.Equal("OK", Label("instrunccionesText"));
        // The same button can be taken twice: this second press of 5 is stored as button B, as the
        // final tuple shows.
        Play("wait 1.2\npress Gamepad_Button_5\nwait 0.05\nrelease Gamepad_Button_5\nwait 0.5");
        Assert.Equal("OK", Label("instrunccionesText"));
        // Skip leaves button C at 2. Then 9 and 8 become pause and camera.
        Play("wait 0.8\nclick skip\nwait 1.25\npress Gamepad_Button_9\nwait 1.25\nrelease Gamepad_Button_9");
        Play("press Gamepad_Button_8\nwait 0.05\nrelease Gamepad_Button_8");
        Assert.Equal((5, 5, 2, 9, 8), (globalVariables.button_A_selected, globalVariables.button_B_selected,
            globalVariables.button_C_selected, globalVariables.button_Pause_selected, globalVariables.button_Camera_selected));
        Assert.True(Menu.panelStart.activeSelf && !Menu.panelRedefine.activeSelf);

        // The remap returns to the start panel, so the options back button is no longer active.
        Assert.Null(Active("optionsBack"));

        // The new accelerate button confirms in the menu; the old one no longer does.
        Stick("Vertical", -1);
        Confirm("Gamepad_Button_0");
        Assert.False(Menu.panel2.activeSelf);
        Confirm("Gamepad_Button_5");
        Assert.Equal("Race Mode\nSelect Cup", Label("modeSelectedText"));
    }

    [Fact]
    public void GamepadNavigation()
    {
        Gold(5);
        globalVariables.controlMode = 1;
        Start("Select_Menu");
        Play("wait 0.05");
        Confirm();
        Assert.Equal(Green, Menu.botonesMenuStart[1].color);
        Stick("Vertical", 1);
        Stick("Vertical", 1);
        // Stick moves follow the list: each downward step adds one, so two steps go from button 1
        // to button 3.
        Assert.Equal(Green, Menu.botonesMenuStart[3].color);
        Assert.Equal(White, Menu.botonesMenuStart[1].color);
        Confirm("Gamepad_Button_0");
        Assert.True(Menu.panelMiniGames.activeSelf);
        // Holding the stick right for a full second repeats the move, going from challenge 0 to
        // challenge 3.
        Play("axis Horizontal 1\nwait 1\naxis Horizontal 0\nwait 0.35");
        Assert.Equal(Green, Menu.botonesMenuChallenges[3].color);
        Stick("Vertical", 1);
        // One step down in the challenge grid adds four, moving from 3 to 7, so the grid is four
        // wide.
        Assert.Equal(Green, Menu.botonesMenuChallenges[7].color);
        Confirm();
        // Five gold medals open challenges 0 to 5, so confirming on 7 loads nothing.
        Assert.Equal(new[] { "Select_Menu" }, Scenes());
        Stick("Horizontal", -1);
        Stick("Horizontal", -1);
        Confirm();
        // Two steps left go from 7 to 5, an open challenge, which loads jumpingFever.
        Assert.Equal(new[] { "jumpingFever" }, Scenes());
    }

    [Fact]
    public void GamepadKeepsTheLocksOfTheTouchMenu()
    {
        // Two gold medals open the challenges but not cup 2.
        Gold(2);
        globalVariables.controlMode = 1;
        Start("Select_Menu");
        Play("wait 0.05");
        Confirm();
        Stick("Vertical", 1);
        Stick("Vertical", 1);
        Confirm();
        Assert.True(Menu.panelMiniGames.activeSelf);
        Stick("Vertical", -1);
        Confirm();
        Confirm();
        Assert.True(Menu.panel2.activeSelf);
        Stick("Horizontal", 1);
        // Confirming on the locked cup 2 keeps the cup list open and never shows the track list.
        Confirm();
        Assert.True(Menu.panel2.activeSelf && !Menu.panel3.activeSelf);
    }

    [Theory]
    [InlineData(0, new[] { false, false, false, false })]
    [InlineData(1, new[] { true, false, false, false })]
    [InlineData(2, new[] { true, false, true, false })]
    [InlineData(3, new[] { true, false, true, true })]
    [InlineData(6, new[] { true, false, true, true })]
    [InlineData(7, new[] { true, true, true, true })]
    public void GoldMedalsUnlockModesCarsAndChallenges(int gold, bool[] modes)
    {
        Gold(gold);
        // A gold medal in mode index 0 and a silver in mode index 1 don't count toward the
        // unlocks.
        globalVariables.medals[0, 7, 3] = 3;
        globalVariables.medals[1, 7, 3] = 2;
        Menu0();
        // Start buttons 1, 3, 5 and 2 open at 1, 2, 3 and 7 gold medals. The rows for 6 and 7
        // check both sides of the last threshold.
        Assert.Equal(modes, new[] { 1, 2, 3, 5 }.Select(i => Menu.botonesMenuStart[i].GetComponent<Button>().interactable));
        Assert.Equal(modes, Menu.lockedText.Select(t => !t.activeSelf));
        Menu.minigamesShowUnlocked();
        Assert.Equal(gold + 1, Menu.botonesMenuChallenges.Take(16).Count(b => b.GetComponent<Button>().interactable));
        // With gold medals and no videos the last open car is 2 plus gold, so car gold + 3 is the
        // first locked one and offers a video.
        globalVariables.carSelected = gold + 3;
        Menu.reFreshCars();
        Assert.True(Obj("buttonVideo4Car").activeSelf);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(9)]
    public void CupsAndTracksOpenInOrder(int mode)
    {
        void Done(int cup, int track)
        {
            // Mode 9 tracks progress in questCompleted at cup * 4 + track. Other modes use a
            // bronze medal (1) at mode index mode - 1.
            if (mode == 9) globalVariables.questCompleted[cup * 4 + track] = 1;
            else globalVariables.medals[mode - 1, cup, track] = 1;
        }
        // Finishing cup 1's last track opens cup 2. Tracks 1 and 2 of cup 2 then open its track 3,
        // while cup 3 stays shut.
        Done(0, 3);
        Done(1, 0);
        Done(1, 1);
        Menu0();
        Menu.gameModeSelect(mode);
        Assert.Equal(new[] { true, true, false }, new[] { "cup1", "cup2", "cup3" }.Select(Open));
        Play("click cup2");
        Assert.Equal(new[] { true, true, true, false }, new[] { "track1", "track2", "track3", "track4" }.Select(Open));
        Assert.Equal(new[] { true, true, false, false }, new[] { Menu.medalImage1, Menu.medalImage2, Menu.medalImage3, Menu.medalImage4 }.Select(m => m.enabled));
        // A completed quest shows medal texture 2, while a bronze shows texture 0.
        Assert.Same(Menu.medalTextures[mode == 9 ? 2 : 0], Menu.medalImage1.texture);
        Assert.Null(Active("championship"));
        Menu.cupSelect(3);
        // The cup picked here has no progress in it or before it, so even its first track is shut.
        Assert.False(Open("track1"));
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(3, 1)]
    [InlineData(18, 1)]
    public void CarLocksVideoButtonAndLastUnlockedSwap(int gold, int videos)
    {
        Gold(gold);
        globalVariables.videosForCars = videos;
        // For example, gold 3 and videos 1 give last = 6: car 6 is open, car 7 is locked with a
        // video, and car 8 has no video. For gold 18 the minimum caps last at 21 of cars 0 to 22.
        int last = System.Math.Min(2 + gold + videos, 22);
        Menu0();
        Play("click cars");
        globalVariables.carSelected = last - 1;
        Play("click next");
        Assert.True(Obj("select").activeSelf && !Obj("lockImage").activeSelf && !Obj("buttonVideo4Car").activeSelf);
        Play("click next");
        Assert.Equal(last < 22, Obj("lockImage").activeSelf && Obj("buttonVideo4Car").activeSelf && !Obj("select").activeSelf);
        Play("click next");
        // Only the first locked car offers a video. After car 22 the next click wraps to open car
        // 0, which also has none.
        Assert.False(Obj("buttonVideo4Car").activeSelf);
        globalVariables.carSelected = System.Math.Min(last + 2, 22);
        Play("click back");
        // Back from a car past the last open one selects that last open car.
        Assert.Equal(last, globalVariables.carSelected);
        Assert.True(Obj("body" + last).activeSelf);
    }

    [Fact]
    public void RecordLabelsAndBlanks()
    {
        for (int i = 0; i < 13; i++) globalVariables.records[i] = 10 + i;
        globalVariables.records[2] = 0;
        Menu0();
        string[] expected =
        {
            "10 m", "11 flocks", "", "13 m", "1 - 4", "15 jumps", "16 quests", "17 / 165", "18 m", "19 m", "20 m",
            "21 / 20", "22 checks", "", "", "",
        };
        // A record of 0 leaves its label empty. Each other label adds its own unit or format to
        // the record. Labels 13 to 15 are empty, since only records 0 to 12 were set.
        Assert.Equal(expected, Menu.minigameRecordsTexts.Select(t => t.text));
    }

    [Theory]
    [InlineData(1, 12345, "2:03.45")]
    [InlineData(1, 5907, "0:59.07")]
    [InlineData(1, 60100, "10:01.00")]
    [InlineData(1, 0, "")]
    [InlineData(2, 12345, "")]
    public void TimeRecordsAsMinutesSecondsHundredths(int mode, int record, string text)
    {
        // Index 6 is cup 2, track 3: cup index 1 times four plus track index 2.
        globalVariables.timeAttackRecords[6] = record;
        // A medal on cup 1's last track opens cup 2 in the chosen mode.
        globalVariables.medals[mode - 1, 0, 3] = 1;
        Menu0();
        Menu.gameModeSelect(mode);
        Play("click cup2");
        // Records are hundredths of a second. 12345 is 123.45 s, shown as 2:03.45, and 60100 is
        // 601 s, shown as 10:01.00. A record of 0, or any mode other than 1, leaves the label
        // empty.
        Assert.Equal(text, Label("timeRecord3"));
    }

    [Fact]
    public void SaveLoadRules()
    {
        // A missing key keeps its default.
        File.WriteAllLines(prefsFile, new[] { "int controlMode 1", "float ghPosX_cup2_track1_index0 4" });
        PlayerPrefs.FilePath = prefsFile;
        Start("Logo");
        Wait(0.05f);
        // controlMode comes from the file, while the camera button (3) and music (on) keep their
        // defaults.
        Assert.Equal((1, 3, true), (globalVariables.controlMode, globalVariables.button_Camera_selected, globalVariables.musicActive));
        // The single ghost key becomes one point of ghostPos[2, 1], and y and z stay 0 with no
        // keys of their own.
        Assert.Equal(new Vector3(4, 0, 0), globalVariables.ghostPos[2, 1].Single());

        // Saving from a menu loaded without the Logo: a null ghost list ends the save early,
        // after the progress and before the rotations, the music and the file.
        GlobalDefaults.Restore();
        globalVariables.ghostPos[0, 0] = new System.Collections.Generic.List<Vector3> { Vector3.one };
        globalVariables.records[3] = 8;
        Start("Select_Menu");
        Wait(0.05f);
        Assert.Equal(8, PlayerPrefs.GetInt("records3"));
        Assert.True(PlayerPrefs.HasKey("ghPosX_cup0_track0_index0"));
        Assert.False(PlayerPrefs.HasKey("musicPath"));
        // The file still holds only the two lines written above, because this save stopped before
        // writing it.
        Assert.Equal(2, File.ReadAllLines(prefsFile).Length);

        // saveVideoRewards writes only its three values, keeps the rest and saves the file.
        globalVariables.nitro = 50;
        Get<loadSaveGame>("loadSaveSystem").saveVideoRewards();
        Assert.Contains("float nitro 50", File.ReadAllLines(prefsFile));
        // records3, set in the store by the earlier cut-short save, is written out along with the
        // rewards.
        Assert.Contains("int records3 8", File.ReadAllLines(prefsFile));
    }
}
