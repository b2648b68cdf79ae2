using System.Linq;
using Xunit;

public class RunTests
{
    [Fact]
    public void PlanksScoreByTheLandingAndTheFirstPetIsRescued()
    {
        var run = PlayerRun.Veteran().Open(seed: 3);
        run.Ask("wait 3;click SignLayer SignBtn;wait 1;click MainLayer BackDownPanelBtn;click MainLayer StartGameBtn;wait 1");
        Assert.Contains("layer LayerGame", run.Ask("look"));
        Assert.Contains("best", run.Lay());
        string good = run.Lay(0.15f);
        Assert.Contains("good", good);
        Assert.Contains("dlg DlgShowPet", run.Ask("look"));
        run.Lay(0.3f);
        string look = run.Ask("look");
        Assert.Contains("curScore: 分数：", look);
        run.Close();
        var save = run.Save;
        Assert.Equal(3, (int)save["plateCount"]);
        Assert.Equal(1, (int)save["petDatas"][0]["id"]);
        Assert.Equal(new[] { 1 }, save["selectPet"].AsArray().Select(p => (int)p));
    }
}
