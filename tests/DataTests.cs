/*
 * Checks that the game's data tables load from the shipped file and from text, survive a save and
 * reload, and turn cells into values by fixed rules. SfRsdTable holds one global table set, so
 * every test changes state that the others read. xUnit disposes each test's instance, and Dispose
 * puts the shipped data back. Snapshot flattens every row into text so two loads can be compared
 * whole. LoadText captures what the loader prints, so tests can look for warnings or for the
 * message of a cell that failed.
 */
using System.Text;
using WelteDor;
using Xunit;

// J1 (load the game data) and J2 (save the tables and read them back), then the conversion rules
// the loading rests on.
public class DataTests : IDisposable
{
    // The tables are shared: each test leaves the shipped data loaded.
    public void Dispose() => SfRsdTable.Load("Data/data", RsdTableFormat.Client);

    /// <summary>
    /// The shipped data as a plain file beside the test binaries. J1 reads it as text so the same
    /// tables can be loaded by a second path.
    /// </summary>
    static string DataFile => Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "data.json");

    // Every row of every table, one line each, references written as "#Index".
    static string Snapshot()
    {
        var sb = new StringBuilder();
        // The text follows the order the rows come out in, so two snapshots match only if both
        // loads give the same rows in the same order.
        var e = SfRsdTable.GetTable("SfRsdData").GetEnumerator();
        while (e.MoveNext())
        {
            var row = (SfRsdData)e.Current;
            sb.Append(row.GetType().Name);
            foreach (var f in RsdFieldInfo.GetFields(row.GetType(), false, false))
                sb.Append(' ').Append(f.Name).Append('=').Append(f.ToJson(row, RsdConvertFormat.None).ToString());
            sb.Append('\n');
        }
        return sb.ToString();
    }

    // Loads a small table set from text and returns what the loader reported.
    static string LoadText(string json)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, so a failed load
        // still restores the console for later tests. LoadFromText must return true even when some
        // cells fail, as the last test shows.
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Assert.True(SfRsdTable.LoadFromText(json, RsdTableFormat.Client)); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    [Fact]
    public void J1_GameDataLoadsWithItsReferences()
    {
        Assert.True(SfRsdTable.Load("Data/data", RsdTableFormat.Client));

        var grass = SfRsdData<RDIEnvironment>.GetAt(11001);
        Assert.Equal("Grass", grass.Name);
        // Row 11001 is one object, reached both as RDIEnvironment and through the RDItem table.
        Assert.Same(grass, SfRsdData<RDItem>.GetAt(11001));
        // A row's Type names a Script, which must be a class in the same assembly as SfRsdTable.
        Assert.NotNull(typeof(SfRsdTable).Assembly.GetType(grass.Type.Script));
        Assert.Equal(2, grass.Method.Index);
        // LvupCostConst keeps a as the string "10" and b as the float 1.1.
        Assert.Equal("10", grass.LvupCostConst.a);
        Assert.Equal(1.1f, grass.LvupCostConst.b);

        var intro = SfRsdData<RDQTutorial>.GetAt(51001);
        Assert.Same(SfRsdData<RDMEtc>.GetAt(701), intro.Mission);
        Assert.NotNull(typeof(SfRsdTable).Assembly.GetType(intro.Mission.Type.Script));
        // A tutorial row's Tutorial reference points back to the row itself.
        Assert.Same(intro, intro.Tutorial);
        Assert.Equal("TuIntroPopup", intro.Element[0].Action.Script);
        Assert.Equal("BtnLvupByVitality", SfRsdData<RDIvEnvironment>.GetAt(1).ActionBT.Script);
        Assert.True(SfRsdData<RDIGetVitality>.GetAt(22001).Target.Has(2));
        Assert.Equal(7, SfRsdData<RDICheckAttendance>.GetAt(28001).Reward.Count);
        // A string is found by casting a StringWord member to a row index and picking the language
        // by LanguageCode.
        Assert.Equal("OK", SfRsdData<RDStringWord>.GetAt((int)StringWord.Ok).String[(int)LanguageCode.English]);
        // Kinds that share another kind's table keep the kind the file gives.
        Assert.Equal("SfICouponForGold", SfRsdData<RDICoupon>.GetAt(31002).Type.Script);
        Assert.Equal("SfMCheckAttendance", SfRsdData<RDMEtc>.GetAt(702).Type.Script);
        // The rows from the resource load are kept as text. The same file is then loaded again
        // from its text: this must print no WARNING and give the same snapshot.
        string loaded = Snapshot();
        Assert.DoesNotContain("WARNING", LoadText(File.ReadAllText(DataFile)));
        Assert.Equal(loaded, Snapshot());
    }

    [Fact]
    public void J2_SavedTablesLoadToTheSameRowsUnderAMixedCasePath()
    {
        // The file is written and found under the mixed-case name it is given.
        string folder = Directory.CreateTempSubdirectory("Rsd-").FullName;
        string file = Path.Combine(folder, "Tables.json");
        try
        {
            Assert.True(SfRsdTable.Load("Data/data", RsdTableFormat.Client));
            string loaded = Snapshot();

            Assert.True(SfRsdTable.Save(file, RsdTableFormat.Client));
            // Single fails unless exactly one file is written, and the file's name keeps the case
            // it was given.
            Assert.Equal("Tables.json", Path.GetFileName(Directory.GetFiles(folder).Single()));
            // A fresh SfRsdManager reads the saved file back into the SfRsdData table, and the
            // result must match the snapshot taken before the save.
            Assert.True(new SfRsdManager().Load(file, "SfRsdData", RsdTableFormat.Client));

            Assert.Equal(loaded, Snapshot());
            // A missing file gives false and does not throw. Dispose then reloads the shipped
            // data.
            Assert.False(SfRsdTable.Load(Path.Combine(folder, "Missing.json"), RsdTableFormat.Client));
        }
        finally { Directory.Delete(folder, true); }
    }

    [Fact]
    public void EmptyCellsGiveEmptyValuesAndDefaults()
    {
        // References are written as "#" and an index. Every other field of these rows is left out,
        // except the darkness row's Icon, which is given as an empty string.
        LoadText(@"{ ""RDIDarkness"": [ { ""Index"": 27001, ""PriceType"": ""#2"", ""Icon"": """" } ],
                     ""RDICheckAttendance"": [ { ""Index"": 28001, ""PriceType"": ""#2"" } ],
                     ""RDButtonStyle"": [ { ""Index"": 9, ""Script"": ""BtnUse"" } ] }");

        var darkness = SfRsdData<RDIDarkness>.GetAt(27001);
        // An empty cell and a missing string field both give an empty string, not null.
        Assert.Equal("", darkness.Icon);
        Assert.Equal("", darkness.productID);
        // Missing list and set fields are empty rather than null. Numbers are 0, struct fields
        // take their default and a missing reference is null.
        Assert.Empty(darkness.HPDelta);
        Assert.False(darkness.Notify.Has(9));
        Assert.Equal(0, darkness.MaxLevel);
        Assert.Equal(default(RDAIFactor), darkness.AI);
        Assert.Null(darkness.NextItem);
        // An item's empty Type is its table's kind, an empty BaseItem the item itself.
        Assert.Equal(27, darkness.Type.Index);
        Assert.Same(darkness, darkness.BaseItem);
        Assert.Empty(SfRsdData<RDICheckAttendance>.GetAt(28001).Reward);
        // An enum row's empty name is its enum member's.
        Assert.Equal("Use", SfRsdData<RDButtonStyle>.GetAt(9).Name);
    }

    [Fact]
    public void ReferenceToARowLoadedLaterIsRetried()
    {
        // RDMLvup 101 names row 11001 before the RDIEnvironment table holding it is read. Grass
        // also names Flower by its Name a row before Flower exists. Both cells must be set on a
        // later pass.
        string log = LoadText(@"{
            ""RDMLvup"": [ { ""Index"": 101, ""Target"": ""#11001"", ""Count"": 5 } ],
            ""RDIEnvironment"": [
                { ""Index"": 11001, ""Name"": ""Grass"", ""PriceType"": ""#2"", ""Method"": ""#1"", ""NextItem"": ""Flower"" },
                { ""Index"": 11002, ""Name"": ""Flower"", ""PriceType"": ""#2"", ""Method"": ""#1"" } ] }");

        var grass = SfRsdData<RDIEnvironment>.GetAt(11001);
        var flower = SfRsdData<RDIEnvironment>.GetAt(11002);
        Assert.Same(grass, SfRsdData<RDMLvup>.GetAt(101).Target);
        Assert.Same(flower, grass.NextItem);
        // Init runs again after the retry and hands BaseItem down the chain.
        Assert.Same(grass, flower.BaseItem);
        // References resolved on the retry print no WARNING.
        Assert.DoesNotContain("WARNING", log);
    }

    [Fact]
    public void UnresolvedCellIsLeftUnsetAndReportedWhileTheRestLoads()
    {
        // Three cells cannot be converted: "many" is not a number, "#999" is no loaded row, and
        // "Nothing" matches no row by name.
        string log = LoadText(@"{
            ""RDMEtc"": [ { ""Index"": 701, ""Count"": ""many"" } ],
            ""RDQAchievement"": [ { ""Index"": 52001, ""Name"": ""Lost"", ""Mission"": ""#999"", ""PriceType"": ""#2"" } ],
            ""RDIvSkill"": [ { ""Index"": 1, ""Item"": ""Nothing"", ""ActionBT"": ""#8"" } ] }");

        var quest = SfRsdData<RDQAchievement>.GetAt(52001);
        // The row is still made from its good cells. A failed reference stays null and a failed
        // number stays 0.
        Assert.Equal("Lost", quest.Name);
        Assert.Null(quest.Mission);
        Assert.Equal(0, SfRsdData<RDMEtc>.GetAt(701).Count);
        var iv = SfRsdData<RDIvSkill>.GetAt(1);
        Assert.Null(iv.Item);
        // ActionBT, in the same row as the failed Item, is still set, so one bad cell does not
        // stop its row.
        Assert.Equal(8, iv.ActionBT.Index);
        // Each failure is reported with the field name and the cell's text. For Mission the
        // message also names the row by kind and Index.
        Assert.Contains("'RDQAchievement(52001)' field \"Mission\" could not be set from \"#999\"", log);
        Assert.Contains("\"Item\" could not be set from \"Nothing\"", log);
        Assert.Contains("\"Count\" could not be set from \"many\"", log);
    }
}
