using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the level scene from the console, as Unity would: each line read is a press on the
/// screen, or `wait S` to play S seconds; after each, a line of what is on screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Level.Load();
        Play(0f);
        Console.WriteLine(Level.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (Level.manager == null)
            {
                Console.WriteLine("nothing to press: this scene is not part of this code");
                continue;
            }
            if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), out float seconds))
            {
                Play(seconds);
            }
            else if (Level.Press(line))
            {
                Play(0f);
            }
            else
            {
                Console.WriteLine("no such button: " + line);
                continue;
            }
            if (Level.manager != null)
            {
                Console.WriteLine(Level.Status());
            }
        }
    }

    /// <summary>
    /// At least one frame; frames at 60 a second in real time, as UIManager's wall-clock stopwatch
    /// for the slack line expects.
    /// </summary>
    private static void Play(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= Math.Max(1, (int)Math.Round(seconds * 60f)); frame++)
        {
            Engine.Frame(1f / 60f);
            Thread.Sleep(Math.Max(0, frame * 1000 / 60 - (int)clock.ElapsedMilliseconds));
        }
    }
}
