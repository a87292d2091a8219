using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start program: opens the first scene, runs frames for the seconds given, quits the way the
/// engine does and prints the screen's text.
/// Usage: Start [seconds] [persistent data folder]
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "idle-game");

        Host.Quiet = true;
        Scenes.Open(folder);
        Scenes.RunUntilLevel0();
        Host.Run(seconds);
        Console.WriteLine(Host.ScreenText());
        Host.Quit();
    }
}
