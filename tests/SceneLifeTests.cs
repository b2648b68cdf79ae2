/*
 * Starts the player with a seed, lets scene objects move, samples them through "look" and checks
 * where they are and how they turn. Objects turns each printed look line into a name, a shown
 * flag, a position and Euler angles, using Floats for the number lists. Turned and BarStates
 * reduce those samples to one angle or one letter per bar. The farm pets, the spinning decorations
 * and the swimming fish, the water fall with its splash, and the settlement screen are each
 * checked against numbers read from these samples.
 */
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

    /// <summary>
    /// Splits on comma plus space and parses with the invariant culture, so "1.5" reads as one and
    /// a half whatever the machine's locale is.
    /// </summary>
    static float[] Floats(string list) => list.Split(", ").Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>The angle turned between two readings, in 0..360.</summary>
    static float Turned(float before, float after) => ((after - before) % 360 + 360) % 360;

    [Fact]
    public void FarmPetsWalkOnTheirFarmsGroundAndTurnBackAtTheRailings()
    {
        // Four pets, written as (id, lv) with 1-based indices, are put into the save before the
        // player opens.
        var run = PlayerRun.Veteran(s => s["petDatas"] = JsonNode.Parse("[" + string.Join(",", new[] { (1, 1), (2, 3), (4, 5), (7, 1) }
            .Select((p, i) => $"{{\"index\":{i + 1},\"id\":{p.Item1},\"lv\":{p.Item2},\"exp\":0,\"timeGrow\":0}}")) + "]")).Open(seed: 3);
        run.Ask("wait 3");
        // Eighty samples taken half a second apart cover 40 seconds of walking, one look of every
        // clone per sample.
        var samples = Objects(run.Ask(string.Join(";", Enumerable.Repeat("wait 0.5;look *(Clone)", 80))));
        run.Close();
        // Farm n's ground is 10 by 10 about x = 12 (n - 2), z = 6, its railings at its edges.
        foreach (var (name, farm) in new[] { ("Bear(Clone)", 1), ("Bull(Clone)", 1), ("Camel(Clone)", 2), ("Zebra(Clone)", 3) })
        {
            var pet = samples.Where(o => o.name == name).ToList();
            // Exactly one sample per step shows that the pet stays present throughout.
            Assert.Equal(80, pet.Count);
            // The height may drift by at most half a unit from the first sample, so the pet stays
            // on its ground.
            Assert.All(pet, o => Assert.InRange(o.pos[1], pet[0].pos[1] - 0.5f, pet[0].pos[1] + 0.5f));
            // Farm 1 centres at x = -12, so the bear and the bull must stay in -17..-7; farm 3
            // centres at 12 and gives 7..17.
            Assert.All(pet, o => Assert.InRange(o.pos[0], 12 * (farm - 2) - 5f, 12 * (farm - 2) + 5f));
            Assert.All(pet, o => Assert.InRange(o.pos[2], 1f, 11f));
        }
        // Walking at one unit a second, pets reach a railing within 40 s and turn back from it.
        var bear = samples.Where(o => o.name == "Bear(Clone)").ToList();
        Assert.True(bear.Select(o => o.euler[1]).Distinct().Count() > 1, "the bear never turns");
        // Each bound sits one unit inside a railing of farm 1 (x -17 and -7, z 1 and 11), so at
        // least one sample must come near an edge.
        Assert.Contains(bear, o => o.pos[0] < -16 || o.pos[0] > -8 || o.pos[2] > 10 || o.pos[2] < 2);
    }

    [Fact]
    public void DecorationsTurnEveryFrameAndTheFishSwimsBetweenItsEnds()
    {
        var run = new PlayerRun().Open(seed: 3);
        // Three seconds in, the four decorations are read once, then again a quarter second later.
        var first = Objects(run.Ask("wait 3;look Windmill;look SetOut_0Halo;look Yu;look SetOut_0Ring"));
        var later = Objects(run.Ask("wait 0.25;look Windmill;look SetOut_0Halo;look Yu;look SetOut_0Ring"));
        Assert.Equal(new[] { "Windmill", "SetOut_0Halo", "Yu", "SetOut_0Ring" }, first.Select(o => o.name));
        Assert.True(first.All(o => o.active));
        // A 30 degree turn in 0.25 s means 120 degrees a second about y for the windmill; the halo
        // turns the same amount about z.
        Assert.Equal(30, Turned(first[0].euler[1], later[0].euler[1]), 2);
        Assert.Equal(30, Turned(first[1].euler[2], later[1].euler[2]), 2);
        // The fish moves a quarter unit towards -x in a quarter second, so one unit a second.
        Assert.Equal(-0.25f, later[2].pos[0] - first[2].pos[0], 2);
        // The ring on the halo turns the other way, so it keeps its angle on screen.
        Assert.Equal(0, Turned(first[3].euler[2], later[3].euler[2]), 2);

        // The fish reaches x = -18, turns about y and swims back towards +18.
        var back = Objects(run.Ask("wait 18;look Yu;wait 1;look Yu"));
        run.Close();
        // Eighteen more seconds take it to its far end, where its y angle reads 180.
        Assert.Equal(180, back[0].euler[1], 2);
        Assert.InRange(back[0].pos[0], -18f, -14f);
        // After turning it moves one unit towards +x in one second, the same speed as before.
        Assert.Equal(1f, back[1].pos[0] - back[0].pos[0], 2);
    }

    [Fact]
    public void AHeroFallingIntoTheWaterSplashesAndTheSettlementShowsItsAdItem()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        // Starts a run from the veteran save, then lays a plate at x = -2 that leaves the hero
        // over the water.
        run.Ask(PlayerRun.ToRun);
        run.Lay(-2f, 2);
        string fall = run.Ask("look effectRoot;look Hero1(Clone);look Spray(Clone)");
        // The effect root has played the falling sound.
        Assert.Contains("SoundFalling", fall);
        var hero = Objects(fall).Single(o => o.name == "Hero1(Clone)");
        var spray = Objects(fall).Single(o => o.name == "Spray(Clone)");
        Assert.True(hero.pos[1] < -3, "the hero did not fall through the water");
        // The splash is placed under the hero in x and z and near the water line in height, while
        // the hero has sunk further.
        Assert.Equal(hero.pos[0], spray.pos[0], 2);
        Assert.Equal(hero.pos[2], spray.pos[2], 2);
        Assert.InRange(spray.pos[1], -3.6f, -2.4f);

        // Skipping revival leads to the settlement dialog, where BgCenterImage is the only one of
        // the looked-at images that is shown.
        string settle = run.Ask("click ReliveDlg SkipBtn;wait 2;look;look BgCenterImage");
        run.Close();
        Assert.Contains("dlg DlgSettlement", settle);
        Assert.Equal(new[] { "BgCenterImage" }, PlayerRun.Shown(settle));
    }

    [Fact]
    public void TheLogoFollowsTheLanguageFpsAndTheFitterShowTheTaskRefreshTextShowsAndRateBarsFillBlurAndClear()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        string logos = run.Ask("wait 3;look LogoCn;look LogoEn");
        // Of the two logos only LogoCn is shown.
        Assert.Equal(new[] { "LogoCn" }, PlayerRun.Shown(logos));
        string screen = run.Ask("look;look fitter");
        // The screen look includes a frame-rate readout of 60.
        Assert.Contains("gui  60.00", screen);
        Assert.Contains("rect=(-300.00, 800.00) size=(140.00, 80.00)", screen.Split('\n').Single(l => l.StartsWith("fitter ")));

        // Goes from the sign screen to the main layer and selects the pet tab, which holds the
        // rate bars checked next.
        run.Ask("click SignLayer SignBtn;wait 1;call UpgradeCenter SetSelect PetTab;wait 1");
        // Sets a rate, then reads the five normal and five blurred parts of the bars and reduces
        // them to one letter per bar.
        string Bars(string rate) => BarStates(run.Ask($"call Rate SetRate {rate};look normal;look bokeh"));
        Assert.Equal("NNNB-", Bars("2"));
        Assert.Equal("NNNB-", Bars("5"));
        Assert.Equal("NB---", Bars("0"));
        Assert.Equal("NNNNN", Bars("4"));

        // Closes the lower panel, opens the task dialog and calls the refresh handler directly so
        // its countdown text is printed.
        string task = run.Ask("click MainLayer BackDownPanelBtn;click MainLayer TaskBtn;wait 1;call TaskRefresh OnRefresh;look");
        run.Close();
        Assert.Contains("TaskRefresh/taskText: 06:30分后刷新", task);
    }

    /// <summary>Per bar: N when its normal part shows, B when its blurred part shows, - when neither.</summary>
    static string BarStates(string look)
    {
        // Bars are paired by order: the i-th "normal" line and the i-th "bokeh" line are taken as
        // the same bar.
        var objects = Objects(look);
        bool[] normal = objects.Where(o => o.name == "normal").Select(o => o.active).ToArray();
        bool[] bokeh = objects.Where(o => o.name == "bokeh").Select(o => o.active).ToArray();
        Assert.Equal(5, normal.Length);
        // A bar with both parts shown gives '?', which no expected string contains, so that
        // assertion fails.
        return string.Concat(normal.Zip(bokeh, (n, b) => n && !b ? 'N' : b && !n ? 'B' : !n && !b ? '-' : '?'));
    }
}
