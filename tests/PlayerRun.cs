using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Starts the Player on a data folder and types commands to it, as a user at the console would, then
/// reads what it printed and the save it left.
/// </summary>
public sealed class PlayerRun
{
    /// <summary>From the sign screen to the main layer, whose first show opens farm 1's panel.</summary>
    public const string ToFarmPanel = "wait 3;click SignLayer SignBtn;wait 1";
    public const string ToMainLayer = ToFarmPanel + ";click MainLayer BackDownPanelBtn";
    public const string ToRun = ToMainLayer + ";click MainLayer StartGameBtn;wait 1";
    public readonly string Data;
    readonly StringBuilder _output = new StringBuilder();
    Process _player;

    public PlayerRun(string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "ark-" + Guid.NewGuid().ToString("N"));
    }

    public string Output => _output.ToString();

    public PlayerRun Open(int seed = 1, string rankUrl = null)
    {
        string args = $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{Data}\" --seed {seed}";
        if (rankUrl != null) args += " --rank-url " + rankUrl;
        _player = Process.Start(new ProcessStartInfo("dotnet", args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        });
        return this;
    }

    /// <summary>Types the commands (';' between them) and returns what they printed.</summary>
    public string Ask(string commands)
    {
        _player.StandardInput.Write(commands.Replace(";", "\n") + "\nwait 0\n");
        _player.StandardInput.Flush();
        var said = new StringBuilder();
        for (string line; (line = _player.StandardOutput.ReadLine()) != "> wait 0";)
        {
            Assert.True(line != null, "the Player ended: " + said);
            said.AppendLine(line);
        }
        _output.Append(said);
        return said.ToString();
    }

    /// <summary>Types quit, or lets the input end, and waits for the Player to stop.</summary>
    public PlayerRun Close(string last = "quit")
    {
        _player.StandardInput.Write(last + "\n");
        _player.StandardInput.Close();
        _output.Append(_player.StandardOutput.ReadToEnd());
        Assert.True(_player.WaitForExit(60000), "the Player did not end");
        return this;
    }

    public PlayerRun Play(string script, int seed = 1, string rankUrl = null) => Open(seed, rankUrl).Close(script.Replace(";", "\n") + "\nquit");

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

    /// <summary>What the last run of the given command printed.</summary>
    public string After(string command) => Output.Substring(Output.LastIndexOf("> " + command, StringComparison.Ordinal));

    /// <summary>A new game with the first-run tutorial done, started once so that it is saved.</summary>
    public static PlayerRun Veteran(Action<JsonObject> edit = null) => new PlayerRun().Play("wait 3").Edit(s =>
    {
        s["completeGuids"] = new JsonArray(Enumerable.Range(1, 13).Select(i => (JsonNode)i).ToArray());
        s["lastDailyDay"] = DateTime.Now.Day;
        edit?.Invoke(s);
    });

    /// <summary>Now as the game saves times: seconds since 1970 on the local clock.</summary>
    public static ulong Now() => (ulong)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;

    /// <summary>The lines `look OBJECT` printed for objects of that name, or starting with it when it ends in *.</summary>
    public static string[] Lines(string look, string name) =>
        look.Split('\n').Where(l => l.StartsWith(name.EndsWith("*") ? name.TrimEnd('*') : name + " active=")).ToArray();

    /// <summary>The world position `look OBJECT` printed for the shown object of that name.</summary>
    public static float[] Position(string look, string name)
    {
        float[][] found = Positions(look, Regex.Escape(name));
        Assert.True(found.Length > 0, name + " is not shown in: " + look);
        return found[0];
    }

    /// <summary>The world positions `look` printed for the shown objects whose names match the pattern, in order.</summary>
    public static float[][] Positions(string look, string pattern) =>
        Regex.Matches(look, "^" + pattern + @" active=True pos=\(([^)]*)\)", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value.Split(", ").Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();

    /// <summary>The names of the shown objects a `look OBJECT` printed, in order.</summary>
    public static string[] Shown(string look) =>
        Regex.Matches(look, @"^(\S+) active=True ", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Lays the plank towards the next stage, its tip off the stage centre by offset, by reading where
    /// the hero and the newest shown stage are; held is typed while the plank is held. Returns what the
    /// landing printed.
    /// </summary>
    public string Lay(float offset = 0, float settle = 4, string held = "")
    {
        string look = Ask("look Hero;look Stage*");
        float[] hero = Position(look, "Hero");
        float[] stage = Position(look, NextStage(look));
        float gap = MathF.Sqrt(MathF.Pow(stage[0] - hero[0], 2) + MathF.Pow(stage[2] - hero[2], 2));
        int frames = (int)MathF.Round((gap + offset - 0.46f) / 0.1f);
        return Ask(FormattableString.Invariant($"press;wait {frames / 60f};{held}release;wait {settle}"));
    }

    /// <summary>The newest shown stage in a `look Stage*`, the one the next plank aims at.</summary>
    public static string NextStage(string look) => Regex.Matches(look, @"^(Stage\S*\(Clone\)(\d+)) active=True", RegexOptions.Multiline)
        .OrderBy(m => int.Parse(m.Groups[2].Value)).Last().Groups[1].Value;

    /// <summary>
    /// Closes what a landing showed over the run (a rescued pet, the first chest's hero) and waits
    /// until the screen takes a touch again.
    /// </summary>
    public void Uncover()
    {
        for (int i = 0; i < 40; i++)
        {
            string look = Ask("look;look bgTouch");
            if (look.Contains("dlg DlgShowPet")) Ask("click ShowPetDlg;wait 0.6");
            else if (look.Contains("HeroTip: ")) Ask("click GameLayer BackSettlementBtn");
            else if (look.Contains("bgTouch active=True")) Ask("wait 0.5");
            else return;
        }
        Assert.Fail("the run stays covered: " + Ask("look"));
    }
}
