using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app's scene in a new data folder and drives it through the touch-screen stand-in.
/// </summary>
static class App
{
    public static string DataPath;

    public static void Start(bool newData = true)
    {
        if (newData)
        {
            DataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        }
        UnityEngine.Screen.SetResolution(1080, 1920, true);
        // A new process: the store is set up again by this scene's IAP.
        typeof(IAP).GetField("m_StoreController", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        Program.Start();
        TouchScreen.Frames(TouchScreen.FramesPerCommand);
    }

    /// <summary>Runs the commands; returns what they printed and what the app logged.</summary>
    public static string Do(params string[] commands)
    {
        return Logged(() =>
        {
            foreach (string command in commands) Console.WriteLine(TouchScreen.Execute(command));
        });
    }

    /// <summary>Runs the action; returns what it printed.</summary>
    public static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static string Screen()
    {
        return string.Join("\n", TouchScreen.Screen().Select(line => line.Trim()));
    }
}
