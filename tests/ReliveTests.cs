/*
 * Plays scripted runs into a fall and checks what follows: the relive dialog and its prices,
 * relive by hearts or by video, the countdown into the settlement, the settlement's video chest
 * and restart, pause, the open-door button and the first run's guided restart. Each test opens a
 * veteran save with seed 3 so planks land the same way each time. It drives the session with Ask,
 * Lay and Uncover and reads the printed look text. The heart count saved on close confirms what
 * was paid.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class ReliveTests
{
    [Fact]
    public void HeartsBuyAReliveOnTheStageThenOnlyAWatchedVideo()
    {
        var run = PlayerRun.Veteran(s => s["heartCount"] = 1000).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay();
        run.Lay();
        Assert.Contains("petSlider(Clone) active=True", run.Ask("look petSlider*"));
        run.Uncover();
        // The stage the hero is heading for, recorded before the fall so the relive position can
        // be compared with it.
        string target = PlayerRun.NextStage(run.Ask("look Stage*"));
        // The -1.5 offset makes this landing fail after two best planks, so the relive dialog
        // shows a score of 8.
        run.Lay(-1.5f, settle: 3);
        string relive = run.Ask("look;look petSlider*");
        Assert.Contains("dlg DlgRelive", relive);
        Assert.Contains("bestScore: 最佳 8", relive);
        Assert.Contains("curScore: 8", relive);
        // The first relive is priced at 300 hearts, and the pet bar is hidden while the dialog is
        // up.
        Assert.Contains("reliveLable: 300", relive);
        Assert.Contains("rateTip: 仅剩<color=red>97%</color>", relive);
        Assert.DoesNotContain("petSlider(Clone)", relive);

        run.Ask("click ReliveDlg CoinReliveBtn;wait 1");
        string back = run.Ask("look;look Hero;look Stage*");
        Assert.DoesNotContain("dlg DlgRelive", back);
        // 1000 - 300 = 700, and the hero stands exactly where the recorded target stage is.
        Assert.Contains("heartCount: 700", back);
        Assert.Equal(PlayerRun.Position(back, target), PlayerRun.Position(back, "Hero"));

        // The hero faces the path again: a good plank takes it onto the next stage.
        string next = PlayerRun.NextStage(run.Ask("look Stage*"));
        Assert.Contains("best", run.Lay());
        string landed = run.Ask("look Hero;look Stage*");
        float[] hero = PlayerRun.Position(landed, "Hero"), stage = PlayerRun.Position(landed, next);
        Assert.InRange(hero[0] - stage[0], -0.1f, 0.1f);
        Assert.InRange(hero[2] - stage[2], -0.1f, 0.1f);
        run.Uncover();

        run.Lay(2, settle: 3);
        // The second fall asks 500, but the heart button is no longer shown: hearts buy only the
        // first relive.
        Assert.Contains("reliveLable: 500", run.Ask("look"));
        Assert.Contains("CoinReliveBtn is not shown", run.Ask("click ReliveDlg CoinReliveBtn"));
        // A failed video leaves the dialog up; a closed video counts as watched and revives
        // without touching the hearts.
        run.Ask("ad VideoFail;click ReliveDlg VideoReliveBtn;wait 1");
        Assert.Contains("dlg DlgRelive", run.Ask("look"));
        run.Ask("ad VideoClose;click ReliveDlg VideoReliveBtn;wait 1");
        string video = run.Ask("look");
        Assert.DoesNotContain("dlg DlgRelive", video);
        Assert.Contains("heartCount: 700", video);

        run.Lay(2, settle: 3);
        Assert.Contains("CoinReliveBtn is not shown", run.Ask("click ReliveDlg CoinReliveBtn"));
        // No ad result is set before this click, and the video relive still closes the dialog.
        run.Ask("click ReliveDlg VideoReliveBtn;wait 1");
        Assert.DoesNotContain("dlg DlgRelive", run.Ask("look"));
        run.Close();
        Assert.Equal(700, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void TooFewHeartsShowATipAndTheCountdownEndsInTheSettlement()
    {
        var run = PlayerRun.Veteran(s => s["heartCount"] = 100).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay(2, settle: 3);
        // 100 hearts are short of the 300 price, so a tip shows, nothing is taken, and the
        // countdown sound keeps playing.
        run.Ask("click ReliveDlg CoinReliveBtn;wait 0.2");
        string tip = run.Ask("look;look effectRoot;look redBg");
        Assert.Contains("tipText: 金币不足, 无法复活", tip);
        Assert.Contains("heartCount: 100", tip);
        Assert.Contains("SoundTimeBack", tip);
        // The fill of redBg and the shown digit are sampled now, so the later look can be measured
        // against them.
        float early = Fill(tip);
        int shown = int.Parse(Regex.Match(tip, @"timeBack: (\d)").Groups[1].Value);

        string later = run.Ask("wait 4;look;look redBg");
        // Four seconds take four off the shown digit (a 7 would read 3), and the fill falls by
        // more than 0.4.
        Assert.Contains($"timeBack: {shown - 4}", later);
        Assert.True(Fill(later) < early - 0.4f, later);

        // Six more seconds end the countdown: the relive dialog closes and the settlement opens.
        string settle = run.Ask("wait 6;look");
        Assert.DoesNotContain("dlg DlgRelive", settle);
        Assert.Contains("dlg DlgSettlement", settle);
        run.Close();
        Assert.Equal(100, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void SettlementShowsTheRunItsVideoChestPaysThreeHundredAndRestartReturnsToTheArk()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        for (int i = 0; i < 4; i++)
        {
            run.Lay();
            run.Uncover();
        }
        run.Lay(2, settle: 3);
        run.Ask("click ReliveDlg SkipBtn;wait 0.5");
        string settle = run.Ask("look");
        Assert.Contains("dlg DlgSettlement", settle);
        Assert.Contains("curScore: 分数：18", settle);
        Assert.Contains("bestScore: 最佳：18", settle);
        Assert.Contains("petCoin: +1", settle);
        // Nothing was spent on this path, so 502 is simply what the save held plus what the run
        // collected.
        Assert.Contains("heartCount: 502", settle);

        run.Ask("ad VideoFail;click SettlementDlg BgCenterImage;wait 4");
        Assert.Contains("heartCount: 502", run.Ask("look"));
        // The chest's 300 hearts arrive late: the count is still 502 after 2.5 s and 802 one
        // second later.
        run.Ask("ad VideoClose;click SettlementDlg BgCenterImage;wait 2.5");
        Assert.Contains("heartCount: 502", run.Ask("look"));
        Assert.Contains("heartCount: 802", run.Ask("wait 1;look"));

        run.Ask("click SettlementDlg ReStartBtn;wait 1");
        string ark = run.Ask("look;look music");
        Assert.Contains("layer LayerMain", ark);
        Assert.DoesNotContain("dlg DlgSettlement", ark);
        Assert.Contains("sounds=SoundMain", ark);
        run.Close();
        Assert.Equal(802, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void OpenDoorShowsOnlyOnceTheVisitorsAreDueAndOpensTheDoorsOnTheArk()
    {
        // A totalTime of now means the visitors are not due yet, so the settlement hides the
        // open-door button.
        var run = PlayerRun.Veteran(s => s["totalTime"] = PlayerRun.Now()).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay(2, settle: 3);
        run.Ask("click ReliveDlg SkipBtn;wait 0.5");
        Assert.Contains("OpenDoorBtn is not shown", run.Ask("click SettlementDlg OpenDoorBtn"));
        run.Close();

        // Edit rewrites the closed save. A totalTime of 0 makes the visitors due, and the button
        // leads to the ticket dialog on the ark with the game layer gone.
        run.Edit(s => s["totalTime"] = 0).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay(2, settle: 3);
        run.Ask("click ReliveDlg SkipBtn;wait 0.5;click SettlementDlg OpenDoorBtn;wait 4");
        string ark = run.Ask("look;look MainCamera");
        Assert.Contains("dlg DlgTicket", ark);
        Assert.DoesNotContain("dlg DlgSettlement", ark);
        Assert.DoesNotContain("layer LayerGame", ark);
        Assert.Contains("MainCamera active=True", ark);
        run.Close();
    }

    [Fact]
    public void PauseContinuesTheRunOrReturnsToTheArk()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        run.Lay();
        run.Lay();
        run.Uncover();
        // Pausing asks for an interstitial ad with argument 5 before the pause dialog opens.
        Assert.Contains("showAd(Interstitial, 5)", run.Ask("click GameLayer PauseBtn;wait 0.5"));
        Assert.Contains("dlg DlgPause", run.Ask("look"));
        run.Ask("click PauseDlg ContinueBtn;wait 0.5");
        string resumed = run.Ask("look");
        Assert.DoesNotContain("dlg DlgPause", resumed);
        Assert.Contains("layer LayerGame", resumed);
        // After Continue the run goes on, and the next plank still scores best.
        Assert.Contains("best", run.Lay());

        run.Ask("click GameLayer PauseBtn;wait 0.5;click PauseDlg ArkBtn;wait 1");
        string ark = run.Ask("look;look music;look petSlider*");
        Assert.Contains("layer LayerMain", ark);
        Assert.DoesNotContain("dlg DlgPause", ark);
        Assert.DoesNotContain("dlg DlgTaskTip", ark);
        Assert.DoesNotContain("petSlider(Clone)", ark);
        Assert.Contains("sounds=SoundMain", ark);
        run.Close();
    }

    [Fact]
    public void EarlyDeathsInTheFirstRunRestartTheRunAndItsGuideStep()
    {
        // Guide 4 is left out of the completed list, so this run is treated as the first, guided
        // run.
        var run = PlayerRun.Veteran(s => s["completeGuids"] = new JsonArray(1, 2, 3, 5, 6, 7, 8, 9, 10, 11, 12, 13)).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // Each of the two falls restarts the run instead of offering a relive: the score is back
        // to 0 and the hero is at the origin.
        for (int death = 0; death < 2; death++)
        {
            run.Lay(2, settle: 4);
            string look = run.Ask("look;look Hero");
            Assert.DoesNotContain("dlg DlgRelive", look);
            Assert.Contains("curScore: 分数：0", look);
            Assert.Equal(new[] { 0f, 0f, 0f }, PlayerRun.Position(look, "Hero"));
        }
        run.Close();
        // The restarts also remove guides 2 and 3 from the saved list, while guide 1 stays.
        var guides = run.Save["completeGuids"].AsArray().Select(g => (int)g).ToList();
        Assert.DoesNotContain(2, guides);
        Assert.DoesNotContain(3, guides);
        Assert.Contains(1, guides);
    }

    /// <summary>
    /// Reads the fill of the active redBg with the invariant culture, so a dot decimal parses under
    /// any device culture.
    /// </summary>
    static float Fill(string look) => float.Parse(Regex.Match(look, @"^redBg active=True .*fill=([\d.]+)", RegexOptions.Multiline).Groups[1].Value, CultureInfo.InvariantCulture);
}
