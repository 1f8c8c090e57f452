// Stand-in for the Unity engine's static services (UnityEngine): Debug (prints to the console), Input (no key is
// pressed; the host may set mousePosition and press the pointer for a frame), PlayerPrefs (in memory for the
// run), Application, Screen, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode
    {
        None = 0,
        W = 119
    }

    public static class Input
    {
        // Where the pointer is, in screen pixels; set by the host when it hands drags to the handlers.
        public static Vector3 mousePosition { get; set; }

        // Set by the host for the frame in which the user presses the pointer; EngineLoop.Frame clears it.
        public static bool mouseButtonDown { get; set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    public static class Application
    {
        // Set once Quit has been called, so a host can end its loop.
        public static bool isQuitRequested { get; internal set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            isQuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }
}
