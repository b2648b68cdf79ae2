using System;
using System.Linq;
using Xunit;

public class GuideTests
{
    static int[] Done(PlayerRun run) => run.Save["completeGuids"].AsArray().Select(g => (int)g).ToArray();

    [Fact]
    public void TheFirstRunTutorialCompletesEveryStepInOrder()
    {
        var run = new PlayerRun().Open(seed: 3);
        run.Ask("wait 3;click DailyDlg DailyBtn;wait 1.5;click DailyDlg HideBtn;wait 1");
        Assert.Contains("SetOut_0Bg active=True", run.Ask("look SetOut_0Bg"));
        run.Ask("click SignLayer SignBtn;wait 1;click MainLayer BackDownPanelBtn;click MainLayer StartGameBtn;wait 1");
        Assert.Contains("SetPlateBg active=True", run.Ask("look SetPlateBg"));
        run.Ask("wait 5");
        run.Lay();
        Assert.Contains("AuxiliyBg active=True", run.Ask("wait 1;look AuxiliyBg"));
        run.Ask("click GameLayer AuxCountBtn;wait 1");
        run.Lay();
        run.Lay(settle: 1.5f);
        Assert.Contains("SavePetBg active=True", run.Ask("look SavePetBg"));
        run.Ask("wait 5;click ShowPetDlg;wait 1");
        run.Lay(2, 3);
        run.Ask("click ReliveDlg SkipBtn;wait 1;click SettlementDlg ReStartBtn;wait 2");
        Assert.Contains("OpenDoorBg active=True", run.Ask("look OpenDoorBg"));
        run.Ask("click MainLayer OpenDoorBtn;wait 6.5");
        Assert.Contains("OpenDoor2Bg active=True", run.Ask("look OpenDoor2Bg"));
        run.Ask("click OpenDoorDlg OpenDoorBtn;wait 14");
        Assert.Contains("FarmPointBg active=True", run.Ask("look FarmPointBg"));
        run.Ask("tap Farm2;wait 1");
        Assert.Contains("UpgradeFarmBg active=True", run.Ask("look UpgradeFarmBg"));
        run.Ask("click FarmUpgrade BuildFarmBtn;wait 1");
        Assert.Contains("PetPointBg active=True", run.Ask("look PetPointBg"));
        run.Ask("call UpgradeCenter SetSelect PetTab;wait 1");
        Assert.Contains("UpgradePetBg active=True", run.Ask("look UpgradePetBg"));
        run.Ask("click PetUpgrade UpgragePetBtn;wait 1");
        Assert.Contains("UpgradePet_1Bg active=True", run.Ask("look UpgradePet_1Bg"));
        run.Ask("click PetUpgrade UpgragePetBtn;wait 1");
        Assert.Contains("RidePetBg active=True", run.Ask("look RidePetBg"));
        run.Ask("click PetUpgrade FollowBtn;wait 1");
        Assert.Contains("SetOut_1Bg active=True", run.Ask("look SetOut_1Bg"));
        run.Ask("click MainLayer StartGameBtn;wait 2");
        run.Close();
        Assert.Equal(Enumerable.Range(1, 13), Done(run).OrderBy(g => g));

        run.Play("wait 3;click SignLayer SignBtn;wait 2;look *Bg");
        Assert.DoesNotContain("Bg active=True", run.After("look *Bg"));
    }
}
