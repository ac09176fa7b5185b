// Stand-in for Unity's runtime services on a phone: Application (Android, not the editor; OpenURL
// only logs the address, as the phone's browser), Screen, Time, Debug (writes to the console),
// Resources (files under Application.dataPath/Resources), TextAsset, Sprite, Camera (a screen
// overlay canvas: world positions are screen pixels), SceneManager and the Assertions namespace.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string version
        {
            get { return typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+')[0]; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, or one in the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-app");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 440;

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 30f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }

        /// <summary>Takes effect at the end of the frame: every object is destroyed and the scene built again.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Named by a using directive in the project; no member of it is called.</summary>
    public static class Assert { }
}
