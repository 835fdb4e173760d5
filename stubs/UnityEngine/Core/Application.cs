// Stand-in for the Unity engine (UnityEngine): Application, SystemInfo, Screen, SleepTimeout. Not the real engine.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        // Settable in the stand-in (the host and tests point it at their own folder).
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        /// <summary>
        /// Always Android, whatever the machine; Unity gives the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.DefaultCompany.Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool quitRequested { get; set; }   // stand-in: set by Quit, the host ends on it

        /// <summary>
        /// Only logs the URL; unlike Unity, nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Unlike Unity, the process keeps running here; only the flag is set.
            quitRequested = true;
        }

        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)).Select(b => b.ToString("x2")));
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Clear() { (width, height, dpi, sleepTimeout) = (1920, 1080, 320, SleepTimeout.SystemSetting); }
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
