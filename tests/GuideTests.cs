/*
 * Plays the whole first-run tutorial on a new save. After the daily dialog is cleared, each
 * Tutorial step's background object, named with a Bg suffix, must be active before its commands
 * run. Commands go to run.Ask, except lay commands and die, which become Lay calls. Afterwards the
 * save lists guides 1 to 13, and a new launch shows no background.
 */
using System.Linq;
using Xunit;

public class GuideTests
{
    /// <summary>Before each command, the step whose background must be shown.</summary>
    static readonly (string step, string then)[] Tutorial =
    {
        ("SetOut_0", "click SignLayer SignBtn;wait 1;click MainLayer BackDownPanelBtn;click MainLayer StartGameBtn;wait 1"),
        ("SetPlate", "wait 5;lay"),
        ("Auxiliy", "click GameLayer AuxCountBtn;wait 1;lay;lay 1.5"),
        ("SavePet", "wait 5;click ShowPetDlg;wait 1;die;click ReliveDlg SkipBtn;wait 1;click SettlementDlg ReStartBtn;wait 2"),
        ("OpenDoor", "click MainLayer OpenDoorBtn;wait 6.5"),
        ("OpenDoor2", "click OpenDoorDlg OpenDoorBtn;wait 14"),
        ("FarmPoint", "tap Farm2;wait 1"),
        ("UpgradeFarm", "click FarmUpgrade BuildFarmBtn;wait 1"),
        ("PetPoint", "call UpgradeCenter SetSelect PetTab;wait 1"),
        ("UpgradePet", "click PetUpgrade UpgragePetBtn;wait 1"),
        ("UpgradePet_1", "click PetUpgrade UpgragePetBtn;wait 1"),
        ("RidePet", "click PetUpgrade FollowBtn;wait 1"),
        ("SetOut_1", "click MainLayer StartGameBtn;wait 2"),
    };

    [Fact]
    public void TheFirstRunTutorialShowsAndCompletesEveryStepInOrder()
    {
        var run = new PlayerRun().Open(seed: 3);
        run.Ask("wait 3;click DailyDlg DailyBtn;wait 1.5;click DailyDlg HideBtn;wait 1");
        foreach (var (step, then) in Tutorial)
        {
            Assert.Contains(step + "Bg active=True", run.Ask($"look {step}Bg"));
            foreach (string command in then.Split(';'))
            {
                // Plain lay settles for 4 s and any other lay command, such as lay 1.5, for 1.5 s;
                // die is played as Lay(2, 3).
                if (command.StartsWith("lay")) run.Lay(settle: command == "lay" ? 4 : 1.5f);
                else if (command == "die") run.Lay(2, 3);
                else run.Ask(command);
            }
        }
        run.Close();
        // Thirteen steps give ids 1 to 13, and sorting makes the order they were saved in
        // irrelevant.
        Assert.Equal(Enumerable.Range(1, 13), run.Save["completeGuids"].AsArray().Select(g => (int)g).OrderBy(g => g));

        run.Play("wait 3;click SignLayer SignBtn;wait 2;look *Bg");
        Assert.DoesNotContain("Bg active=True", run.After("look *Bg"));
    }
}
