// The start: does the host's part of the Unity player and no more. It points the database at a
// working copy of the seed, loads the start scene, runs the frame loop, feeds the taps, touches and
// keys it reads from standard input, and prints what the screen shows and the Debug log.
//
//   dotnet run --project example [-- SECONDS]
//
// Commands, one a line:  wait S | tap OBJECT [HANDLER [ARG...]] | type OBJECT TEXT | touch OBJECT |
// key KEY | screen
// When the input ends it runs SECONDS more (default 10), prints the screen and exits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Stubs;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float lastRun = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DB")))
        {
            Environment.SetEnvironmentVariable("GAME_DB", Path.GetFullPath("database.json"));
        }
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Host.Echo = Echo;
        Host.Start();

        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = Words(line);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            FlushRepeats();
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    string[] handlerArgs = words.Length > 3 ? words[3..] : new string[0];
                    if (!Host.Tap(words[1], words.Length > 2 ? words[2] : null, handlerArgs)) Console.WriteLine("(tap not delivered)");
                    Host.Step();
                    break;
                case "type":
                    if (!Host.Type(words[1], string.Join(" ", words[2..]))) Console.WriteLine("(no field to type in)");
                    Host.Step();
                    break;
                case "touch":
                    if (!Host.Touch(words[1])) Console.WriteLine("(nothing to touch)");
                    Host.Step();
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(words[1], out key)) Host.Key(key);
                    else Console.WriteLine("(no such key)");
                    Host.Step();
                    break;
                case "screen":
                    PrintScreen();
                    break;
                default:
                    Console.WriteLine("(unknown command)");
                    break;
            }
        }
        Host.Run(lastRun);
        PrintScreen();
        return 0;
    }

    /// <summary>The words of a command; "double quotes" keep a name with spaces in one word.</summary>
    private static string[] Words(string line)
    {
        string[] parts = line.Trim().Split('"');
        List<string> words = new List<string>();
        for (int i = 0; i < parts.Length; i++)
        {
            if (i % 2 == 1) words.Add(parts[i]);
            else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        return words.ToArray();
    }

    private static string lastLine;
    private static int repeats;

    /// <summary>Prints a Debug line; a line repeated frame after frame is printed once, with its count.</summary>
    private static void Echo(string line)
    {
        if (line == lastLine)
        {
            repeats++;
            return;
        }
        FlushRepeats();
        Console.WriteLine(line);
        lastLine = line;
    }

    private static void FlushRepeats()
    {
        if (repeats > 0) Console.WriteLine("  (and " + repeats + " times more)");
        repeats = 0;
        lastLine = null;
    }

    private static void PrintScreen()
    {
        FlushRepeats();
        Console.WriteLine("== screen: " + Host.ActiveScene + " at " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s ==");
        foreach (string text in Host.Texts()) Console.WriteLine("  " + text);
    }
}
