using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings and progress shared by every scene; loadSaveGame reads and writes them.
/// </summary>
public static class globalVariables
{
    public static bool adMobEnabled = true;

    // Input: gamepad button numbers and the control mode (0 touch, 1 gamepad, 2 gyroscope).
    public static int button_A_selected = 0;
    public static int button_B_selected = 1;
    public static int button_C_selected = 2;
    public static int button_Camera_selected = 3;
    public static int button_Pause_selected = 7;
    public static int controlMode = 0;

    // Options.
    public static bool musicActive = true;
    public static bool shadowsActive = true;
    public static string musicPath = string.Empty;
    public static int songNumber = 0;

    // Selection; carsAvaliables is the last car index.
    public static int carSelected = 0;
    public static int carsAvaliables = 22;
    public static int cameraModeSelected = 0;
    public static int gameModeSelected = 0;
    public static int cupSelected = 1;
    public static int trackSelected = 1;
    public static bool exitingFromTrack = false;

    // Progress.
    public static int[,,] medals = new int[3, 8, 4];
    public static int[] records = new int[16];
    public static int[] timeAttackRecords = new int[32];
    public static int[] questCompleted = new int[32];
    public static List<Vector3>[,] ghostPos = new List<Vector3>[8, 4];
    public static List<Vector3>[,] ghostRot = new List<Vector3>[8, 4];
    public static float nitro = 0;
    public static int videosForCars = 0;
    public static int videosForChallenges = 0;
    public static int raceCount4Video = 0;

    // Car tuning.
    public static float _gravity = -0.55f;
    public static float hitoRadius = 10f;
    public static float accelerationSmooth = 0.03f;
}
