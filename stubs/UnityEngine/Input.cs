// Stand-in for UnityEngine (Unity's engine API): Input, KeyCode, PlayerPrefs, Application and Screen, set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<int> buttonsHeld = new HashSet<int>();
        static HashSet<int> buttonsDown = new HashSet<int>();
        static HashSet<int> buttonsUp = new HashSet<int>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        #region Game side

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return buttonsHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonsUp.Contains(button);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        #endregion

        #region Host side

        public static void SetKeyDown(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down && buttonsHeld.Add(button))
                buttonsDown.Add(button);
            else if (!down && buttonsHeld.Remove(button))
                buttonsUp.Add(button);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            axes.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            buttonsHeld.Clear();
            mousePosition = Vector3.zero;
        }

        #endregion
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.Out.WriteLine("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}
