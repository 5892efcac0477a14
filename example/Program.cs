using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game at the intro and plays it from standard input, one line at a time:
/// press KEY, hold KEY, release KEY, mouse DX DY, click LABEL, wait SECONDS, screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene(0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : "";
            if (words[0].Length == 0 || words[0].StartsWith("#")) continue;

            Console.WriteLine($"> {line.Trim()}");
            switch (words[0])
            {
                case "press": Host.Press(arg); break;
                case "hold": Host.Hold(arg); break;
                case "release": Host.Release(arg); break;
                case "click": Host.Click(arg); break;
                case "wait": Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "screen": Console.WriteLine(Scenes.Describe()); break;
                case "mouse":
                    string[] delta = arg.Split(' ');
                    Host.MoveMouse(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture));
                    break;
                default: Console.WriteLine($"unknown: {line}"); break;
            }
        }
    }
}
