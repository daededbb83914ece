// Runs the player as a child process (game statics don't leak between tests) on a data folder, feeding it commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

public sealed class PlayerRun : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "skyscraper-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>Set in the player's environment besides the fixed ones (e.g. TZ, for the local time of day).</summary>
    public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();
    readonly bool firstRun;

    /// <summary>A returning user (the first-run hints seen: --hints-seen), unless <paramref name="firstRun"/>.</summary>
    public PlayerRun(bool firstRun = false) => this.firstRun = firstRun;

    public string Play(string scene, params string[] commands)
    {
        using var p = Start(scene);
        var stdout = p.StandardOutput.ReadToEndAsync();
        var stderr = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        if (!p.WaitForExit(600000)) { p.Kill(true); throw new TimeoutException("player did not stop"); }
        return stdout.Result + stderr.Result;
    }

    /// <summary>The player started on SCENE, its input, output and error redirected.</summary>
    public Process Start(string scene)
    {
        var player = Path.Combine(AppContext.BaseDirectory, "player.dll");
        var psi = new ProcessStartInfo("dotnet", $"\"{player}\" \"{scene}\" --data \"{Data}\" --seed 1" + (firstRun ? "" : " --hints-seen"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        // The device language comes from the system culture: fixed, so runs read the same everywhere.
        psi.Environment["LANG"] = "en_US.UTF-8";
        psi.Environment.Remove("LC_ALL");
        foreach (var e in Environment) psi.Environment[e.Key] = e.Value;
        return Process.Start(psi);
    }

    /// <summary>Feeds a started player the commands and a dump of <paramref name="root"/>; returns what it printed before that dump.</summary>
    public static string Feed(Process player, string root, params string[] commands)
    {
        foreach (var c in commands.Append("dump " + root)) player.StandardInput.WriteLine(c);
        var read = new StringBuilder();
        for (string line; (line = player.StandardOutput.ReadLine()) != null && !line.StartsWith(root + " [active]");)
            read.AppendLine(line);
        return read.ToString();
    }

    public void Dispose() { if (Directory.Exists(Data)) Directory.Delete(Data, true); }
}
