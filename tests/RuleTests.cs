/*
 * Calls game code directly, without a session: tables built from tab-separated rows, AppData's
 * upgrade caps and helper counter, EventCenter's handler lists, and the time and hash helpers in
 * Utils. Config<T> feeds rows to any AbstractConfig through ReSetData, as a table file would.
 * Game() prepares the shared ConfigManager and AppData under a lock and returns the same AppData
 * on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Constants;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's rules called in the test process: config lookups, AppData's caps, EventCenter and the
/// time helpers. Statics (AppData.Instance, the singletons) live for the whole test process, so each
/// test sets up what it needs through Game() and none assumes an order.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Guards the setup in Game(), so two callers cannot both create a ConfigManager.
    /// </summary>
    static readonly object _lock = new object();

    /// <summary>A ConfigManager with a small task table and AppData.Instance on an empty save.</summary>
    static AppData Game()
    {
        lock (_lock)
        {
            // Only a caller that finds no ConfigManager instance builds one; later callers skip
            // straight to AppData.Instance.
            if (ConfigManager.Instance == null)
            {
                // A new temp folder, named with a fresh GUID, is set as the data path before the
                // config object is created or AppData.Instance is returned, so neither sees files
                // from an earlier process.
                string data = Path.Combine(Path.GetTempPath(), "ark-rules-" + Guid.NewGuid().ToString("N"));
                Application.persistentDataPath = data;
                var configs = new GameObject("ConfigManager").AddComponent<ConfigManager>();
                configs.taskConfig = Config<TaskConfig>(Enumerable.Range(1, 4).Select(i => Task(i)).ToArray());
            }
            return AppData.Instance;
        }
    }

    static T Config<T>(params string[] rows) where T : AbstractConfig
    {
        var config = ScriptableObject.CreateInstance<T>();
        // Each row is split on tabs into a list of cells, and ReSetData receives all rows at once.
        config.ReSetData(rows.Select(r => r.Split('\t').ToList()).ToList());
        return config;
    }

    /// <summary>
    /// Row builders that vary only the id, plus the level for pets, and keep every other column
    /// fixed.
    /// </summary>
    static string Task(int id) => $"{id}\ttask {id}\theart\thook\ttask_bg\t3\t0\t50\t0";

    static string Pet(int id, int lv) => $"{id}\tpet{id}\t{lv}\t100\tpet_img\t30\t1\t1\t1\tBear\t0\t10\t0.2\t0\t3\ttip";

    [Fact]
    public void StageInfoTakesTheFirstRowReachingThePlateCountElseTheHighestOfTheEnv()
    {
        var stages = Config<StageConfig>(
            "0\t0\t5\t4,5\t0,1,2",
            "1\t0\t20\t3.5,5\t0,1",
            "2\t0\t10\t3,4\t1",
            "3\t1\t50\t4\t2");
        // For plate count 6, row 1 is chosen over row 2. Both reach 6, and row 1 comes first in
        // table order even though its count of 20 is larger. For 21, no snow row reaches it, so
        // the snow row with the highest count, row 1, is used.
        Assert.Equal(0, stages.GetStageInfo(0, EnvType.EnvSnow).index);
        Assert.Equal(1, stages.GetStageInfo(6, EnvType.EnvSnow).index);
        Assert.Equal(1, stages.GetStageInfo(21, EnvType.EnvSnow).index);
        Assert.Equal(3, stages.GetStageInfo(99, EnvType.EnvDesert).index);
        // No row has the oasis env, so the lookup gives null.
        Assert.Null(stages.GetStageInfo(0, EnvType.EnvOasis));
        Assert.Equal(new[] { 3.5f, 5f }, stages.GetStageInfo(20, EnvType.EnvSnow).dis);
    }

    [Fact]
    public void PetAndFarmTablesCountDistinctPetsAndLookUpByIdAndLevel()
    {
        var pets = Config<PetConfig>(Pet(1, 1), Pet(1, 2), Pet(1, 3), Pet(2, 1));
        // Four rows hold two distinct ids, so petCount is 2. An id with no rows has max level 0,
        // and a missing id/level pair gives null.
        Assert.Equal(2, pets.petCount);
        Assert.Equal(3, pets.GetMaxLevel(1));
        Assert.Equal(1, pets.GetMaxLevel(2));
        Assert.Equal(0, pets.GetMaxLevel(7));
        Assert.Equal(2, pets.GetPetInfo(1, 2).lv);
        Assert.Null(pets.GetPetInfo(2, 2));

        var farms = Config<FarmConfig>(
            "1\tsnow\t0\t0\t0\t1.0\t0\t0\t0\ttip\t100",
            "1\tsnow\t1\t2\t3\t1.1\t2\t1\t1\ttip\t200",
            "2\tdesert\t1\t4\t3\t1.5\t4\t1\t1\ttip\t300");
        Assert.Equal(1.1f, farms.GetFarmInfo(1, 1).stageCoinBuff);
        Assert.Equal(300, farms.GetFarmInfo(2, 1).heartUp);
        // Farm 2 has only a level-1 row, so level 0 gives null.
        Assert.Null(farms.GetFarmInfo(2, 0));
    }

    [Fact]
    public void ARandomTaskIsAnyRowNotHeldWhileSomeRowIsFree()
    {
        AppData app = Game();
        var tasks = Config<TaskConfig>(Enumerable.Range(1, 5).Select(i => Task(i)).ToArray());
        // A fixed seed makes the 200 draws below repeatable.
        UnityEngine.Random.InitState(7);
        // With tasks 1-3 held, only 4 and 5 can be drawn, and 200 draws are enough to see both.
        app.taskInfos = tasks.GetTasks(0, 3);
        var drawn = Enumerable.Range(0, 200).Select(_ => tasks.GetRandomTask().taskId).Distinct().OrderBy(i => i);
        Assert.Equal(new[] { 4, 5 }, drawn);

        // With all five held no row is free, yet a task between 1 and 5 is still returned.
        app.taskInfos = tasks.GetTasks(0, 5);
        Assert.InRange(tasks.GetRandomTask().taskId, 1, 5);
    }

    [Fact]
    public void TablesReadDecimalsWithADotWhateverTheDevicesCulture()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        // The German culture writes decimals with a comma, so "3.5" and "0.2" must parse without
        // depending on the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var stages = Config<StageConfig>("0\t0\t5\t3.5,5\t0");
            Assert.Equal(new[] { 3.5f, 5f }, stages.GetStageInfo(0, EnvType.EnvSnow).dis);
            var pets = Config<PetConfig>(Pet(1, 1));
            Assert.Equal(0.2f, pets.GetPetInfo(1, 1).stageRate);
        }
        finally
        {
            // CurrentCulture is per thread; restoring it keeps the comma culture out of later
            // tests on this thread.
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void FarmAndPetLevelsStopAtTheirCapsAndTheAuxCounterStopsAtZero()
    {
        AppData app = Game();
        FarmData farm = app.GetFarmData(2);
        // One level below the cap: the first upgrade reaches the cap, the second is refused and
        // the level stays.
        farm.lv = Macros.FarmMaxLevel - 1;
        Assert.True(app.FarmUpgrade(2));
        Assert.False(app.FarmUpgrade(2));
        Assert.Equal(Macros.FarmMaxLevel, farm.lv);

        // Removing pet 9 first keeps the shared AppData from carrying another test's pet 9 into
        // this one.
        app.petDatas.RemoveAll(p => p.id == 9);
        app.petDatas.Add(new PetData(9, 5));
        Assert.True(app.PetUpgrade(9));
        Assert.False(app.PetUpgrade(9));
        Assert.Equal(6, app.GetPetData(9).lv);

        // The flag works as a counter. Two sets to true give 2; one false leaves 1, so isAux is
        // still true. Two more falses stop at 0 instead of going negative, and a later true counts
        // up to 1 again.
        app.auxiliaryCount = 0;
        app.isAux = true;
        app.isAux = true;
        app.isAux = false;
        Assert.True(app.isAux);
        app.isAux = false;
        app.isAux = false;
        Assert.False(app.isAux);
        Assert.Equal(0, app.auxiliaryCount);
        app.isAux = true;
        Assert.Equal(1, app.auxiliaryCount);
    }

    [Fact]
    public void AHandlerAddedTwiceRunsTwiceAndRemovedListenersAreNotCalled()
    {
        var events = new GameObject("EventCenterUnderTest").AddComponent<EventCenter>();
        var got = new List<object>();
        Action<object> handler = o => got.Add(o);
        events.AddEvent(EventCenter.EventKey.FarmUp, handler);
        events.AddEvent(EventCenter.EventKey.FarmUp, handler);
        events.TriggerEvent(EventCenter.EventKey.FarmUp, 1);
        Assert.Equal(new object[] { 1, 1 }, got);

        // One DelEvent removes one of the two registrations, so 2 is received once.
        events.DelEvent(EventCenter.EventKey.FarmUp, handler);
        events.TriggerEvent(EventCenter.EventKey.FarmUp, 2);
        Assert.Equal(new object[] { 1, 1, 2 }, got);

        // Deleting more times than a handler was added, or from a key it never joined, throws
        // nothing and leaves no handler behind.
        events.DelEvent(EventCenter.EventKey.FarmUp, handler);
        events.DelEvent(EventCenter.EventKey.FarmUp, handler);
        events.DelEvent(EventCenter.EventKey.CoinIdle, handler);
        events.TriggerEvent(EventCenter.EventKey.FarmUp, 3);
        events.TriggerEvent(EventCenter.EventKey.CoinIdle);
        Assert.Equal(new object[] { 1, 1, 2 }, got);
    }

    [Fact]
    public void TimesRoundTripThroughSecondsAndDatesCompareByCalendarDay()
    {
        var time = new DateTime(2024, 2, 29, 23, 59, 58);
        ulong seconds = Utils.DateTimeToSeconds(time);
        // The time converts to a fixed second count and back unchanged. Two more seconds roll past
        // midnight onto the first day of the next month.
        Assert.Equal(1709251198UL, seconds);
        Assert.Equal(time, Utils.SecondsToDateTime(seconds));
        Assert.Equal(new DateTime(2024, 3, 1), Utils.SecondsToDateTime(seconds + 2));

        // DateEqual ignores the time of day but compares year, month and day, so the same month
        // and day a year apart differ.
        Assert.True(Utils.DateEqual(time, new DateTime(2024, 2, 29, 0, 0, 1)));
        Assert.False(Utils.DateEqual(time, time.AddSeconds(2)));
        Assert.False(Utils.DateEqual(new DateTime(2023, 5, 6), new DateTime(2024, 5, 6)));

        // The MD5 of "abc" is returned as upper-case hexadecimal.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Utils.GetMD5("abc"));
    }
}
