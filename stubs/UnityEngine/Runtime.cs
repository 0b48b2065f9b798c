// Stand-in for Unity's engine (UnityEngine): time, screen, application, log and quality settings,
// written for this project's build. Time is the host's simulated clock, not the wall clock.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0;
            time = 0;
            realtimeSinceStartup = 0;
        }

        internal static void BeginFrame(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        // Stand-in API: set once the game has asked to quit; the host stops.
        public static bool QuitRequested { get; set; }

        public static void Quit() { QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }

        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static ShadowQuality shadows = ShadowQuality.All;
    }
}
