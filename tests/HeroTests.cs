/*
 * Checks the hero layer on a veteran save with 500 hearts, reached from the sign or main layer.
 * Items and Marks turn the look output of the HeroItem(Clone) rows into their lock and select
 * marks. One test selects an owned hero and checks that the new-hero flag is cleared. The other
 * tries to unlock heroes: it pays the price when hearts suffice, and otherwise keeps the dialog
 * open with a lock mark and a coin animation.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class HeroTests
{
    [Fact]
    public void HeroLayerListsTheHeroesAndSelectsAnOwnedOne()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["heroDatas"] = new JsonArray(1, 2);
            s["curMark"] = 30;
            s["nextMark"] = 50;
            s["isNewHero"] = true;
        }).Open(seed: 3);
        string shown = run.Ask("wait 3;click SignLayer RoleBtn;wait 1;look;look HeroItem(Clone);look sliderMark;look UIHero1");
        Assert.Contains("unlockText: 角色（解锁2/14）", shown);
        Assert.Contains("heroName: 小鸭", shown);
        Assert.Contains("heroCount: 2", shown);
        Assert.Contains("curMark: 30", shown);
        Assert.Contains("nextMark: 50", shown);
        Assert.Contains("heartCount: 500", shown);
        Assert.Contains("value=30/50", shown);
        Assert.Contains("UIHero1 active=True", shown);
        string[] items = Items(shown);
        Assert.Equal(14, items.Length);
        // Hero 1 is owned and selected, hero 2 is owned but not selected, and hero 3 is locked.
        Assert.Equal(new[] { "lockObj(off),selectObj,", "lockObj(off),selectObj(off),", "lockObj,selectObj(off)," },
            items.Take(3).Select(Marks));
        // With two heroes owned, every row from the third on is locked.
        Assert.All(items.Skip(2), i => Assert.Contains("lockObj,", i));

        // HeroItem#2 clicks the second row, which moves the select mark to it and plays the
        // hero-change sound.
        string selected = run.Ask("click HeroItem#2;look;look HeroItem(Clone);look UIHero2;look effectRoot");
        Assert.Contains("heroName: 小熊", selected);
        Assert.Equal(new[] { "lockObj(off),selectObj(off),", "lockObj(off),selectObj," }, Items(selected).Take(2).Select(Marks));
        Assert.Contains("UIHero2 active=True", selected);
        Assert.Contains("SoundChangeHero", selected);
        Assert.Contains("layer LayerSign", run.Ask("click HeroLayer HideBtn;wait 1;look"));
        run.Close();
        Assert.Equal(2, (int)run.Save["selectHero"]);
        Assert.False((bool)run.Save["isNewHero"]);
    }

    [Fact]
    public void UnlockPaysThePriceOrRefusesWhenShortOfHearts()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask(PlayerRun.ToMainLayer + ";click MainLayer RoleBtn;wait 1");
        string dialog = run.Ask("click HeroItem#4;look");
        // Hero 4 costs 600, more than the 500 hearts held.
        Assert.Contains("dlg DlgUnlockHero\n  heroName: 企鹅\n  unlockHeroText: 600", dialog);

        string refused = run.Ask("click UnlockHeroDlg ConfirmBtn;look;look UnlockHeroDlg;look coinObj");
        Assert.Contains("heartCount: 500", refused);
        Assert.Contains("unlockText: 角色（解锁1/14）", refused);
        Assert.Contains("dlg DlgUnlockHero", refused);
        // The refused dialog shows its lock image at first and hides it after 1.1 s, while the
        // coin plays its scale animation until the dialog is cancelled.
        Assert.DoesNotContain("lockImg(off)", refused.Split('\n').Single(l => l.StartsWith("UnlockHeroDlg ")));
        Assert.Contains("playing=CoinScale_Scale", refused.Split('\n').Last(l => l.StartsWith("coinObj ")));
        Assert.Contains("lockImg(off)", run.Ask("wait 1.1;look UnlockHeroDlg"));
        string cancelled = run.Ask("click UnlockHeroDlg CancelBtn;look;look coinObj");
        Assert.DoesNotContain("dlg DlgUnlockHero", cancelled);
        Assert.Contains("playing=CoinScale_Idle", cancelled.Split('\n').Last(l => l.StartsWith("coinObj ")));

        // Hero 3 costs exactly the 500 hearts, leaving 0, and buying it also selects it.
        string bought = run.Ask("click HeroItem#3;click UnlockHeroDlg ConfirmBtn;wait 1;look;look HeroItem(Clone);look UIHero3");
        JsonObject save = run.Save;
        Assert.Equal(new[] { 1, 3 }, save["heroDatas"].AsArray().Select(h => (int)h));
        Assert.Equal(0, (int)save["heartCount"]);
        Assert.DoesNotContain("dlg DlgUnlockHero", bought);
        Assert.Contains("heartCount: 0", bought);
        Assert.Contains("unlockText: 角色（解锁2/14）", bought);
        Assert.Contains("heroName: 恐龙", bought);
        Assert.Equal("lockObj(off),selectObj,", Marks(Items(bought)[2]));
        Assert.Contains("UIHero3 active=True", bought);
        Assert.Contains("layer LayerMain", run.Ask("click HeroLayer HideBtn;wait 1;look"));
        run.Close();
        Assert.Equal(3, (int)run.Save["selectHero"]);
    }

    /// <summary>
    /// Only active clone rows are kept, in the order they are printed.
    /// </summary>
    private static string[] Items(string output) =>
        output.Split('\n').Where(l => l.StartsWith("HeroItem(Clone) active=True")).ToArray();

    /// <summary>The lock and select marks of an item line, e.g. "lockObj(off),selectObj,".</summary>
    private static string Marks(string item)
    {
        // Skips the nine characters of 'children=' and adds a trailing comma so the last child
        // also ends in one, e.g. 'children=lockObj,selectObj(off),icon' gives
        // 'lockObj,selectObj(off),'.
        string children = item.Substring(item.IndexOf("children=") + 9).Trim() + ",";
        return string.Concat(children.Split(',').Where(c => c.StartsWith("lockObj") || c.StartsWith("selectObj")).Select(c => c + ","));
    }
}
