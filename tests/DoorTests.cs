/*
 * Checks the door that brings visitors. Each test edits a veteran save, where totalTime 0 lets the
 * door open at once, and walks to the main layer. It reads the visitor count through Visitors, and
 * the ticket, heart and countdown texts from the look output. Tickets per visitor are the sum of
 * the ark, farm and pet bonuses, and the total is n times that. The total reaches the hearts only
 * after the cruise, and then a two-minute countdown keeps the door shut.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class DoorTests
{
    static int Visitors(string look)
    {
        // Reads the digits after 'heartPeopleCount: X', e.g. X5 gives 5, and fails the test
        // showing the whole output when there is none.
        Match m = Regex.Match(look, @"heartPeopleCount: X(\d+)");
        Assert.True(m.Success, "no visitor count in: " + look);
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void OpeningTheDoorCountsVisitorsCreditsTheirTicketsAndRestartsTheCountdown()
    {
        // Bonus per visitor: ark level 1 (5) + farm 1 at level 2 (4) + a level 3 bear (3) = 12.
        var run = PlayerRun.Veteran(s =>
        {
            s["totalTime"] = 0;
            s["arkLv"] = 1;
            s["farmDatas"][0]["lv"] = 2;
            s["petDatas"] = JsonNode.Parse("[{\"index\":1,\"id\":1,\"lv\":3,\"exp\":0,\"timeGrow\":0}]");
        }).Open(seed: 3);
        string main = run.Ask(PlayerRun.ToMainLayer + ";look OpenDoorBtn;look visitBackTime");
        Assert.Contains("OpenDoorBtn active=True", main);
        Assert.Contains("visitBackTime active=False", main);

        // The door coins spin 2° a frame while they fly.
        string ticket = run.Ask("click MainLayer OpenDoorBtn;wait 0.3;look openDoorCoins0;wait 0.25;look openDoorCoins0;wait 3.95;look");
        // Takes the second euler angle of every active openDoorCoins0 line from the two looks 0.25
        // s apart.
        float[] spin = Regex.Matches(ticket, @"^openDoorCoins0 active=True .*euler=\([^,]*, ([\d.]+),", RegexOptions.Multiline)
            .Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // The difference is brought into 0 to 360, so -330 counts as 30. At 2° a frame, 30° in
        // 0.25 s means 15 frames, and the check allows two decimal places.
        Assert.Equal(30, ((spin[1] - spin[0]) % 360 + 360) % 360, 2);
        Assert.DoesNotContain("layer LayerMain", ticket);
        Assert.Contains("dlg DlgTicket", ticket);
        Assert.Contains("heartTicket: +12", ticket);
        int n = Visitors(ticket);
        // The visitor count is drawn at random; with seed 3 and this save it is 4 or 5.
        Assert.InRange(n, 4, 5);

        string door = run.Ask("wait 0.6;look;look MainCamera");
        Assert.DoesNotContain("dlg DlgTicket", door);
        Assert.Contains("dlg DlgOpenDoor", door);
        Assert.Equal(n, Visitors(door));
        Assert.Contains("heartTicket: +12", door);
        // The door dialog totals the tickets, e.g. 5 visitors × 12 = +60, while heartTicket still
        // shows the per-visitor 12.
        Assert.Contains("openDoorTicket: +" + 12 * n, door);
        Assert.Equal(new[] { -21.52f, 43.7f, -71.34f }, PlayerRun.Position(door, "MainCamera"));

        // The cruise: the visitors board the ark and walk about on it.
        Assert.Contains("fireworks active=True", run.Ask("wait 0.5;look fireworks"));
        string cruise = run.Ask("click OpenDoorDlg OpenDoorBtn;wait 3;look Ark;look Visiter*");
        string[] aboard = Regex.Matches(cruise, @"^(Visiter\d+) active=True.*playing=youke_walk", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(n, aboard.Length);
        // Each boarded visitor must appear among the Ark's children, and the word-boundary check
        // keeps Visiter1 from matching Visiter10.
        Assert.All(aboard, v => Assert.Matches("children=.*" + v + "\\b", cruise.Split('\n').First(l => l.StartsWith("Ark "))));
        // Over the next three seconds they walk to the deck points.
        string walk = run.Ask("look DeckPoint*;" + string.Join(";", Enumerable.Repeat("wait 0.1;look Visiter*", 30)));
        float[][] decks = PlayerRun.Positions(walk, @"DeckPoint\d");
        Assert.Equal(6, decks.Length);
        // At least one visitor position must come within 0.5 units of some deck point, by
        // straight-line distance over all three axes.
        Assert.Contains(PlayerRun.Positions(walk, @"Visiter\d+"), v => decks.Any(d => MathF.Sqrt(v.Zip(d, (a, b) => (a - b) * (a - b)).Sum()) < 0.5f));

        string back = run.Ask("wait 7;look;look MainCamera");
        Assert.Contains("layer LayerMain", back);
        Assert.DoesNotContain("dlg DlgOpenDoor", back);
        Assert.Contains("heartCount: " + (500 + 12 * n), back);
        // The countdown restarts at two minutes, and one second may already have passed when it is
        // read.
        Assert.Matches("visitBackTime: 下一批游客到来还有:(2分钟0秒|1分钟59秒)", back);
        // The camera is back at its main-layer position after the door view.
        Assert.Equal(new[] { 0f, 43.7f, -40f }, PlayerRun.Position(back, "MainCamera"));
        Assert.Contains("is not shown", run.Ask("click MainLayer OpenDoorBtn"));
        run.Close();
        Assert.Equal(500 + 12 * n, (int)run.Save["heartCount"]);
        // totalTime is saved as a recent value, within the last 60 seconds of PlayerRun.Now().
        Assert.InRange((ulong)run.Save["totalTime"], PlayerRun.Now() - 60, PlayerRun.Now());
    }

    [Fact]
    public void MoreUnlockedMapsBringMoreVisitorsAndOnlyAWatchedVideoDoublesTheTickets()
    {
        // Three maps unlocked: 14 or 15 visitors; ark level 0 alone gives 2 per visitor.
        var run = PlayerRun.Veteran(s =>
        {
            s["totalTime"] = 0;
            s["arkLv"] = 0;
            s["unlockEnvs"] = new JsonArray(0, 1, 2);
            s["lockMaps"] = new JsonArray();
        }).Open(seed: 5);
        string door = run.Ask(PlayerRun.ToMainLayer + ";click MainLayer OpenDoorBtn;wait 5.1;look");
        int n = Visitors(door);
        Assert.InRange(n, 14, 15);
        Assert.Contains("openDoorTicket: +" + 2 * n, door);

        // A failed video leaves the tickets at 2n, e.g. 28 for 14 visitors, while a watched one
        // doubles them to 4n, 56.
        Assert.Contains("openDoorTicket: +" + 2 * n, run.Ask("ad VideoFail;click OpenDoorDlg MovieBtn;wait 0.1;look"));
        Assert.Contains("openDoorTicket: 开门迎客+" + 4 * n, run.Ask("ad VideoClose;click OpenDoorDlg MovieBtn;wait 0.1;look"));
        // The tickets reach the hearts 1.7 s after the door opens.
        Assert.Contains("heartCount: 500", run.Ask("click OpenDoorDlg OpenDoorBtn;wait 1.6;look"));
        Assert.Contains("heartCount: " + (500 + 4 * n), run.Ask("wait 0.2;look"));
        // Waiting 12 s more shows the tickets are paid only once.
        Assert.Contains("heartCount: " + (500 + 4 * n), run.Ask("wait 12;look"));
        run.Close();
        Assert.Equal(500 + 4 * n, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void WhileTheCountdownRunsTheDoorStaysShut()
    {
        // A countdown started 75 s ago has 120 − 75 = 45 s left, or a few less by the time it is
        // read, hence 40 to 45.
        var run = PlayerRun.Veteran(s => s["totalTime"] = PlayerRun.Now() - 75);
        run.Open(seed: 1);
        string main = run.Ask(PlayerRun.ToMainLayer + ";look;click MainLayer OpenDoorBtn;look");
        Assert.Matches("visitBackTime: 下一批游客到来还有:0分钟(4[0-5])秒", main);
        Assert.Contains("OpenDoorBtn is not shown", main);
        Assert.DoesNotContain("dlg DlgTicket", main);
        run.Close();
    }
}
