/*
 * Starts the built host under dotnet with its own temporary data folder and locale, feeds it a
 * script of commands on standard input, and splits what it prints into screens. Tests chain Play
 * and then read Screens, Last, ExitCode or stored preferences from the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the built host as a user would: commands in, screens out, in a fresh data folder.</summary>
class HostRun
{
    /// <summary>
    /// A new folder per instance, so preferences written by one run cannot leak into another.
    /// </summary>
    public readonly string Data = Directory.CreateTempSubdirectory("game-test").FullName;
    public string[] Screens;
    public int ExitCode;

    public HostRun Play(string commands, string lang = "C.UTF-8", string seconds = "2")
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.ArgumentList.Add("--seconds");
        start.ArgumentList.Add(seconds);
        start.Environment["PERSISTENT_DATA_PATH"] = Data;
        start.Environment["LANG"] = lang;
        // Cleared so locale values inherited from the machine running the tests are not passed on
        // to the host.
        start.Environment["LC_ALL"] = "";
        start.Environment["LC_MESSAGES"] = "";
        using Process host = Process.Start(start);
        // Standard error is drained in the background while standard output is read, so neither
        // pipe can fill and stall the host.
        var errors = host.StandardError.ReadToEndAsync();
        // A script such as "click 1; click 5" becomes "click 1\nclick 5\n": each semicolon becomes
        // a newline and the space after it is dropped.
        host.StandardInput.Write(commands.Replace(";", "\n").Replace("\n ", "\n") + "\n");
        // Closing input marks the end of the script for the host.
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        ExitCode = host.ExitCode;
        Assert.DoesNotContain("Exception", errors.Result);
        // Each screen begins with "== ". The text before the first marker is dropped, so
        // Screens[0] is the first screen.
        Screens = output.Split("== ").Skip(1).ToArray();
        return this;
    }

    public string Last => Screens[^1];

    public int Pref(string key)
    {
        string file = Path.Combine(Data, "PlayerPrefs.txt");
        if (!File.Exists(file)) return 0;
        // A line such as "Score=3" yields 3. A missing file or key yields 0.
        string line = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith(key + "="));
        return line == null ? 0 : int.Parse(line.Substring(key.Length + 1));
    }

    /// <summary>How many marks stand on a screen's board.</summary>
    public static int Stones(string screen)
    {
        return string.Concat(Board(screen)).Count(c => c == 'x' || c == 'o');
    }

    /// <summary>The board rows of a screen, top row first.</summary>
    public static string[] Board(string screen)
    {
        // A board row starts with '.', 'x' or 'o' followed by a space.
        return screen.Split('\n').Where(l => l.Length > 0 && (l[0] == '.' || l[0] == 'x' || l[0] == 'o') && l.Length > 1 && l[1] == ' ').ToArray();
    }
}
