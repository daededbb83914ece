/*
 * Checks that a building is saved and restored. After a pause, the first run leaves one
 * .skyscraper file, a meta file with 10 floors, and an index entry naming it. The second run opens
 * the building from the skyline, finds floors 1 to 10 at y = floor - 1, and leaves by the home
 * button, which writes the file again with unchanged text.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SaveLoadTests
{
    [Fact]
    public void PauseAndLeavingSaveTheBuildingAndOpeningItRestoresItsFloors()
    {
        using var run = new PlayerRun();
        var first = run.Play("DetermineOpeningScene", "wait 2", "pause");
        Assert.Contains("[scene] Skyscraper", first);
        var saved = Directory.GetFiles(run.Data, "*.skyscraper").Single();
        var id = Path.GetFileNameWithoutExtension(saved);
        Assert.StartsWith("{\"building\":{\"floors\":10},", File.ReadAllText(Path.Combine(run.Data, "metaBuildings", id + "_meta.building")));
        Assert.Contains("\"gameId\":\"" + id + "\"", File.ReadAllText(Path.Combine(run.Data, "index-testUser.dat")));
        var floors = File.ReadAllText(saved);
        Assert.Equal(10, Regex.Matches(floors, "\"prefab\":\"Prefab SingleFloor\"").Count);
        // The write time is kept so the later check can show the second run wrote the file again,
        // not just left it untouched.
        var writtenAt = File.GetLastWriteTimeUtc(saved);

        // Reopened from the skyline: the floors come back from the file, in place, and leaving writes them out unchanged.
        var second = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            "dump Building", "tap Main Camera/Home Button", "wait 3");
        Assert.Contains("[scene] Skyline\n[analytics] Enter Skyline {}\n[audio] Edit Skyscraper Audio\n[analytics] Select Building {}\n[scene] Skyscraper", second.Replace("\r", ""));
        for (int i = 1; i <= 10; i++)
            Assert.Contains($"  Prefab SingleFloor(Clone) {i} [active] pos=(0, {i - 1}, 0)", second);
        // No dumped floor carries the built-by-default mark, so the floors came from the file.
        Assert.DoesNotContain("isBuiltByDefault=True", second);
        Assert.Equal(saved, Directory.GetFiles(run.Data, "*.skyscraper").Single());
        Assert.True(File.GetLastWriteTimeUtc(saved) > writtenAt);
        Assert.Equal(floors, File.ReadAllText(saved));
    }
}
