/*
 * Plays scripted runs on seeded veteran saves and checks the plank game itself: landing scores,
 * the rescued pet, a plank too short to count, stage hearts and the turned path of stages, and
 * chests that give a hero or hearts. It also covers a release that arrives after the run is
 * covered, map targets that unlock the next env or wrap to the first, the pet bar's overflow, and
 * helper planks. Each test sends command scripts, reads the printed look text, and after Close
 * checks the save. Some tests then Edit the save and open a second session.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class RunTests
{
    [Fact]
    public void PlanksScoreByTheLandingAndTheFirstPetIsRescued()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        Assert.Contains("layer LayerGame", run.Ask("look"));
        // The first plank at the default offset scores best; one 0.15 off scores good.
        Assert.Contains("best", run.Lay());
        string good = run.Lay(0.15f);
        Assert.Contains("good", good);
        // The good landing rescues the first pet, and its dialog covers the run. A press is
        // refused while the dialog is up, and a release with no press taken is refused too.
        Assert.Contains("dlg DlgShowPet", run.Ask("look"));
        Assert.Contains("press: the screen is covered", run.Ask("press"));
        Assert.Contains("release: no press was taken", run.Ask("release"));
        run.Uncover();
        run.Lay(0.3f);
        string look = run.Ask("look");
        Assert.Contains("curScore: 分数：", look);
        run.Close();
        var save = run.Save;
        // Three planks were laid, so plateCount is 3, and pet 1 is both owned and selected.
        Assert.Equal(3, (int)save["plateCount"]);
        Assert.Equal(1, (int)save["petDatas"][0]["id"]);
        Assert.Equal(new[] { 1 }, save["selectPet"].AsArray().Select(p => (int)p));
    }

    [Fact]
    public void AShortPlankIsClearedAndALandingCollectsTheStageHeartAndBuildsTheNextStageTurned()
    {
        var run = PlayerRun.Veteran().Open(seed: 2);
        run.Ask(PlayerRun.ToRun);
        // With seed 2, the first built stage carries a heart as its first child.
        Assert.Matches(new Regex(@"^Stage\w+\(Clone\)1 active=True .*children=heartObj,", RegexOptions.Multiline), run.Ask("look Stage*"));

        // A 0.2-second press gives a plank that is deactivated and scores nothing.
        run.Ask("press;wait 0.2;release;wait 2");
        Assert.Contains("Plate(Clone) active=False", run.Ask("look Plate(Clone)"));
        Assert.Contains("curScore: 分数：0", run.Ask("look"));

        Assert.Contains("best", run.Lay());
        // The best landing takes that stage's heart, so the count reads 501 and the heartObj child
        // is gone.
        Assert.Contains("heartCount: 501", run.Ask("look"));
        string stages = run.Ask("look Stage*");
        Assert.DoesNotMatch(new Regex(@"^Stage\w+\(Clone\)1 .*heartObj", RegexOptions.Multiline), stages);
        // The path is turned 45° about y: the landed stage faces 45°, the next one 90° to its left.
        string landed = Regex.Match(stages, @"^(Stage\w+\(Clone\)1) active=True .*euler=\(-?0\.00, 45\.00", RegexOptions.Multiline).Groups[1].Value;
        string next = Regex.Match(stages, @"^(Stage\w+\(Clone\)2) active=True .*euler=\(-?0\.00, 315\.00", RegexOptions.Multiline).Groups[1].Value;
        Assert.NotEmpty(landed);
        Assert.NotEmpty(next);
        float[] a = PlayerRun.Position(stages, landed), b = PlayerRun.Position(stages, next);
        // The path is turned 45°, so the step from the landed stage to the next one has equal size
        // in -x and +z. For example, 3 left and 3 forward gives both sides 3 and a spacing of
        // about 4.24.
        Assert.InRange(a[0] - b[0] - (b[2] - a[2]), -0.03f, 0.03f);
        // The spacing between the two stage centres must lie between 4 and 5.
        Assert.InRange(MathF.Sqrt(MathF.Pow(a[0] - b[0], 2) + MathF.Pow(b[2] - a[2], 2)), 4f, 5f);
        run.Close();
        Assert.Equal(501, (int)run.Save["heartCount"]);
        Assert.Equal(1, (int)run.Save["plateCount"]);
    }

    [Fact]
    public void TheFirstChestGivesTheFirstMissingHeroAndLaterChestsGiveHearts()
    {
        // From curMark 48 the next best landing opens the first chest. It gives hero 2, shown in
        // the hero root and the tip, and moves nextMark to 100.
        var run = PlayerRun.Veteran(s => s["curMark"] = 48).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay();
        string chest = run.Ask("look;look heroRoot");
        Assert.Contains("HeroTip: 恭喜获得新角色小熊", chest);
        Assert.Contains("children=Hero2(Clone)", chest);
        // EquippedBtn takes the new hero, saved as selectHero 2 with heroCount 2.
        run.Ask("click GameLayer EquippedBtn;wait 2");
        Assert.Contains("heroCount: 2", run.Ask("look"));
        run.Close();
        var save = run.Save;
        Assert.Equal(2, (int)save["selectHero"]);
        Assert.Equal(new[] { 1, 2 }, save["heroDatas"].AsArray().Select(h => (int)h));
        Assert.Equal(100, (int)save["nextMark"]);

        // With hero 2 owned, a chest reached from curMark 98 gives hearts instead. The count reads
        // 600, nextMark moves from 100 to 200, and the hero list stays [1, 2].
        run.Edit(s =>
        {
            s["curMark"] = 98;
            s["taskInfos"] = new JsonArray();
        }).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay(0, settle: 8);
        string hearts = run.Ask("look");
        Assert.Contains("heartCount: 600", hearts);
        Assert.DoesNotContain("HeroTip", hearts);
        run.Close();
        save = run.Save;
        Assert.Equal(200, (int)save["nextMark"]);
        Assert.Equal(600, (int)save["heartCount"]);
        Assert.Equal(new[] { 1, 2 }, save["heroDatas"].AsArray().Select(h => (int)h));
    }

    [Fact]
    public void AReleaseReachesTheHeldPlankThoughTheChestHasCoveredTheRunSince()
    {
        var run = PlayerRun.Veteran(s => s["curMark"] = 48).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // The hero has turned and the chest is still flying to the box: the press is taken, then the
        // opened chest covers the run while the plank is held.
        run.Lay(settle: 3.4f);
        // The held argument runs a look while the press is down: bgTouch is active and the release
        // is not refused. The plank lands, scoring 8 with plateCount 2.
        string held = run.Lay(held: "look bgTouch;");
        Assert.Contains("bgTouch active=True", held);
        Assert.DoesNotContain("release:", held);
        Assert.Contains("curScore: 分数：8", run.Ask("look"));
        run.Close();
        Assert.Equal(2, (int)run.Save["plateCount"]);
    }

    [Fact]
    public void ReachingTheMapTargetUnlocksTheDesertAndThePassDialogReturnsToTheArk()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // The snow's target is 50 planks; the bar is updated before plateCount rises, so the 51st
        // landing shows 100 %.
        for (int i = 0; i < 50; i++)
        {
            run.Lay();
            run.Uncover();
        }
        // After 50 landings there is no pass dialog yet.
        Assert.DoesNotContain("dlg DlgPass", run.Ask("look"));
        run.Lay();
        string pass = run.Ask("look");
        Assert.Contains("levelRate: 100%", pass);
        Assert.Contains("envText: 恭喜解锁新场景沙漠", pass);
        // The pass dialog covers the run, so presses are refused until it is clicked away.
        Assert.Contains("press: the screen is covered", run.Ask("press"));
        run.Ask("click PassDlg;wait 1");
        string ark = run.Ask("look");
        Assert.Contains("layer LayerMain", ark);
        Assert.DoesNotContain("dlg DlgPass", ark);
        Assert.DoesNotContain("dlg DlgTaskTip", ark);
        run.Close();
        var save = run.Save;
        // The desert is saved as env 1 and unlocked, while map 2 stays locked.
        Assert.Equal(1, (int)save["env"]);
        Assert.Equal(new[] { 0, 1 }, save["unlockEnvs"].AsArray().Select(e => (int)e));
        Assert.Equal(new[] { 2 }, save["lockMaps"].AsArray().Select(e => (int)e));
    }

    [Fact]
    public void ReachingTheLastMapsTargetStartsTheProgressAgainFromTheSnow()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["env"] = 2;
            s["unlockEnvs"] = new JsonArray(0, 1, 2);
            s["lockMaps"] = new JsonArray();
        }).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // The oasis's target is 70 planks, so the 71st landing reaches 100 %.
        for (int i = 0; i < 70; i++)
        {
            run.Lay();
            run.Uncover();
        }
        run.Lay();
        string wrapped = run.Ask("look");
        // The wrap resets the level bar to 0% instead of opening the pass dialog, and env is saved
        // as 0.
        Assert.Contains("levelRate: 0%", wrapped);
        Assert.DoesNotContain("dlg DlgPass", wrapped);
        run.Close();
        Assert.Equal(0, (int)run.Save["env"]);
    }

    [Fact]
    public void AFullPetBarPaysACoinAndKeepsWhatIsLeftOfTheGain()
    {
        var run = PlayerRun.Veteran(s =>
        {
            // One owned level-1 pet with no experience, selected as the only pet.
            s["petDatas"] = new JsonArray(JsonNode.Parse("{\"index\":1,\"id\":1,\"lv\":1,\"exp\":0,\"timeGrow\":0}"));
            s["selectPet"] = new JsonArray(1);
        }).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // A best plank scores 4 and the following bear's best buff 1, on a bar of 10.
        run.Lay();
        run.Uncover();
        Assert.Contains("value=5/10", PlayerRun.Lines(run.Ask("look petSlider(Clone)"), "petSlider(Clone)")[0]);
        run.Lay();
        // The second landing adds 4 + 1 to the 5 already there. That makes 10, which fills the
        // bar, pays a coin and leaves 0/10.
        Assert.Contains("value=0/10", PlayerRun.Lines(run.Ask("look petSlider(Clone)"), "petSlider(Clone)")[0]);
        run.Close();
    }

    [Fact]
    public void TheHelperGuideGivesFivePlanksWithoutAnAdAndEachPressUsesOne()
    {
        // Guides 3 and 4 are not complete, so this run reaches the helper guide step.
        var run = PlayerRun.Veteran(s => s["completeGuids"] = new JsonArray(1, 2, 5, 6, 7, 8, 9, 10, 11, 12, 13)).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay();
        // The click is accepted and no interstitial is asked for, and five helper icons appear.
        Assert.DoesNotContain("click:", run.Ask("wait 2;click GameLayer AuxCountBtn;wait 1"));
        Assert.DoesNotContain("showAd(Interstitial", run.After("click GameLayer AuxCountBtn"));
        Assert.Equal(5, HelperIcons(run));
        // Each laid plank uses one helper, 5 -> 4. This is saved as auxiliaryCount 4, with guide 3
        // now complete.
        run.Lay();
        Assert.Equal(4, HelperIcons(run));
        run.Close();
        var save = run.Save;
        Assert.Equal(4, (int)save["auxiliaryCount"]);
        Assert.Contains(3, save["completeGuids"].AsArray().Select(g => (int)g));

        // Past the guide the helpers come only with a watched interstitial.
        run.Edit(s =>
        {
            s["completeGuids"] = new JsonArray(Enumerable.Range(1, 13).Select(i => (JsonNode)i).ToArray());
            s["auxiliaryCount"] = 0;
            s["isAuxUse"] = false;
        }).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay();
        // With every guide complete, the click asks for an interstitial. A failed video gives no
        // helpers; a closed one gives five and saves isAuxUse as true.
        Assert.Contains("showAd(Interstitial, 0)", run.Ask("wait 2;ad VideoFail;click GameLayer AuxCountBtn;wait 1"));
        Assert.Equal(0, HelperIcons(run));
        run.Ask("ad VideoClose;click GameLayer AuxCountBtn;wait 1");
        Assert.Equal(5, HelperIcons(run));
        run.Close();
        Assert.Equal(5, (int)run.Save["auxiliaryCount"]);
        Assert.True((bool)run.Save["isAuxUse"]);
    }

    /// <summary>
    /// Counts the auxObj clones printed under AuxRoot, one per helper left.
    /// </summary>
    static int HelperIcons(PlayerRun run) => Regex.Matches(run.Ask("look AuxRoot"), @"auxObj\(Clone\)").Count;
}
