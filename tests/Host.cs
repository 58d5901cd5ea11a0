using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Runs the program (the host in example/) on a command script in its own data folder, as a
/// player would, and gives back what it printed.</summary>
static class Host
{
    /// <summary>A fresh data folder; each entry is a PlayerPrefs line "type key value".</summary>
    public static string Data(params string[] prefs)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), prefs.Select(p => string.Join("\t", p.Split(' ', 3))));
        return dir;
    }

    /// <summary>Tutorial done and intro seen, with this money and progress.</summary>
    public static string Played(int money = 50, int level = 1, int section = 1, int car = 0, params string[] more)
    {
        return Data(new[] { "int showIntro 0", "int tutorialStep1 0", "int tutorialStep2 1", "int tutorialStep3 1",
            "int playerMoney " + money, "int actualLevel " + level, "int actualSection " + section, "int actualCarIndex " + car }.Concat(more).ToArray());
    }

    /// <summary>Writes the upgrade file with the eight upgrade levels of one car, by car index.</summary>
    public static string Upgrades(string data, int car, params int[] levels)
    {
        var rows = new string[4];
        for (int c = 0; c < 4; c++) rows[c] = "[" + string.Join(",", c == car ? levels : new int[8]) + "]";
        // The file's keys hold the cars 0, 1, 2 and 3 in this order, as GameProperties reads them.
        File.WriteAllText(Path.Combine(data, "unlockedUpdates.data"),
            "{\"miniCooper\":" + rows[0] + ",\"porshce\":" + rows[1] + ",\"mercedes\":" + rows[2] + ",\"dodge\":" + rows[3] + "}");
        return data;
    }

    public static string Run(string data, string script, bool fast = true, string screen = null, string language = null, string gpu = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.Environment["GAME_DATA"] = data;
        if (fast) info.Environment["GAME_FAST"] = "1";
        if (screen != null) info.Environment["GAME_SCREEN"] = screen;
        if (language != null) info.Environment["GAME_LANGUAGE"] = language;
        if (gpu != null) info.Environment["GAME_GPU"] = gpu;
        using var process = Process.Start(info);
        process.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (output.Contains("Exception:")) throw new Exception("the game threw:\n" + output);
        return output;
    }

    public static string Prefs(string data) { return File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")); }

    /// <summary>The lines of a screen print whose path holds the word.</summary>
    public static string[] Lines(string output, string word) { return output.Split('\n').Where(l => l.Contains(word)).ToArray(); }

    /// <summary>The position printed on a line.</summary>
    public static (float x, float y) Position(string line)
    {
        var m = Regex.Match(line, @"\((-?[0-9.]+), (-?[0-9.]+)\)( rot=|\s*$)");
        return (float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture));
    }
}
