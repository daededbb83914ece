using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The cloud container's records (the iCloud stand-in's folder iCloud/<user>/<record>/) come into the building
// index; CloudDataCheck reloads on a change of user or index; the hosts' messages by name reach their receivers.
public class CloudRecordsTests
{
    /// <summary>A record in the cloud container, as the native plug-in keeps it: the building file, a screenshot, its fields.</summary>
    static void CloudRecord(PlayerRun run, string user, string id, string building)
    {
        var folder = Path.Combine(run.Data, "iCloud", user, id);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "game.skyscraper"), building);
        File.WriteAllText(Path.Combine(folder, "screen.png"), "");
        File.WriteAllText(Path.Combine(folder, "record.json"),
            "{\"DisplayName\":\"" + id + "\",\"RecordId\":\"" + id + "\",\"ModificationDate\":\"2026-12-01_10-00-00\"}");
    }

    static int Miniatures(string dump) => Regex.Matches(dump, "<MoveAndDeleteSkyscrapers>").Count;

    [Fact]
    public void CloudBuildingComesInAndOpensAndTheHostsMessagesReachTheGame()
    {
        using var device1 = new PlayerRun();
        device1.Play("DetermineOpeningScene", "wait 2", "pause");
        var saved = Directory.GetFiles(device1.Data, "*.skyscraper").Single();
        var id = Path.GetFileNameWithoutExtension(saved);

        using var device2 = new PlayerRun();
        CloudRecord(device2, "kid2", id, File.ReadAllText(saved));
        var output = device2.Play("DetermineOpeningScene", "user kid2", "wait 2", "dump Skyline",
            "tap Skyline/Prefab Miniature Building(Clone)", "wait 3", "dump Building",
            "send WebGLReceiver SetCurrentScene Skyline", "wait 2",
            "click Dashboard Canvas/Dashboard Button", "wait 2",
            "user testUser", "wait 3").Replace("\r", "");
        Assert.Equal(1, Miniatures(output));
        Assert.Contains("[analytics] Select Building {}\n[scene] Skyscraper", output);
        Assert.Contains("  Prefab SingleFloor(Clone) 10 [active] pos=(0, 9, 0)", output);
        Assert.Contains("Set Current Scene to Skyline\n[scene] Skyline\n[scene] DetermineOpeningScene\n[scene] Skyline\n" +
                        "[scene] DetermineOpeningScene\n[scene] Skyscraper", Regex.Replace(output, @"\[analytics\] .*\n", ""));
        Assert.DoesNotContain("[exception]", output);
        // The other user's index never held kid2's building: it stays on the device.
        Assert.True(File.Exists(Path.Combine(device2.Data, id + ".skyscraper")));
        Assert.True(File.Exists(Path.Combine(device2.Data, "screenshots", id + "_screen.png")));

        // Started again, the record copies over the local one and the building is listed again.
        var again = device2.Play("DetermineOpeningScene", "user kid2", "wait 2", "dump Skyline");
        Assert.Contains("[scene] Skyline", again);
        Assert.Equal(1, Miniatures(again));
    }

    [Fact]
    public void ChangesFromAnotherDeviceWhileTheSkylineShows()
    {
        using var run = new PlayerRun();
        Directory.CreateDirectory(Path.Combine(run.Data, "metaBuildings"));
        void Local(params string[] ids)
        {
            File.WriteAllText(Path.Combine(run.Data, "index-testUser.dat"),
                "[" + string.Join(",", ids.Select(b => "{\"name\":\"" + b + "\",\"gameId\":\"" + b + "\"}")) + "]");
            foreach (var b in ids) File.WriteAllText(Path.Combine(run.Data, b + ".skyscraper"), "{}");
        }
        Local("b1");
        CloudRecord(run, "testUser", "c1", "{}");

        using var player = run.Start("DetermineOpeningScene");
        string Feed(params string[] commands) => PlayerRun.Feed(player, "Load Dashboard", commands);
        Assert.Equal(2, Miniatures(Feed("wait 2", "dump Skyline")));

        // The record leaves the container: the next request (back through the dashboard) drops it and its file.
        Directory.Delete(Path.Combine(run.Data, "iCloud", "testUser", "c1"), true);
        Assert.Equal(1, Miniatures(Feed("click Dashboard Canvas/Dashboard Button", "wait 2", "dump Skyline")));
        Assert.False(File.Exists(Path.Combine(run.Data, "c1.skyscraper")));

        // The user's index is rewritten elsewhere: the skyline reloads and lists the new building.
        Local("b1", "b2");
        var reloaded = Feed("wait 3", "dump Skyline");
        player.StandardInput.Close();
        player.WaitForExit();
        Assert.Contains("[scene] Skyline", reloaded);
        Assert.Equal(2, Miniatures(reloaded));
    }
}
