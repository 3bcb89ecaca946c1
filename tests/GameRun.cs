using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// Plays the game through its start program (example/) in a child process, on a working copy of
/// the database of its own. MainDatabase is built once per process, so one process holds one
/// player; each run is a fresh start of the game.
/// </summary>
public sealed class GameRun
{
    public readonly string Folder;
    public readonly string UID;
    public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

    /// <summary>Whether a script may throw in this run; otherwise Play fails when one does.</summary>
    public bool ScriptsMayThrow;

    /// <summary>What the last Play printed.</summary>
    public string Output { get; private set; }

    public GameRun(string uid = "tester")
    {
        UID = uid;
        Folder = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Settings["GAME_DB"] = Path.Combine(Folder, "database.json");
        Settings["GAME_DATA"] = DataFolder;
        Settings["GAME_SEED"] = "7";
        Settings["GAME_NTP_SERVER"] = "";
        if (uid != null)
        {
            Settings["GAME_USER_ID"] = uid;
            Settings["GAME_USER_NAME"] = "Tester";
            Settings["GAME_USER_EMAIL"] = "tester@example.com";
        }
    }

    public static string DataFolder
    {
        get
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string data = Path.Combine(d.FullName, "data");
                if (File.Exists(Path.Combine(data, "assets.json"))) return data;
            }
            throw new DirectoryNotFoundException("data/");
        }
    }

    /// <summary>
    /// Starts the game, feeds it the commands (see README: wait, tap, touch, key, screen), runs
    /// <paramref name="seconds"/> more and returns what it printed.
    /// </summary>
    public string Play(string commands, float seconds = 0.5f)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = Folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add(seconds.ToString(CultureInfo.InvariantCulture));
        foreach (string inherited in start.Environment.Keys.Where(k => k.StartsWith("GAME_")).ToList()) start.Environment.Remove(inherited);
        foreach (KeyValuePair<string, string> setting in Settings) start.Environment[setting.Key] = setting.Value;
        using (Process game = Process.Start(start))
        {
            var error = game.StandardError.ReadToEndAsync();
            game.StandardInput.Write(commands.Replace("\r", ""));
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            if (!game.WaitForExit(180000))
            {
                game.Kill(true);
                throw new TimeoutException(output);
            }
            Output = output;
            if (game.ExitCode != 0) throw new Exception("The game failed: " + error.Result + "\n" + output);
            if (!ScriptsMayThrow && output.Contains("\nException: ")) throw new Exception("A script threw:\n" + output);
            return output;
        }
    }

    /// <summary>The radar slot of the mini-game crystal, from the log of a start.</summary>
    public string MiniGameSlot()
    {
        Play("wait 3\n");
        return System.Text.RegularExpressions.Regex.Match(Output, "Random Crystaler type = 4001 for (\\d+)").Groups[1].Value;
    }

    /// <summary>The lines of the last screen printed.</summary>
    public List<string> Screen
    {
        get
        {
            string[] lines = Output.Split('\n');
            int last = Array.FindLastIndex(lines, l => l.StartsWith("== screen:"));
            return lines.Skip(last + 1).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToList();
        }
    }

    /// <summary>The Texts of the last screen named <paramref name="name"/>.</summary>
    public List<string> Texts(string name)
    {
        string prefix = "[" + name + "] ";
        return Screen.Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).ToList();
    }

    public JsonNode Database
    {
        get { return JsonNode.Parse(File.ReadAllText(Settings["GAME_DB"])); }
    }

    public JsonNode Player
    {
        get { return Database["Player"][UID]; }
    }

    /// <summary>Changes the working copy of the database (the seed's, before the first start).</summary>
    public void Edit(Action<JsonNode> change)
    {
        if (!File.Exists(Settings["GAME_DB"])) File.Copy(Path.Combine(DataFolder, "database.json"), Settings["GAME_DB"]);
        JsonNode db = Database;
        change(db);
        File.WriteAllText(Settings["GAME_DB"], db.ToJsonString());
    }

    public void EditPlayer(Action<JsonNode> change)
    {
        Edit(db => change(db["Player"][UID]));
    }

    public static double Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    private static readonly Lazy<string> newPlayerDatabase = new Lazy<string>(() =>
    {
        GameRun first = new GameRun();
        first.Play("wait 4\n");
        return File.ReadAllText(first.Settings["GAME_DB"]);
    });

    /// <summary>
    /// A player who has played before: every node a first start writes, the tutorial over and the
    /// last login earlier today, so no daily reward is due.
    /// </summary>
    public static GameRun ExistingPlayer()
    {
        GameRun run = new GameRun();
        File.WriteAllText(run.Settings["GAME_DB"], newPlayerDatabase.Value);
        run.EditPlayer(p =>
        {
            p["EPlayerInfo"]["EPlayerIsNewer"] = 0;
            p["EPlayerInfo"]["ELastLoginTime"] = Now;
        });
        return run;
    }
}
