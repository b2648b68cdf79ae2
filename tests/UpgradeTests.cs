/*
 * Drives the main layer's upgrade panels: tapping the ark, farms and pets, swiping the boat view,
 * and paying for ark, farm and pet levels. Pets builds a pet list for the save, and each test sets
 * hearts and levels so every cost and refusal comes out exactly. Results are read from the panel
 * text, object visibility, the camera's position and the saved farm, pet and follower lists. Near
 * compares camera coordinates with a small tolerance.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class UpgradeTests
{
    /// <summary>
    /// Pets are numbered from 1 in the order given, each with no experience and no growth time.
    /// </summary>
    static JsonNode Pets(params (int id, int lv)[] pets) =>
        new JsonArray(pets.Select((p, i) => JsonNode.Parse($"{{\"index\":{i + 1},\"id\":{p.id},\"lv\":{p.lv},\"exp\":0,\"timeGrow\":0}}")).ToArray());

    /// <summary>
    /// Only the first line printed for the name is used.
    /// </summary>
    static string Line(string look, string name) => PlayerRun.Lines(look, name).First();

    [Fact]
    public void TappingTheArkAFarmOrAPetOpensItsPanelAndAnythingElseClosesIt()
    {
        var run = PlayerRun.Veteran(s => s["petDatas"] = Pets((1, 1), (4, 5))).Open(seed: 2);
        // Farm pets: each owned pet idles in the farm of its kind, in the body of its level's period.
        string farms = run.Ask(PlayerRun.ToMainLayer + ";wait 3;look Bear(Clone);look Camel(Clone)");
        // The level 1 bear stays in farm 1 (x -17..-7) and shows its Childhood body; the level 5
        // camel stays in farm 2 and shows Mature.
        Assert.InRange(PlayerRun.Position(farms, "Bear(Clone)")[0], -17f, -7f);
        Assert.Contains("children=Childhood,Growing(off),Mature(off)", Line(farms, "Bear(Clone)"));
        Assert.InRange(PlayerRun.Position(farms, "Camel(Clone)")[0], -5f, 5f);
        Assert.Contains("children=Childhood(off),Growing(off),Mature", Line(farms, "Camel(Clone)"));

        string ark = run.Ask("tap Ark;wait 3.1;look;look MainCamera");
        Assert.Contains("ArkUpgrade/arkName: 方舟", ark);
        // The ark panel moves the camera to (0, 30, -45).
        Assert.Equal(new[] { 0f, 30f, -45f }, PlayerRun.Position(ark, "MainCamera"));

        // Tapping a railing closes every panel and returns the camera to (0, 43.7, -40).
        string away = run.Ask("tap Railing;wait 3.1;look;look MainCamera");
        Assert.DoesNotContain("homePanel/", away);
        Assert.Equal(new[] { 0f, 43.7f, -40f }, PlayerRun.Position(away, "MainCamera"));

        string farm = run.Ask("tap Farm2;wait 1.1;look;look Farm1;look Farm2;look MainCamera");
        Assert.Contains("FarmUpgrade/nameText: 沙漠牧场", farm);
        // Farm 2's renderer turns on when it is picked, while farm 1's stays off.
        Assert.Contains("renderer=True", Line(farm, "Farm2"));
        Assert.Contains("renderer=False", Line(farm, "Farm1"));
        Assert.Equal(new[] { 0f, 43.7f, -21f }, PlayerRun.Position(farm, "MainCamera"));

        string pet = run.Ask("tap Camel(Clone);wait 1.1;look;look Camel(Clone);look MainCamera");
        Assert.Contains("PetUpgrade/petName: 成熟期骆驼", pet);
        float[] camel = PlayerRun.Position(pet, "Camel(Clone)");
        // The camera sits 10 above and 10 behind the camel: a camel at (x, y, z) gives (x, y + 10,
        // z - 10), each within 0.02.
        Assert.Equal(new[] { camel[0], camel[1] + 10, camel[2] - 10 }, PlayerRun.Position(pet, "MainCamera"), new Near());

        // A swipe scrolls the boat view and picks nothing. Past z = 10 a swipe further out is refused
        // and a swipe back is taken, so farm 1 can be tapped again.
        run.Ask("click MainLayer BackDownPanelBtn;wait 3.1");
        string drag = run.Ask("drag 1500;wait 2;look;look MainCamera");
        Assert.DoesNotContain("homePanel/", drag);
        float far = PlayerRun.Position(drag, "MainCamera")[2];
        Assert.InRange(far, 10f, 11f);
        // A second swipe outward leaves z where it was.
        Assert.Equal(far, PlayerRun.Position(run.Ask("drag 1500;wait 2;look MainCamera"), "MainCamera")[2]);
        Assert.True(PlayerRun.Position(run.Ask("drag -1500;wait 2;look MainCamera"), "MainCamera")[2] < 10f);
        // A swipe's speed is spent on its release, so a tap after it leaves the camera on farm 1.
        string farm1 = run.Ask("drag 300;wait 2;tap Farm1;wait 1.5;look;look MainCamera");
        Assert.Contains("FarmUpgrade/nameText: 雪原牧场", farm1);
        // After the release, tapping farm 1 puts the camera at (-5, 43.7, -34).
        Assert.Equal(new[] { -5f, 43.7f, -34f }, PlayerRun.Position(farm1, "MainCamera"));
        run.Close();
    }

    [Fact]
    public void TheArkUpgradePaysItsCostAndTakesNothingAtTheTopLevel()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["arkLv"] = 0;
            s["heartCount"] = 1000;
        }).Open(seed: 1);
        // Level 0 is the raft, with an upgrade cost of 300 and tickets of +2.
        string raft = run.Ask(PlayerRun.ToMainLayer + ";wait 3;tap Ark;look");
        Assert.Contains("arkName: 木筏", raft);
        Assert.Contains("arkUpHeart: 升级方舟  300", raft);
        Assert.Contains("arkTicket: +2", raft);

        string ark = run.Ask("click ArkUpgrade;look;look ArkItem*");
        Assert.Contains("arkName: 方舟", ark);
        Assert.Contains("arkTip: 坚固的方舟，每位游客门票+5", ark);
        Assert.Contains("arkUpHeart: 升级方舟  600", ark);
        Assert.Contains("arkTicket: +5", ark);
        // 1000 - 300 = 700 hearts; the ark's tickets rise to +5 and its item switches from
        // ArkItem0 to ArkItem1.
        Assert.Contains("heartCount: 700", ark);
        Assert.Contains("ArkItem0 active=False", ark);
        Assert.Contains("ArkItem1 active=True", ark);

        // Level 1, the last ark item, is the top: the level stays and no hearts are taken.
        string top = run.Ask("click ArkUpgrade;look");
        Assert.Contains("arkName: 方舟", top);
        Assert.Contains("heartCount: 700", top);
        run.Close();
        Assert.Equal(1, (int)run.Save["arkLv"]);
        Assert.Equal(700, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void FarmsAreBuiltAndUpgradedToLevelThreeBrowsedWithWrapAroundAndRefusedWhenShort()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["heartCount"] = 1250;
            // Farm index 2 starts built at level 1; 1250 hearts cover building and upgrading farm
            // 1.
            s["farmDatas"][2]["lv"] = 1;
        }).Open(seed: 1);
        Assert.Contains("FarmUpgrade/nameText: 雪原牧场", run.Ask(PlayerRun.ToFarmPanel + ";look"));
        // The right button goes from the snow farm to the desert farm, which is unbuilt, costs 200
        // and shows its renderer.
        string desert = run.Ask("click FarmUpgrade FarmRightBtn;look;look BuildFarmBtn;look Farm2");
        Assert.Contains("nameText: 沙漠牧场", desert);
        Assert.Contains("buildCoin: 建造  200", desert);
        Assert.Contains("BuildFarmBtn active=True", desert);
        Assert.Contains("renderer=True", Line(desert, "Farm2"));

        string built = run.Ask("click FarmUpgrade BuildFarmBtn;look;look BuildFarmBtn;look UpgrageFarmBtn");
        // Building takes 1250 - 200 = 1050 and the next upgrade costs 400.
        Assert.Contains("heartCount: 1050", built);
        Assert.Contains("dlg DlgUpSuccess", built);
        Assert.Contains("BuildFarmBtn active=False", built);
        Assert.Contains("UpgrageFarmBtn active=True", built);
        Assert.Contains("farmUpHeart: 升级  400", built);
        Assert.Contains("FarmItem2Lv1 active=True", run.Ask("wait 1;look FarmItem2Lv*"));

        string top = run.Ask("click FarmUpgrade UpgrageFarmBtn;click FarmUpgrade UpgrageFarmBtn;wait 1;look;look UpgrageFarmBtn;look FarmItem2Lv*");
        // Two upgrades take 400 and then 600, from 1050 to 50; at level 3 the farm gives a ticket
        // of 6 and its upgrade button is disabled.
        Assert.Contains("heartCount: 50", top);
        Assert.Contains("heartText: 6", top);
        Assert.Contains("interactable=False", Line(top, "UpgrageFarmBtn"));
        Assert.Contains("FarmItem2Lv3 active=True", top);
        Assert.Contains("not interactable", run.Ask("click FarmUpgrade UpgrageFarmBtn"));

        // The level button lists the three level perks, and the back button clears them.
        string perks = run.Ask("click FarmUpgrade LvBtn;look");
        Assert.Equal(new[] { "沙漠牧场1级：门票+2", "沙漠牧场2级：门票+4", "沙漠牧场3级：门票+6" },
            Regex.Matches(perks, @"farmSkillTip: (\S+)").Select(m => m.Groups[1].Value));
        Assert.DoesNotContain("farmSkillTip", run.Ask("click FarmUpgrade LvBackBtn;look"));

        // Waiting 2.1 s lets the tip dialog close; left from the desert farm gives the unbuilt
        // snow farm, whose building is refused with 50 hearts.
        string snow = run.Ask("wait 2.1;click FarmUpgrade FarmLeftBtn;click FarmUpgrade BuildFarmBtn;look");
        Assert.Contains("nameText: 雪原牧场", snow);
        Assert.Contains("tipText: 金币不足，无法建造", snow);
        Assert.Contains("heartCount: 50", snow);
        // Left from the snow farm wraps round to the oasis farm, whose upgrade is refused too, and
        // right returns to snow.
        string oasis = run.Ask("wait 2.1;click FarmUpgrade FarmLeftBtn;click FarmUpgrade UpgrageFarmBtn;look");
        Assert.Contains("nameText: 绿洲牧场", oasis);
        Assert.Contains("tipText: 金币不足，无法升级", oasis);
        Assert.Contains("heartCount: 50", oasis);
        Assert.Contains("nameText: 雪原牧场", run.Ask("click FarmUpgrade FarmRightBtn;look"));
        run.Close();
        Assert.Equal(new[] { 0, 3, 1 }, run.Save["farmDatas"].AsArray().Select(f => (int)f["lv"]));
        Assert.Equal(50, (int)run.Save["heartCount"]);
    }

    [Fact]
    public void PetsUpgradeThroughTheirPeriodsUpToLevelSixBrowseWithWrapAroundAndShowTheirTips()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["heartCount"] = 600;
            // Pets are a level 2 bear, a level 1 camel and a level 6 panda, with 600 hearts.
            s["petDatas"] = Pets((1, 2), (4, 1), (10, 6));
        }).Open(seed: 1);
        string bear = run.Ask(PlayerRun.ToFarmPanel + ";call UpgradeCenter SetSelect PetTab;look");
        Assert.Contains("petName: 幼年期北极熊", bear);
        Assert.Contains("petUpHeart: 升级 200", bear);
        // Three of ten kinds have been saved.
        Assert.Contains("petSaveCount: 3/10已拯救", bear);

        string grown = run.Ask("click PetUpgrade UpgragePetBtn;look;look Bear(Clone)");
        Assert.Contains("petName: 成长期北极熊", grown);
        Assert.Contains("petUpHeart: 升级 300", grown);
        // 600 - 200 = 400; level 3 makes the bear Growing and the next step costs 300.
        Assert.Contains("heartCount: 400", grown);
        Assert.Contains("dlg DlgUpSuccess", grown);
        Assert.Contains("children=Childhood(off),Growing,Mature(off)", Line(grown, "Bear(Clone)"));

        string shortOf = run.Ask("click PetUpgrade UpgragePetBtn;wait 2.1;click PetUpgrade UpgragePetBtn;look");
        // 400 - 300 = 100 hearts is short of the 400 needed for the next level, so that upgrade is
        // refused.
        Assert.Contains("heartCount: 100", shortOf);
        Assert.Contains("petUpHeart: 升级 400", shortOf);
        Assert.Contains("tipText: 金币不足，无法升级", shortOf);

        // Right from the first pet wraps to the last, the level 6 panda, whose upgrade button is
        // disabled; left then goes forward to the bear and to the camel.
        string panda = run.Ask("click PetUpgrade PetRightImage;look;look UpgragePetBtn");
        Assert.Contains("petName: 成熟期熊猫", panda);
        Assert.Contains("interactable=False", Line(panda, "UpgragePetBtn"));
        Assert.Contains("petName: 成长期北极熊", run.Ask("click PetUpgrade PetLeftImage;look"));
        Assert.Contains("petName: 幼年期骆驼", run.Ask("click PetUpgrade PetLeftImage;look"));

        string tips = run.Ask("click PetUpgrade PetTipBtn;look");
        // The bear's tips give each level 1 to 6 a ticket of that number, and the tip list names
        // the Mature bear.
        Assert.Equal(Enumerable.Range(1, 6).Select(lv => $"北极熊{lv}级：每位游客门票+{lv}"),
            Regex.Matches(tips, @"petTip: (\S+)").Select(m => m.Groups[1].Value).Where(t => t.StartsWith("北极熊")));
        Assert.Contains("tipItem(Clone)/petName: 成熟期北极熊", tips);
        Assert.DoesNotContain("dlg DlgPetTip", run.Ask("click PetTipDlg;look"));
        run.Close();
        // Only the bear's level changed, from 2 to 4.
        Assert.Equal(new[] { 4, 1, 6 }, run.Save["petDatas"].AsArray().Select(p => (int)p["lv"]));
    }

    [Fact]
    public void FollowAndRideAddOrRemoveThePetUpToEightFollowers()
    {
        var run = PlayerRun.Veteran(s =>
        {
            s["petDatas"] = Pets(Enumerable.Range(1, 10).Select(id => (id, 1)).ToArray());
            // Eight followers, pets 3 to 10, already fill every place.
            s["selectPet"] = new JsonArray(Enumerable.Range(3, 8).Select(id => (JsonNode)id).ToArray());
        }).Open(seed: 1);
        string bear = run.Ask(PlayerRun.ToFarmPanel + ";call UpgradeCenter SetSelect PetTab;click PetUpgrade FollowBtn;look");
        Assert.Contains("petName: 幼年期北极熊", bear);
        // The bear cannot follow since eight are following.
        Assert.Contains("tipText: 跟随已达上限", bear);
        Assert.Contains("follow: 立即跟随", bear);

        string panda = run.Ask("click PetUpgrade PetRightImage;look;click PetUpgrade FollowBtn;look");
        Assert.Contains("petName: 幼年期熊猫", panda);
        Assert.Contains("follow: 取消跟随", panda);
        // Only the text after the last "> look" echo is read, so the label has switched after
        // clicking.
        Assert.Contains("follow: 立即跟随", panda.Substring(panda.LastIndexOf("> look")));
        Assert.Contains("followCount: (7/8)", panda);

        string ride = run.Ask("click PetUpgrade PetLeftImage;click PetUpgrade RideBtn;look;look RideBtn");
        Assert.Contains("petName: 幼年期北极熊", ride);
        Assert.Contains("follow: 取消跟随", ride);
        // Riding the bear adds it as a follower, filling the eighth place again, and hides the
        // ride button.
        Assert.Contains("followCount: (8/8)", ride);
        Assert.Contains("RideBtn active=False", ride);
        run.Close();
        // The panda is gone from the followers and the bear is added at the end.
        Assert.Equal(Enumerable.Range(3, 7).Append(1), run.Save["selectPet"].AsArray().Select(p => (int)p));
    }

    [Fact]
    public void WithoutPetsThePetPanelShowsTheEmptyTipAndStartsARun()
    {
        var run = PlayerRun.Veteran().Open(seed: 1);
        // Without pets the panel shows only the empty tip, and its start button starts a game
        // layer.
        string empty = run.Ask(PlayerRun.ToFarmPanel + ";call UpgradeCenter SetSelect PetTab;look emptyTip;look upgradeContent;look StartBtn");
        Assert.Contains("emptyTip active=True", empty);
        Assert.Contains("upgradeContent active=False", empty);
        Assert.Contains("layer LayerGame", run.Ask("click PetUpgrade StartBtn;wait 1;look"));
        run.Close();
    }

    sealed class Near : System.Collections.Generic.IEqualityComparer<float>
    {
        /// <summary>
        /// Coordinates count as equal when they differ by less than 0.02.
        /// </summary>
        public bool Equals(float a, float b) => System.Math.Abs(a - b) < 0.02f;
        /// <summary>
        /// Every float gets the same hash, so Equals alone decides.
        /// </summary>
        public int GetHashCode(float f) => 0;
    }
}
