/*
 * Boots the player from a fresh save and from an edited one, and reads both what it prints and
 * what it saves. A new game goes from the splash layer to the sign layer with 500 hearts, the
 * daily dialog and tasks 1 to 3. A second start shows the heart count edited into the save between
 * the runs.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameBootsToTheSignScreenLogsInAndSaves()
    {
        var run = new PlayerRun().Play("wait 0.5;look;wait 3;look;quit");
        // The text between the first and second "> look" echoes is what the first look printed,
        // taken at half a second while the splash is up.
        string splash = run.Output.Split("> look")[1];
        Assert.Contains("layer LayerSplash", splash);
        string sign = run.After("look");
        Assert.Contains("layer LayerSign", sign);
        Assert.Contains("heartCount: 500", sign);
        Assert.Contains("dlg DlgDaily", sign);
        Assert.Contains("排行榜返回来的数据..", run.Output);
        var save = run.Save;
        Assert.Equal("0", save["rankIndex"].ToString());
        Assert.Equal(500, (int)save["heartCount"]);
        // A new save holds three tasks, with ids 1, 2 and 3 in that order.
        Assert.Equal(new[] { 1, 2, 3 }, save["taskInfos"].AsArray().Select(t => (int)t["taskId"]));
    }

    [Fact]
    public void ASecondStartRestoresTheSavedGame()
    {
        // The first Play writes a save; Edit changes its heart count before the second Play starts
        // from it.
        var run = new PlayerRun().Play("wait 3;quit").Edit(s => s["heartCount"] = 123);
        run.Play("wait 3;look;quit");
        Assert.Contains("heartCount: 123", run.After("look"));
    }
}
