/*
 * Drives a scripted player session through the map screen and checks the labels, destination tip,
 * heart count and scenery that the game prints, then the values saved on close. Each test builds a
 * veteran save and opens a session with a fixed seed. It sends semicolon-joined command strings
 * through Ask and matches the printed look text with regexes. The save is read only after Close.
 * The helpers turn that text into arrays, so a whole row of labels or backdrop alphas can be
 * compared at once.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Script that reaches the map screen: the main-layer route, a click on the map button, then a
    /// one-second wait.
    /// </summary>
    const string ToMap = PlayerRun.ToMainLayer + ";click MainLayer MapBtn;wait 1";

    /// <summary>
    /// Collects the label after each "MapItemN/startBtn: " line in print order, so index 0 is the
    /// first map item; with three items every array below has three entries.
    /// </summary>
    static string[] Labels(string look) =>
        Regex.Matches(look, @"MapItem\d/startBtn: (\S+)").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>The alpha of each map item's backdrop: 1 for the item the scroller rests on.</summary>
    static string[] Backdrops(string look) =>
        Regex.Matches(look, @"^bg active=True .*color=RGBA\([^)]*, ([\d.]+)\)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Casts each element of a saved JSON array to int, so a saved list compares directly with an
    /// int array.
    /// </summary>
    static int[] Ints(JsonNode array) => array.AsArray().Select(n => (int)n).ToArray();

    [Fact]
    public void UnlockingTheDesertPaysItsCostMakesItTheDestinationAndTheArkAndTheRunGoThere()
    {
        var run = PlayerRun.Veteran(s => s["heartCount"] = 1700).Open(seed: 1);
        string snow = run.Ask(ToMap + ";look;look Sky*;look Ark1Env*;look Farm1Lv0Env*;look EnvSnow;look EnvDesert");
        Assert.Contains("layer LayerMap", snow);
        Assert.Equal(new[] { "已选择", "未解锁", "未解锁" }, Labels(snow));
        Assert.Contains("mapTip: 当前目的地：雪原", snow);
        Assert.Contains("heartCount: 1700", snow);
        Assert.Equal(new[] { "SkyEnvSnow", "Ark1Env0", "Farm1Lv0Env0", "EnvSnow" }, PlayerRun.Shown(snow));

        // One step down makes the desert the destination while it is still locked. The tip gets
        // the locked suffix, the 800-heart price shows, and the snow's label drops from "已选择" to
        // "已解锁".
        string desert = run.Ask("call MapLayer OnBottomBtnMapSelectLisitener;look");
        Assert.Contains("mapTip: 当前目的地：沙漠(未解锁)", desert);
        Assert.Contains("unlockCoinText: 800", desert);
        Assert.Equal(new[] { "已解锁", "未解锁", "未解锁" }, Labels(desert));

        // A second tap while the lock opens pays nothing more.
        string paid = run.Ask("click MapLayer ExploreBtn;click MapLayer ExploreBtn;look;look lockImg");
        // Hearts still read 1700 while the lock animation plays, so neither tap has taken anything
        // yet.
        Assert.Contains("heartCount: 1700", paid);
        Assert.Contains("playing=Lock", paid);
        string unlocked = run.Ask("wait 3;look");
        Assert.Contains("mapTip: 当前目的地：沙漠", unlocked);
        Assert.DoesNotContain("(未解锁)", unlocked);
        // After the animation the price is taken once: 1700 - 800 = 900. Paying for both taps
        // would leave 100.
        Assert.Contains("heartCount: 900", unlocked);
        Assert.Equal(new[] { "已解锁", "已选择", "未解锁" }, Labels(unlocked));

        // The map just unlocked is the destination: the ark, its farms and the run go there.
        string main = run.Ask("click MapLayer StartBtn;wait 1;look;look Sky*;look Ark1Env*;look Farm1Lv0Env*;look EnvSnow;look EnvDesert");
        Assert.Contains("layer LayerMain", main);
        // Every scenery set now shows its index-1 variant, matching the env value 1 saved below.
        Assert.Equal(new[] { "SkyEnvDesert", "Ark1Env1", "Farm1Lv0Env1", "EnvDesert" }, PlayerRun.Shown(main));
        Assert.Contains("material=Ark1Mat1 texture=Ark1Tex1", main);
        Assert.Contains("material=Farm1Lv0Mat1 texture=Farm1Lv0Tex1", main);
        string game = run.Ask("click MainLayer StartGameBtn;wait 1;look plane;look wharfObjs*;look Stage*(Clone)*");
        Assert.Contains("material=envObjs1", game);
        Assert.Equal(new[] { "plane", "wharfObjs1" }, PlayerRun.Shown(game).Where(n => !n.StartsWith("Stage")));
        Assert.Contains(PlayerRun.Shown(game), n => n.StartsWith("Stage"));
        Assert.All(PlayerRun.Shown(game).Where(n => n.StartsWith("Stage")), n => Assert.StartsWith("StageEnvDesert", n));
        run.Close();
        var save = run.Save;
        // Only envs 0 and 1 are unlocked, while map 2 stays in lockMaps.
        Assert.Equal(1, (int)save["env"]);
        Assert.Equal(new[] { 0, 1 }, Ints(save["unlockEnvs"]));
        Assert.Equal(new[] { 2 }, Ints(save["lockMaps"]));
        Assert.Equal(900, (int)save["heartCount"]);
    }

    [Fact]
    public void LockedMapsCannotBeChosenNorUnlockedWithTooFewHearts()
    {
        // The save starts on the desert with 100 hearts, far short of the oasis's 1500.
        var run = PlayerRun.Veteran(s =>
        {
            s["heartCount"] = 100;
            s["env"] = 1;
            s["unlockEnvs"] = new JsonArray(0, 1);
            s["lockMaps"] = new JsonArray(2);
        }).Open(seed: 1);
        string desert = run.Ask(ToMap + ";look;look bg");
        Assert.Equal(new[] { "已解锁", "已选择", "未解锁" }, Labels(desert));
        Assert.Contains("mapTip: 当前目的地：沙漠", desert);
        // Only the backdrop of the chosen item has alpha 1, here the second item.
        Assert.Equal(new[] { "0.000", "1.000", "0.000" }, Backdrops(desert));

        // Down twice stops at the oasis, which stays locked and unchosen.
        string oasis = run.Ask("call MapLayer OnBottomBtnMapSelectLisitener;call MapLayer OnBottomBtnMapSelectLisitener;click MapLayer ExploreBtn;look");
        Assert.Contains("mapTip: 当前目的地：绿洲(未解锁)", oasis);
        Assert.Contains("unlockCoinText: 1500", oasis);
        Assert.Contains("tipText: 金币不足", oasis);
        Assert.Contains("heartCount: 100", oasis);
        Assert.Equal(new[] { "已解锁", "已解锁", "未解锁" }, Labels(oasis));
        // After the wait, the select button on the locked oasis is refused with its own tip, and
        // the map layer stays open.
        string refused = run.Ask("wait 2.1;click MapLayer SelectBtn;look");
        Assert.Contains("layer LayerMap", refused);
        Assert.Contains("tipText: 该地图尚未解锁", refused);

        // Up three times stops at the snow, which is unlocked and becomes the destination.
        string snow = run.Ask("call MapLayer OnTopBtnMapSelectLisitener;call MapLayer OnTopBtnMapSelectLisitener;call MapLayer OnTopBtnMapSelectLisitener;wait 1.5;look;look bg");
        Assert.Contains("mapTip: 当前目的地：雪原", snow);
        Assert.Equal(new[] { "已选择", "已解锁", "未解锁" }, Labels(snow));
        // The full-alpha backdrop follows the selection back to the first item.
        Assert.Equal(new[] { "1.000", "0.000", "0.000" }, Backdrops(snow));
        string main = run.Ask("click MapLayer SelectBtn;wait 1;look;look Sky*");
        Assert.Contains("layer LayerMain", main);
        Assert.Contains("SkyEnvSnow active=True", main);
        run.Close();
        var save = run.Save;
        // Choosing the snow is saved as env 0; the unlocked list and the hearts are unchanged.
        Assert.Equal(0, (int)save["env"]);
        Assert.Equal(new[] { 0, 1 }, Ints(save["unlockEnvs"]));
        Assert.Equal(100, (int)save["heartCount"]);
    }
}
