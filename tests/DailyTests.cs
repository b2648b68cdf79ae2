/*
 * Checks the daily reward dialog through PlayerRun. Yesterday builds a save whose last claim was
 * yesterday on a chosen slot, and each test drives the game with text commands such as wait,
 * click, look and ad. It then asserts on the printed output and on the saved JSON. Claiming shows
 * the slot's chest, and the slot is paid when the dialog is hidden, or doubled through
 * DoubleChestBtn after a watched video. Final counts are read from the save after run.Close.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class DailyTests
{
    [Fact]
    public void ClaimShowsTheSlotChestAndHidePaysTheSlot()
    {
        var run = Yesterday(3).Open(seed: 3);
        string opened = run.Ask("wait 3;look;look dailyChests3;look mask;look Unreward");
        // Before the claim, the button offers the reward and today's chest, dailyChests3, is still
        // hidden.
        Assert.Contains("DailyBtn/Text: 领取奖励", opened);
        Assert.Contains("dailyChests3 active=False", opened);
        // Days 1 to 3 were claimed; day 4, today's, keeps its marker and the later days lose theirs.
        Assert.Equal(new[] { true, true, true, false, false, false, false }, PlayerRun.Lines(opened, "mask").Select(l => l.Contains("active=True")));
        Assert.Equal(new[] { true, true, true, true, false, false, false }, PlayerRun.Lines(opened, "Unreward").Select(l => l.Contains("enabled=True")));

        string claimed = run.Ask("click DailyDlg DailyBtn;look;look DailyBtn;look boxAnim;look effectRoot");
        JsonObject save = run.Save;
        // lastDailyDay holds only the day of the month, so it is compared with DateTime.Now.Day.
        Assert.Equal(DateTime.Now.Day, (int)save["lastDailyDay"]);
        // The slot index moves from 3 to 4 at the claim itself, before the dialog is left.
        Assert.Equal(4, (int)save["lastDailyAwardIndex"]);
        Assert.Contains("DailyBtn/Text: 今日已领", claimed);
        Assert.Contains("interactable=False", PlayerRun.Lines(claimed, "DailyBtn").Single(l => l.Contains("children=Text")));
        Assert.Contains("playing=True", PlayerRun.Lines(claimed, "boxAnim").Single(l => l.Contains("active=True")));
        Assert.Contains("SoundChest", claimed);
        string chests = run.Ask("wait 1.5;look dailyChests*");
        // Chest names count from 0, so the slot claimed with index 3 shows dailyChests3, and after
        // 1.5 s it is the only chest left active.
        Assert.Equal(new[] { "dailyChests3" }, PlayerRun.Lines(chests, "dailyChests*").Where(l => l.Contains("active=True")).Select(l => l.Split(' ')[0]));

        Assert.DoesNotContain("dlg DlgDaily", run.Ask("click DailyDlg HideBtn;look"));
        // Hiding pays this slot's 500 hearts two seconds later: 500 + 500 = 1000.
        Assert.Contains("heartCount: 1000", run.Ask("wait 2;look"));
        // Reopening the dialog the same day shows it as claimed, and its button refuses a second
        // claim.
        string again = run.Ask("click SignLayer DailyBtn;look;click DailyDlg DailyBtn");
        Assert.Contains("DailyBtn/Text: 今日已领", again);
        Assert.Contains("click: DailyBtn is not interactable", again);
        Assert.DoesNotContain("dlg DlgDaily", run.Ask("click DailyDlg BackBtn;look"));
        run.Close();
        save = run.Save;
        Assert.Equal(1000, (int)save["heartCount"]);
        // dailyCount, like the index, ends at 4 after one claim made from 3.
        Assert.Equal(4, (int)save["dailyCount"]);
        Assert.Equal(4, (int)save["lastDailyAwardIndex"]);
    }

    [Fact]
    public void DoubleRewardIsPaidOnlyForAWatchedVideo()
    {
        var run = Yesterday(4).Open(seed: 3);
        run.Ask("wait 3;click DailyDlg DailyBtn;wait 1.5");
        // With the video answered as failed, the dialog stays open and nothing is paid: hearts
        // stay at 500 and dailyCount at 4.
        string refused = run.Ask("ad VideoFail;click DailyDlg DoubleChestBtn;wait 2;look");
        Assert.Contains("showAd(Video, 3)", refused);
        Assert.Contains("dlg DlgDaily", refused);
        JsonObject save = run.Save;
        Assert.Equal(500, (int)save["heartCount"]);
        Assert.Equal(4, (int)save["dailyCount"]);
        string watched = run.Ask("ad VideoClose;click DailyDlg DoubleChestBtn;wait 2;look");
        Assert.DoesNotContain("dlg DlgDaily", watched);
        // A watched video closes the dialog and pays the fifth slot twice: 2100 − 500 = 1600,
        // which is twice 800.
        Assert.Contains("heartCount: 2100", watched);
        run.Close();
        save = run.Save;
        Assert.Equal(2100, (int)save["heartCount"]);
        Assert.Equal(5, (int)save["dailyCount"]);
    }

    [Fact]
    public void HeroSlotsGiveTheHeroOrHeartsIfOwnedAndTheSlotWraps()
    {
        var run = Yesterday(2);
        // Claiming slot 3 from dailyCount 2 gives hero 3, which was not owned, selects it and
        // marks it new, and pays no hearts.
        run.Play("wait 3;click DailyDlg DailyBtn;wait 1.5;click DailyDlg UserBtn;wait 2", seed: 3);
        JsonObject save = run.Save;
        Assert.Equal(new[] { 1, 3 }, save["heroDatas"].AsArray().Select(h => (int)h));
        Assert.Equal(3, (int)save["selectHero"]);
        Assert.True((bool)save["isNewHero"]);
        Assert.Equal(500, (int)save["heartCount"]);
        Assert.Equal(3, (int)save["dailyCount"]);

        // The streak is put at its last slot, 6, with hero 14 already owned.
        run.Edit(s =>
        {
            s["lastDailyDay"] = DateTime.Now.AddDays(-1).Day;
            s["dailyCount"] = 6;
            s["lastDailyAwardIndex"] = 6;
            s["heroDatas"].AsArray().Add(14);
        });
        run.Play("wait 3;click DailyDlg DailyBtn;wait 1.5;click DailyDlg HideBtn;wait 2", seed: 3);
        save = run.Save;
        Assert.Equal(new[] { 1, 3, 14 }, save["heroDatas"].AsArray().Select(h => (int)h));
        // The owned hero is paid as hearts instead, 1700 − 500 = 1200, and dailyCount goes from 6
        // to 0 rather than 7, so the streak starts over.
        Assert.Equal(1700, (int)save["heartCount"]);
        Assert.Equal(0, (int)save["dailyCount"]);
    }

    /// <summary>A saved game whose last claim was yesterday, on the given slot of the streak.</summary>
    private static PlayerRun Yesterday(int slot) => PlayerRun.Veteran(s =>
    {
        // Only the day of the month is stored, e.g. 31 when today is the 1st of the next month.
        s["lastDailyDay"] = DateTime.Now.AddDays(-1).Day;
        s["dailyCount"] = slot;
        s["lastDailyAwardIndex"] = slot;
    });
}
