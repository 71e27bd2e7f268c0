using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game headless: builds the scene (saves under ./save), then reads typed commands,
/// one a line, until quit or the end of input. --offline leaves the time server unreachable;
/// --seed N makes a run repeatable.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Scene.Build(Path.Combine(Directory.GetCurrentDirectory(), "save"), Array.IndexOf(args, "--offline") < 0);
        Console.WriteLine("ready: type commands (wait, call, show, touch, release, type, key, pause, resume, rate, cloud, quit)");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Commands.Execute(line);
            if (output != null) Console.WriteLine(output);
        }
        PlayerPrefs.Save();
        TimeServer.Stop();
    }
}
