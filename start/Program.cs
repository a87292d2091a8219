using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start program: opens the first scene, runs frames for the seconds given, clicks what the
/// player names, quits the way the engine does and prints the screen's text.
/// Usage: Start [seconds] [persistent data folder] [path of a button or toggle to click]...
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
        // Each further argument is a click of the player's on the object at that path, a second
        // apart.
        for (int i = 2; i < args.Length; i++)
        {
            var target = GameObject.Find(args[i]);
            var click = target != null ? target.GetComponent<IPointerClickHandler>() : null;
            if (click != null)
                click.OnPointerClick(new PointerEventData());
            else
                Console.WriteLine("Nothing to click at " + args[i]);
            Host.Run(1f);
        }
        Console.WriteLine(Host.ScreenText());
        Host.Quit();
    }
}
