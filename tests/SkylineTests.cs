using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Screen points at 1024x768 in "Skyline" (scenes/SkylineScene.cs): miniature slot i stands at x = 292 + 169 i,
// y = 211 is on a miniature of 10 to 12 floors; the trash shows at 901,630 while a miniature is dragged.
public class SkylineTests
{
    const string Slot0 = "292,211", Slot1 = "461,211", PastSlot1 = "582,211", Trash = "901,630", AwayAboveTheRow = "600,740";

    static string[] IndexIds(PlayerRun run) =>
        Regex.Matches(File.ReadAllText(Path.Combine(run.Data, "index-testUser.dat")), "\"gameId\":\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

    static bool Saved(PlayerRun run, string id) =>
        File.Exists(Path.Combine(run.Data, id + ".skyscraper")) || File.Exists(Path.Combine(run.Data, "metaBuildings", id + "_meta.building"));

    static int Miniatures(string dump) => Regex.Matches(dump, "<MoveAndDeleteSkyscrapers>").Count;

    /// <summary>Buildings as the game leaves them: a record in the index, the building file and its meta file.</summary>
    static void Write(PlayerRun run, params (string id, int floors)[] buildings)
    {
        Directory.CreateDirectory(Path.Combine(run.Data, "metaBuildings"));
        File.WriteAllText(Path.Combine(run.Data, "index-testUser.dat"),
            "[" + string.Join(",", buildings.Select(b => "{\"name\":\"" + b.id + "\",\"gameId\":\"" + b.id + "\"}")) + "]");
        foreach (var (id, floors) in buildings)
        {
            File.WriteAllText(Path.Combine(run.Data, id + ".skyscraper"), "{}");
            File.WriteAllText(Path.Combine(run.Data, "metaBuildings", id + "_meta.building"), "{\"building\":{\"floors\":" + floors + "}}");
        }
    }

    [Fact]
    public void SavedBuildingsAreListedOpenedReorderedAndDeleted()
    {
        using var run = new PlayerRun();
        var first = run.Play("DetermineOpeningScene", "wait 2", "tap Main Camera/Home Button", "wait 3", "dump Skyline", "dump Main Camera");
        Assert.Contains("[scene] Skyline", first);
        Assert.Equal(1, Miniatures(first));
        // The row widens the pan bounds; their height and depth stay the scene's 10 and 1.
        Assert.Matches(@"Extents: \([\d.]+, 5\.0, 0\.5\)", first);
        var a = IndexIds(run).Single();
        var aFile = Path.Combine(run.Data, a + ".skyscraper");
        var aFloors = File.ReadAllText(aFile);
        var aSavedAt = File.GetLastWriteTimeUtc(aFile);

        // A new building comes first in the row; moved past a, a is first, is tapped and opens; then the second goes to the trash.
        var output = run.Play("DetermineOpeningScene", "wait 2",
            "tap New Building(Clone)", "wait 3", "tap Main Camera/Home Button", "wait 3", "dump Skyline",
            $"drag {Slot0} {PastSlot1} 1", "wait 1",
            $"tap {Slot0}", "wait 3", "dump Building", "tap Main Camera/Home Button", "wait 3",
            $"drag {Slot1} {Trash} 1", "wait 1", "dump Skyline");
        var parts = output.Split("Skyline [active]");
        Assert.Contains("[analytics] Add New Building {Total Buildings Ever: 2}", parts[0]);
        Assert.Equal(2, Miniatures(parts[1]));
        Assert.Contains("[analytics] Select Building {}", parts[1]);
        Assert.Contains("Prefab SingleFloor(Clone) 10 [active] pos=(0, 9, 0)", parts[1]);
        Assert.True(File.GetLastWriteTimeUtc(aFile) > aSavedAt);
        Assert.Equal(aFloors, File.ReadAllText(aFile));
        Assert.Contains("[analytics] Delete Building {}", parts[1]);
        Assert.Equal(1, Miniatures(parts[2]));
        Assert.Equal(new[] { a }, Directory.GetFiles(run.Data, "*.skyscraper").Select(Path.GetFileNameWithoutExtension));
        Assert.True(File.Exists(Path.Combine(run.Data, "metaBuildings", a + "_meta.building")));
        Assert.Single(Directory.GetFiles(Path.Combine(run.Data, "metaBuildings")));
    }

    [Fact]
    public void ADragAlongTheRowRewritesTheIndexInTheNewOrder()
    {
        using var run = new PlayerRun();
        Write(run, ("a", 10), ("b", 12));
        run.Play("DetermineOpeningScene", "wait 2", $"drag {Slot0} {PastSlot1} 1", "wait 1");
        Assert.Equal(new[] { "b", "a" }, IndexIds(run));
    }

    [Fact]
    public void TheTrashDeletesTheBuildingDroppedOnItAfterAnotherWasCarriedAway()
    {
        using var run = new PlayerRun();
        Write(run, ("a", 10), ("b", 12));
        // a is carried past b and dropped away from the row: the row is now b, a; then b goes to the trash.
        var output = run.Play("DetermineOpeningScene", "wait 2", $"drag {Slot0} {AwayAboveTheRow} 1", "wait 1",
            $"drag {Slot0} {Trash} 1", "wait 1", "dump Skyline");
        Assert.Contains("[analytics] Delete Building {}", output);
        Assert.False(Saved(run, "b"));
        Assert.True(File.Exists(Path.Combine(run.Data, "a.skyscraper")));
        Assert.True(File.Exists(Path.Combine(run.Data, "metaBuildings", "a_meta.building")));
        Assert.Contains("floorCount=10", output.Substring(output.IndexOf("Skyline [active]")));
    }

    [Fact]
    public void ARecordWhoseFileIsMissingGetsNoMiniatureAndLeavesTheIndexOnTheNextSave()
    {
        using var run = new PlayerRun();
        Write(run, ("gone", 10), ("a", 12));
        File.Delete(Path.Combine(run.Data, "gone.skyscraper"));
        var output = run.Play("DetermineOpeningScene", "wait 2", "dump Skyline", $"tap {Slot0}", "wait 3", "pause");
        Assert.Equal(1, Miniatures(output));
        Assert.Contains("Prefab Miniature Building(Clone) [active] pos=(-2.87, -3.5, 0)", output);
        Assert.Contains("<ExteriorGeneratorSkyline> floorCount=12", output);
        Assert.Contains("[scene] Skyscraper", output);
        Assert.Equal(new[] { "a" }, IndexIds(run));
        Assert.Equal(new[] { "a" }, Directory.GetFiles(run.Data, "*.skyscraper").Select(Path.GetFileNameWithoutExtension));
    }
}
