using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Starts the Player on a data folder with a command script, as a user at the console would, and
/// reads what it printed and the save it left.
/// </summary>
public sealed class PlayerRun
{
    public readonly string Data;
    public string Output { get; private set; }

    public PlayerRun(string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "ark-" + Guid.NewGuid().ToString("N"));
    }

    public PlayerRun Play(string script, int seed = 1, string rankUrl = null)
    {
        string args = $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{Data}\" --seed {seed}";
        if (rankUrl != null) args += " --rank-url " + rankUrl;
        var info = new ProcessStartInfo("dotnet", args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
        };
        using Process p = Process.Start(info);
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(script.Replace(";", "\n") + "\n");
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(240000), "the Player did not end");
        Output = output.Result;
        return this;
    }

    string PrefsPath => Path.Combine(Data, "PlayerPrefs.json");

    /// <summary>The AppData the game saved.</summary>
    public JsonObject Save => JsonNode.Parse(JsonNode.Parse(File.ReadAllText(PrefsPath))["AppData"].GetValue<string>()).AsObject();

    /// <summary>Changes the saved AppData before the next start, as time away or an earlier game would.</summary>
    public PlayerRun Edit(Action<JsonObject> edit)
    {
        JsonObject save = Save;
        edit(save);
        var prefs = JsonNode.Parse(File.ReadAllText(PrefsPath)).AsObject();
        prefs["AppData"] = save.ToJsonString();
        File.WriteAllText(PrefsPath, prefs.ToJsonString());
        return this;
    }

    /// <summary>The lines printed after the last line that starts with marker.</summary>
    public string After(string marker) => Output.Substring(Output.LastIndexOf(marker, StringComparison.Ordinal));
}
