/*
 * Checks what sessions send to and show from a rank server. One test shares a local
 * RankServer.Server between two players, one checks that a new best score is uploaded, and one
 * points the session at a URL whose request fails. The assertions read the printed rpc payloads,
 * the rank dialog's texts and the values saved on close.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RankTests
{
    /// <summary>
    /// Nickname pool: the second tab-separated column of the rank name table, skipping its header
    /// row and blank lines. A saved nickname must come from this pool.
    /// </summary>
    static readonly string[] RankNames = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Configs", "RankNameConfig.tsv"))
        .Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')[1]).ToArray();

    /// <summary>The values printed after "PATH: " in a look, in order.</summary>
    static string[] Texts(string look, string path) =>
        Regex.Matches(look, "^  " + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();

    [Fact]
    public void TwoPlayersSharingAServerAreRankedByBestScoreInTheRankDialog()
    {
        using var server = new RankServer.Server();
        server.Start();
        // The first player finishes its session before the second logs in, so the server already
        // holds 120 when the second asks for the list.
        var first = PlayerRun.Veteran(s => s["maxScore"] = 120).Play("wait 3", rankUrl: server.Url);
        var second = PlayerRun.Veteran(s => s["maxScore"] = 80).Open(rankUrl: server.Url);
        string login = second.Ask("wait 3");
        string dialog = second.Ask("call UIMgr ShowDlg DlgRank;wait 1;look;look rankBg");
        string hidden = second.Ask("click RankDlg HideBtn;wait 1;look");
        second.Close();

        var own = second.Save;
        string id = own["deviceID"].ToString();
        Assert.Equal(File.ReadAllText(Path.Combine(second.Data, "device-id")).Trim(), id);
        Assert.InRange(int.Parse(own["avatarID"].ToString()), 1, 15);
        Assert.Contains(own["nickName"].ToString(), RankNames);
        // Login sends rpc 201 with the device id and avatar, then rpc 302 with the stored score of
        // 80, then rpc 301 for the list.
        Assert.Contains($"{{\"data\":{{\"rpc\":201,\"openId\":\"{id}\",\"avatarUrl\":\"{own["avatarID"]}\"", login);
        Assert.Contains($"{{\"data\":{{\"rpc\":302,\"openId\":\"{id}\",\"score\":\"80\"}}}}", login);
        Assert.Contains("\"rpc\":301", login);
        Assert.Equal("1", own["rankIndex"].ToString());

        // Items come in score order, 120 before 80, each with its own backdrop sprite.
        Assert.Equal(new[] { "1", "2" }, Texts(dialog, "rankItem(Clone)/rankIndex"));
        Assert.Equal(new[] { "120", "80" }, Texts(dialog, "rankItem(Clone)/rankScore"));
        Assert.Equal(new[] { first.Save["nickName"].ToString(), own["nickName"].ToString() }, Texts(dialog, "rankItem(Clone)/nickName"));
        Assert.Equal(new[] { "bg_02", "bg_01" },
            Regex.Matches(dialog, @"^rankBg active=True .*sprite=(\S+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
        // The saved rankIndex "1" is shown as 2: the shown place is the stored index plus one, as
        // the failed-request test's 4 -> 5 also shows.
        Assert.Equal(new[] { "2" }, Texts(dialog, "playerId"));
        Assert.Equal(new[] { "80" }, Texts(dialog, "playerScore"));
        Assert.Equal(new[] { own["nickName"].ToString() }, Texts(dialog, "nickName"));
        Assert.DoesNotContain("dlg DlgRank", hidden);
    }

    [Fact]
    public void ARunThatBeatsTheBestUploadsItAgain()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToRun);
        string landing = run.Lay();
        run.Close();
        Assert.Contains("best", landing);
        // The one best plank scores 4, and rpc 302 carries that score with the device id.
        Assert.Contains("\"rpc\":302,\"openId\":\"" + run.Save["deviceID"] + "\",\"score\":\"4\"", landing);
        Assert.Contains("上传分数返回来的数据..", landing);
    }

    [Fact]
    public void AFailedRequestLogsAnErrorAndChangesNothing()
    {
        var run = PlayerRun.Veteran(s => s["rankIndex"] = "4");
        var before = run.Save;
        // This request fails. The saved rankIndex "4" survives and shows as 5, no rank items are
        // built, and the device id is kept.
        run.Open(rankUrl: "http://127.0.0.1:9/Bridge/");
        string said = run.Ask("wait 3;call UIMgr ShowDlg DlgRank;wait 1;look");
        run.Close();
        Assert.Contains("错误..", said);
        Assert.DoesNotContain("返回来的数据", said);
        Assert.Equal(new[] { "5" }, Texts(said, "playerId"));
        Assert.Empty(Texts(said, "rankItem(Clone)/rankIndex"));
        var after = run.Save;
        Assert.Equal("4", after["rankIndex"].ToString());
        Assert.Equal(before["deviceID"].ToString(), after["deviceID"].ToString());
    }
}
