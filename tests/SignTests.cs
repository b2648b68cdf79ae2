/*
 * Clicks through the sign screen's buttons and dialogs and checks which layer or dialog each click
 * leaves open, which sounds play and what reaches the save. One run per test is opened, driven by
 * Ask scripts of clicks, waits and looks, and closed before the save is read. Veteran saves start
 * past the first guide, while a new player first finds the bottom bar hidden. Settings, exit, the
 * tip, shop and upgrade-success dialogs each show how they close and what they keep.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class SignTests
{
    [Fact]
    public void SignButtonsOpenTheirScreensWithTheClickSound()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        // For a veteran the bottom bar is already shown once the sign screen is up.
        Assert.Contains("BottomBar active=True", run.Ask("wait 3;look BottomBar"));
        // The rank button plays the button sound and, since ranking is not open, shows only a tip.
        string rank = run.Ask("click SignLayer RankBtn;look effectRoot;look");
        Assert.Contains("sounds=SoundBtn", rank);
        Assert.Contains("tipText: 排行榜暂未开, 敬请期待", rank);
        Assert.Contains("dlg DlgCoin", run.Ask("click SignLayer HeartBtn;look"));
        // Clicking the coin dialog itself closes it before the settings button is clicked.
        Assert.Contains("dlg DlgSet", run.Ask("click CoinDlg;click SignLayer SetBtn;look"));
        Assert.Contains("dlg DlgExit", run.Ask("click SetDlg HideBtn;click SignLayer ExitBtn;look"));
        string daily = run.Ask("click ExitDlg Cancel;click SignLayer DailyBtn;look");
        // Cancel closes the exit dialog, so only the daily dialog is open after the next click.
        Assert.DoesNotContain("dlg DlgExit", daily);
        Assert.Contains("dlg DlgDaily", daily);
        Assert.Contains("layer LayerHero", run.Ask("click DailyDlg BackBtn;click SignLayer RoleBtn;wait 1;look"));
        // Closes the hero layer, enters the main layer and uses its back button, which must return
        // to the sign layer.
        run.Ask("click HeroLayer HideBtn;wait 1;click SignLayer SignBtn;wait 1;click MainLayer BackSignBtn;wait 1");
        Assert.Contains("layer LayerSign", run.Ask("look"));
        string main = run.Ask("click SignLayer SignBtn;wait 1;look;look MainCamera");
        Assert.Contains("layer LayerMain", main);
        float[] camera = PlayerRun.Position(main, "MainCamera");
        // The main layer puts the camera at (0, 43.7, -40), the same position the panel tests
        // return to.
        Assert.Equal(new[] { 0f, 43.7f, -40f }, camera);
        run.Close();
    }

    [Fact]
    public void BottomBarShowsOnlyOnceTheFirstSettingOutGuideIsDone()
    {
        var run = new PlayerRun().Open(seed: 3);
        // A new player has not done guide 1, so the bottom bar is hidden and a click on its role
        // button is refused.
        string first = run.Ask("wait 3;look BottomBar;click SignLayer RoleBtn");
        Assert.Contains("BottomBar active=False", first);
        Assert.Contains("click: RoleBtn is not shown", first);
        // Entering the main layer and coming back completes the first setting-out guide.
        run.Ask("wait 0.5;click SignLayer SignBtn;wait 1;click MainLayer BackSignBtn;wait 1");
        Assert.Contains("BottomBar active=True", run.Ask("look BottomBar"));
        run.Close();
        // The save lists guide 1 among the completed ones.
        Assert.Contains(1, run.Save["completeGuids"].AsArray().Select(g => (int)g));
    }

    [Fact]
    public void SettingsShowTheSavedValuesAndKeepTheChanges()
    {
        // The saved volume of 0.6 must show on the slider as value 0.6 of 1.
        var run = PlayerRun.Veteran(s => s["volume"] = 0.6f).Open(seed: 3);
        string opened = run.Ask("wait 3;click SignLayer SetBtn;look MusicToggle;look PowerToggle;look Slider");
        Assert.Contains("isOn=True", Line(opened, "MusicToggle"));
        Assert.Contains("isOn=True", Line(opened, "PowerToggle"));
        Assert.Contains("value=0.6/1", Line(opened, "Slider"));

        // Turning music off stops every sound on the music source and switches the toggle image to
        // its off animation.
        string off = run.Ask("click SetDlg MusicToggle;look music;look musicImage;look effectRoot");
        Assert.DoesNotContain("sounds=", Line(off, "music"));
        // Both click sounds play, each on a source added at the saved volume.
        Assert.Contains("sounds=SoundBtn@0.6,SoundBtn@0.6", Line(off, "effectRoot"));
        Assert.Contains("playing=MusicToggle_Off", Line(off, "musicImage"));
        string on = run.Ask("click SetDlg MusicToggle;look music;look musicImage");
        // Turning music on again starts the main theme.
        Assert.Contains("sounds=SoundMain", Line(on, "music"));
        Assert.Contains("playing=MusicToggle_On", Line(on, "musicImage"));
        string power = run.Ask("click SetDlg PowerToggle;look effectRoot;look powerImage");
        // With power off the effect root has no sounds, not even the click that turned it off.
        Assert.DoesNotContain("sounds=", Line(power, "effectRoot"));
        Assert.Contains("playing=PowerToggle_Off", Line(power, "powerImage"));
        Assert.Contains("value=0.4/1", run.Ask("click SetDlg Slider 0.4;look Slider"));

        // The make dialog opens above settings, and closing it leaves settings open.
        Assert.Contains("dlg DlgMake", run.Ask("click SetDlg MakeBtn;look"));
        string closed = run.Ask("click MakeDlg HideBtn;look");
        Assert.DoesNotContain("dlg DlgMake", closed);
        Assert.Contains("dlg DlgSet", closed);
        Assert.DoesNotContain("dlg DlgSet", run.Ask("click SetDlg HideBtn;look"));
        run.Close();
        JsonObject save = run.Save;
        // Music back on, power off and the slider's 0.4 are all written to the save after Close.
        Assert.True((bool)save["isMusicOn"]);
        Assert.False((bool)save["isPowerOn"]);
        Assert.Equal(0.4f, (float)save["volume"], 3);
    }

    [Fact]
    public void ExitSavesAndEndsThePlayer()
    {
        // Play runs the whole script; choosing Exit in the exit dialog ends it before the final
        // look.
        var run = PlayerRun.Veteran().Play("wait 3;click SignLayer SetBtn;click SetDlg Slider 0.3;click SetDlg HideBtn;"
            + "click SignLayer ExitBtn;click ExitDlg Exit;look", seed: 3);
        Assert.Contains("Application.Quit()", run.Output);
        // The missing "> look" echo shows that no command after the exit ran.
        Assert.DoesNotContain("> look", run.Output);
        // The volume set on the slider in the same script reached the save before the player
        // ended.
        Assert.Equal(0.3f, (float)run.Save["volume"], 3);
    }

    [Fact]
    public void SmallDialogsCloseAsTheySay()
    {
        var run = PlayerRun.Veteran(s =>
        {
            // DeepClone is needed because a JsonNode can have only one parent, and this pet is
            // also placed in farm 0's own list.
            var pet = new JsonObject { ["index"] = 1, ["id"] = 1, ["lv"] = 1, ["exp"] = 0, ["timeGrow"] = 0 };
            s["petDatas"] = new JsonArray(pet);
            // Farm 0 is built at level 1 and holds the same pet, with hearts enough for the
            // upgrades clicked below.
            s["farmDatas"][0]["lv"] = 1;
            s["farmDatas"][0]["petData"] = new JsonArray(pet.DeepClone());
            s["heartCount"] = 5000;
        }).Open(seed: 3);
        run.Ask("wait 3");
        Assert.DoesNotContain("dlg DlgCoin", run.Ask("click SignLayer HeartBtn;click CoinDlg;look"));
        // The tip dialog is still open at 1.9 s and gone by 2.1 s.
        Assert.Contains("dlg DlgTip", run.Ask("click SignLayer RankBtn;wait 1.9;look"));
        Assert.DoesNotContain("dlg DlgTip", run.Ask("wait 0.2;look"));

        // Btn_0 and Btn_5 each play the button sound and leave the shop open; ShopBtn and HideBtn
        // each close it.
        string shop = run.Ask("call UIMgr ShowDlg DlgShop;click ShopDlg Btn_0;click ShopDlg Btn_5;look;look effectRoot");
        Assert.Contains("dlg DlgShop", shop);
        Assert.Equal(2, Regex.Matches(Line(shop, "effectRoot"), "SoundBtn").Count);
        Assert.DoesNotContain("dlg DlgShop", run.Ask("click ShopDlg ShopBtn;look"));
        Assert.DoesNotContain("dlg DlgShop", run.Ask("call UIMgr ShowDlg DlgShop;click ShopDlg HideBtn;look"));

        // Upgrading a farm opens the success dialog with the UpSuccessed animation, and it closes
        // between 1.9 and 2.1 s.
        string farm = run.Ask("click SignLayer SignBtn;wait 1;click FarmUpgrade UpgrageFarmBtn;look;look img");
        Assert.Contains("dlg DlgUpSuccess", farm);
        Assert.Contains("playing=UpSuccessed", PlayerRun.Lines(farm, "img").Last());
        Assert.Contains("dlg DlgUpSuccess", run.Ask("wait 1.9;look"));
        Assert.DoesNotContain("dlg DlgUpSuccess", run.Ask("wait 0.2;look"));
        // A pet upgrade shows the same dialog with the UpPetSuccess animation instead.
        string pet = run.Ask("call UpgradeCenter SetSelect PetTab;click PetUpgrade UpgragePetBtn;look;look img");
        Assert.Contains("dlg DlgUpSuccess", pet);
        Assert.Contains("playing=UpPetSuccess", PlayerRun.Lines(pet, "img").Last());
        run.Close();
    }

    /// <summary>
    /// Single makes a missing or repeated line for the name fail the test as well.
    /// </summary>
    private static string Line(string output, string name) => PlayerRun.Lines(output, name).Single();
}
