/*
 * Checks the task list: the dialog rows and their countdown, tasks added for time away, and
 * payment of reached tasks from the run's task tip. Each test edits the veteran save's taskInfos,
 * curTime and outTime or plateCount before opening, so time away and progress are fixed. Row
 * builds the pattern for one dialog row. After Close the save's taskInfos, completeTasks and
 * heartCount show what was added and paid.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class TaskTests
{

    [Fact]
    public void TheTaskDialogListsTheHeldTasksWithProgressRewardAndRefillCountdown()
    {
        var run = PlayerRun.Veteran(s => s["plateCount"] = 2).Open(seed: 3);
        run.Ask(PlayerRun.ToMainLayer + ";click MainLayer TaskBtn;wait 1");
        string list = run.Ask("look");
        Assert.Contains("dlg DlgTask", list);
        // The countdown may read 5 h 59 min or 6 h 0 min, depending on whether a minute passes
        // before the look.
        Assert.Matches(@"timeBack: (5小时59分|6小时0分)后刷新", list);
        // Two plates already laid give 2 of 3 for the plate task, whose reward is 50; the other
        // rows give the rescue and role tasks with 80 and 100.
        Assert.Matches(Row("铺设木板2/3块", 50), list);
        Assert.Matches(Row("拯救小动物0/1只", 80), list);
        Assert.Matches(Row("拥有角色1/2个", 100), list);
        run.Ask("click TaskDlg HideBtn;wait 0.5");
        Assert.DoesNotContain("dlg DlgTask", run.Ask("look"));
        run.Close();
    }

    [Fact]
    public void TheTaskDialogAddsATaskWhenItsSixHoursAreOver()
    {
        ulong now = PlayerRun.Now();
        var run = PlayerRun.Veteran(s =>
        {
            // One task is kept, and the last time is set 7 hours back, past one six-hour period.
            s["taskInfos"] = new JsonArray(s["taskInfos"][0].DeepClone());
            s["curTime"] = now - 7 * 3600;
            s["outTime"] = now - 7 * 3600 + 60;
        });
        run.Open(seed: 3);
        run.Ask(PlayerRun.ToMainLayer + ";click MainLayer TaskBtn;wait 1");
        // The first opening starts a new countdown of about six hours.
        Assert.Matches(@"timeBack: (5小时59分|6小时0分)后刷新", run.Ask("look"));
        run.Ask("click TaskDlg HideBtn;wait 0.5;click MainLayer TaskBtn;wait 1");
        // When the dialog is opened again it lists the added task as well.
        Assert.Equal(2, Regex.Matches(run.Ask("look"), @"taskItem\(Clone\)/taskText").Count);
        run.Close();
        Assert.Equal(2, run.Save["taskInfos"].AsArray().Count);
    }

    [Fact]
    public void AReachedTaskInTheRunTipIsPaidOnceAndLeavesTheList()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        // A run opens with the task tip dialog, and after 4 s the plate counter button is shown.
        Assert.Contains("dlg DlgTaskTip", run.Ask("look"));
        run.Ask("wait 4");
        Assert.Contains("AuxCountBtn active=True", run.Ask("look AuxCountBtn"));
        // Three laid and uncovered plates complete the plate task, while the heart count stands at
        // 501.
        for (int i = 0; i < 3; i++)
        {
            run.Lay();
            run.Uncover();
        }
        Assert.Contains("heartCount: 501", run.Ask("look"));

        run.Ask("click GameLayer TaskTipBtn;wait 0.5");
        string done = run.Ask("look");
        Assert.Contains("taskTip: 铺设木板3/3块", done);
        // At half a second after the tip button the reached tasks show, but nothing is paid yet.
        Assert.Contains("heartCount: 501", done);
        // Within two seconds 130 hearts arrive, the rewards 50 and 80 of tasks 1 and 2, giving
        // 631.
        Assert.Contains("heartCount: 631", run.Ask("wait 1.5;look"));

        run.Ask("click GameLayer TaskTipBtn;wait 2");
        string after = run.Ask("look");
        // A second click pays nothing more, and the paid plate task has left the tip.
        Assert.Contains("heartCount: 631", after);
        Assert.DoesNotContain("铺设木板", after);
        Assert.Contains("taskTip: 拥有角色1/2个", after);

        // The hide button plays the tip's hide animation and the show button its enter animation.
        Assert.Contains("playing=TaskTipDlg_Hide", run.Ask("click TaskTipDlg HideTaskBtn;look TaskTipDlg"));
        Assert.Contains("playing=TaskTipDlg_Enter", run.Ask("wait 1;click TaskTipDlg ShowBtn;look TaskTipDlg"));
        run.Close();
        var save = run.Save;
        Assert.Equal(631, (int)save["heartCount"]);
        // Only task 3 is still held, and tasks 1 and 2 are recorded as complete.
        Assert.Equal(new[] { 3 }, save["taskInfos"].AsArray().Select(t => (int)t["taskId"]));
        Assert.Equal(new[] { 1, 2 }, save["completeTasks"].AsArray().Select(t => (int)t).OrderBy(t => t));
    }

    [Fact]
    public void ATaskReachedBeforeTheRunIsPaidThoughTheRunIsLeftDuringItsAnimation()
    {
        // Three plates before the run mean the plate task is already reached; the pause dialog's
        // ark button leaves the run within two seconds.
        var run = PlayerRun.Veteran(s => s["plateCount"] = 3)
            .Play(PlayerRun.ToRun + ";click GameLayer PauseBtn;click PauseDlg ArkBtn;wait 2;look", seed: 3);
        Assert.Contains("layer LayerMain", run.After("look"));
        var save = run.Save;
        // The 50 heart reward is still paid and task 1 recorded as complete.
        Assert.Equal(550, (int)save["heartCount"]);
        Assert.Equal(new[] { 1 }, save["completeTasks"].AsArray().Select(t => (int)t));
    }

    [Fact]
    public void TimeAwayAddsOneTaskPerSixHoursUpToThreeAtStartAndOnTheRunTip()
    {
        ulong before = PlayerRun.Now();
        var run = PlayerRun.Veteran(s =>
        {
            s["taskInfos"] = new JsonArray();
            // Thirteen hours away hold two six-hour periods, so two tasks are added to an empty
            // list.
            s["curTime"] = (ulong)s["outTime"] - 13 * 3600;
        }).Play("wait 3");
        Assert.Equal(2, run.Save["taskInfos"].AsArray().Count);
        // Starting writes a new outTime taken no earlier than the test's start.
        Assert.True((ulong)run.Save["outTime"] >= before);

        // Twenty-five hours would add four periods, but the list stops at three tasks.
        run.Edit(s => s["curTime"] = (ulong)s["outTime"] - 25 * 3600).Play("wait 3");
        Assert.Equal(3, run.Save["taskInfos"].AsArray().Count);

        run.Edit(s =>
        {
            s["taskInfos"] = new JsonArray(s["taskInfos"][0].DeepClone());
            // Seven hours away with one task held, so the run's task tip adds one more.
            s["curTime"] = PlayerRun.Now() - 7 * 3600;
            s["outTime"] = PlayerRun.Now() - 7 * 3600 + 60;
        }).Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        Assert.Equal(2, Regex.Matches(run.Ask("look"), @"taskItem\(Clone\)/taskTip").Count);
        run.Close();
        Assert.Equal(2, run.Save["taskInfos"].AsArray().Count);
    }

    /// <summary>A task row of the task dialog: its text, then its heart reward.</summary>
    static Regex Row(string text, int reward) => new Regex($@"taskItem\(Clone\)/taskText: {Regex.Escape(text)}\r?\n\s*taskItem\(Clone\)/heartReward: \+{reward}\r?\n");
}
