using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class SceneLifeTests
{

    /// <summary>Name, shown state, position and angles of each object a look printed.</summary>
    static List<(string name, bool active, float[] pos, float[] euler)> Objects(string look) =>
        Regex.Matches(look, @"^(\S+) active=(\w+) pos=\(([^)]*)\) euler=\(([^)]*)\)", RegexOptions.Multiline)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value == "True", Floats(m.Groups[3].Value), Floats(m.Groups[4].Value)))
            .ToList();

    static float[] Floats(string list) => list.Split(", ").Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

    static float Distance(float[] a, float[] b) => MathF.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());

    /// <summary>The names among those printed that are shown.</summary>
    static string[] Shown(string look) => Objects(look).Where(o => o.active).Select(o => o.name).ToArray();

    /// <summary>The angle turned between two readings, in 0..360.</summary>
    static float Turned(float before, float after) => ((after - before) % 360 + 360) % 360;

    [Fact]
    public void ChangingTheDestinationOnTheMapSwitchesTheSkyArkFarmEnvSceneAndRunLooks()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["unlockEnvs"] = new JsonArray(0, 1);
            s["lockMaps"] = new JsonArray(2);
        }).Open(seed: 3);
        string snow = run.Ask(PlayerRun.ToMainLayer + ";look Sky*;look Ark1Env*;look Farm1Lv0Env*;look EnvSnow;look EnvDesert");
        Assert.Equal(new[] { "SkyEnvSnow", "Ark1Env0", "Farm1Lv0Env0", "EnvSnow" }, Shown(snow));

        run.Ask("click MainLayer MapBtn;wait 1;call MapLayer OnBottomBtnMapSelectLisitener;wait 1;click MapLayer StartBtn;wait 2");
        string desert = run.Ask("look Sky*;look Ark1Env*;look Farm1Lv0Env*;look EnvSnow;look EnvDesert");
        Assert.Equal(new[] { "SkyEnvDesert", "Ark1Env1", "Farm1Lv0Env1", "EnvDesert" }, Shown(desert));
        Assert.Contains("material=Ark1Mat1 texture=Ark1Tex1", desert);
        Assert.Contains("material=Farm1Lv0Mat1 texture=Farm1Lv0Tex1", desert);

        string game = run.Ask("click MainLayer StartGameBtn;wait 1;look plane;look wharfObjs*");
        Assert.Contains("material=envObjs1", game);
        Assert.Equal(new[] { "plane", "wharfObjs1" }, Shown(game));
        run.Close();
        Assert.Equal(1, (int)run.Save["env"]);
    }

    [Fact]
    public void FarmPetsWanderAndTurnBackAtTheRailing()
    {
        var run = PlayerRun.Veteran(s => s["petDatas"] = JsonNode.Parse(
            "[{\"index\":1,\"id\":1,\"lv\":1,\"exp\":0,\"timeGrow\":0},{\"index\":2,\"id\":2,\"lv\":3,\"exp\":0,\"timeGrow\":0}]")).Open(seed: 3);
        run.Ask("wait 3");
        var samples = Objects(run.Ask(string.Join(";", Enumerable.Repeat("wait 0.5;look Bear(Clone);look Bull(Clone)", 24))));
        run.Close();
        var bear = samples.Where(o => o.name == "Bear(Clone)").ToList();
        var bull = samples.Where(o => o.name == "Bull(Clone)").ToList();
        Assert.Equal(24, bear.Count);
        Assert.True(bull.Select(o => o.pos[2]).Distinct().Count() > 2, "the bull does not walk");

        // Farm 1's railing is at z = 11: the bear walks up to it, turns and walks back.
        int far = bear.FindIndex(o => o.pos[2] == bear.Max(b => b.pos[2]));
        Assert.InRange(bear[far].pos[2], 9.5f, 10.9f);
        Assert.Equal(new[] { 0f, 0f, 0f }, bear[0].euler.Select(MathF.Abs));
        Assert.NotEqual(bear[0].euler, bear.Last().euler);
        Assert.True(bear.Last().pos[2] < bear[far].pos[2] - 1, "the bear did not walk back from the railing");
    }

    [Fact]
    public void OpeningTheDoorsSpinsTheCoinsAndVisitorsWalkToTheDeckPoints()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToMainLayer + ";click MainLayer OpenDoorBtn;wait 0.3");
        var coins = Objects(run.Ask("look openDoorCoins0;wait 0.25;look openDoorCoins0"));
        Assert.True(coins.All(c => c.active));
        Assert.Equal(30, Turned(coins[0].euler[1], coins[1].euler[1]), 2);

        string docked = run.Ask("wait 4.5;look Visiter*");
        float[][] decks = Objects(run.Ask("click OpenDoorDlg OpenDoorBtn;look DeckPoint*")).Select(o => o.pos).ToArray();
        var before = Objects(docked).Where(o => o.active && o.name.StartsWith("Visiter") && !o.name.StartsWith("VisiterPoint")).ToList();
        Assert.NotEmpty(before);
        string cruise = run.Ask(string.Join(";", Enumerable.Repeat("wait 0.1;look Visiter*", 60)));
        var visitors = Objects(cruise).Where(o => o.active && before.Any(b => b.name == o.name)).ToList();
        Assert.Contains("playing=youke_walk", cruise);
        Assert.Contains(visitors, v => decks.Any(d => Distance(v.pos, d) < 0.5f));
        string[] onArk = Regex.Match(run.Ask("look Ark"), @"^Ark .*children=(\S+)", RegexOptions.Multiline).Groups[1].Value.Split(',');
        run.Close();
        Assert.All(before, b => Assert.Contains(b.name, onArk));
    }

    [Fact]
    public void DecorationsTurnEveryFrameAndTheFishSwimsBetweenItsEnds()
    {
        var run = new PlayerRun().Open(seed: 3);
        var first = Objects(run.Ask("wait 3;look Windmill;look SetOut_0Halo;look Yu;look SetOut_0Ring"));
        var later = Objects(run.Ask("wait 0.25;look Windmill;look SetOut_0Halo;look Yu;look SetOut_0Ring"));
        Assert.Equal(new[] { "Windmill", "SetOut_0Halo", "Yu", "SetOut_0Ring" }, first.Select(o => o.name));
        Assert.True(first.All(o => o.active));
        Assert.Equal(30, Turned(first[0].euler[1], later[0].euler[1]), 2);
        Assert.Equal(30, Turned(first[1].euler[2], later[1].euler[2]), 2);
        Assert.Equal(-0.25f, later[2].pos[0] - first[2].pos[0], 2);
        // The ring on the halo turns the other way, so it keeps its angle on screen.
        Assert.Equal(0, Turned(first[3].euler[2], later[3].euler[2]), 2);

        // The fish reaches x = -18, turns about y and swims back towards +18.
        var back = Objects(run.Ask("wait 18;look Yu;wait 1;look Yu"));
        run.Close();
        Assert.Equal(180, back[0].euler[1], 2);
        Assert.InRange(back[0].pos[0], -18f, -14f);
        Assert.Equal(1f, back[1].pos[0] - back[0].pos[0], 2);
    }

    [Fact]
    public void AHeroFallingIntoTheWaterSplashesAndTheSettlementShowsItsAdItem()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToMainLayer + ";click MainLayer StartGameBtn;wait 1");
        run.Lay(-2f, 2);
        string fall = run.Ask("look effectRoot;look Hero1(Clone);look Spray(Clone)");
        Assert.Contains("SoundFalling", fall);
        var hero = Objects(fall).Single(o => o.name == "Hero1(Clone)");
        var spray = Objects(fall).Single(o => o.name == "Spray(Clone)");
        Assert.True(hero.pos[1] < -3, "the hero did not fall through the water");
        Assert.Equal(hero.pos[0], spray.pos[0], 2);
        Assert.Equal(hero.pos[2], spray.pos[2], 2);
        Assert.InRange(spray.pos[1], -3.6f, -2.4f);

        string settle = run.Ask("click ReliveDlg SkipBtn;wait 2;look;look BgCenterImage");
        run.Close();
        Assert.Contains("dlg DlgSettlement", settle);
        Assert.Equal(new[] { "BgCenterImage" }, Shown(settle));
    }

    [Fact]
    public void TheLogoFollowsTheLanguageFpsAndTheFitterShowTheTaskRefreshTextShowsAndRateBarsFillBlurAndClear()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        string logos = run.Ask("wait 3;look LogoCn;look LogoEn");
        Assert.Equal(new[] { "LogoCn" }, Shown(logos));
        string screen = run.Ask("look;look fitter");
        Assert.Contains("gui  60.00", screen);
        Assert.Contains("rect=(-300.00, 800.00) size=(140.00, 80.00)", screen.Split('\n').Single(l => l.StartsWith("fitter ")));

        run.Ask("click SignLayer SignBtn;wait 1;call UpgradeCenter SetSelect PetTab;wait 1");
        string Bars(string rate) => BarStates(run.Ask($"call Rate SetRate {rate};look normal;look bokeh"));
        Assert.Equal("NNNB-", Bars("2"));
        Assert.Equal("NNNB-", Bars("5"));
        Assert.Equal("NB---", Bars("0"));
        Assert.Equal("NNNNN", Bars("4"));

        string task = run.Ask("click MainLayer BackDownPanelBtn;click MainLayer TaskBtn;wait 1;call TaskRefresh OnRefresh;look");
        run.Close();
        Assert.Contains("TaskRefresh/taskText: 06:30分后刷新", task);
    }

    /// <summary>Per bar: N when its normal part shows, B when its blurred part shows, - when neither.</summary>
    static string BarStates(string look)
    {
        var objects = Objects(look);
        bool[] normal = objects.Where(o => o.name == "normal").Select(o => o.active).ToArray();
        bool[] bokeh = objects.Where(o => o.name == "bokeh").Select(o => o.active).ToArray();
        Assert.Equal(5, normal.Length);
        return string.Concat(normal.Zip(bokeh, (n, b) => n && !b ? 'N' : b && !n ? 'B' : !n && !b ? '-' : '?'));
    }
}
