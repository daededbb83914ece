/*
 * Plays the exterior controls of a new building through PlayerRun and checks both the dumped scene
 * and the files left in the run's data folder. Each dump is cut out of the output by its root
 * name, and the helpers read which facade and which top are active from it. Two Play calls on the
 * same run share one data folder, so a second Play can reopen from the skyline the building the
 * first one saved. SavedBuildingWithTop uses this: it saves a building, then edits its saved top
 * index before the test's own Play.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "Skyscraper" at 1024x768 (scenes/SkyscraperExterior.cs): a new building's facade shows in the exterior strip
// at 660,357, the top of a new building at 512,713, the Yellow swatch at 402,46.
public class FacadeThemeTopTests
{
    const string Facade = "660,357", NewTop = "512,713", Yellow = "402,46";
    /// <summary>
    /// The position of a name here is what ActiveTop returns, and the first test compares that
    /// position with the top index written to the saved files, so this order has to match the
    /// game's.
    /// </summary>
    static readonly string[] Tops = { "Beacon Top", "Clock Top", "Grid Top", "Flag Top" };

    /// <summary>
    /// Single throws unless exactly one facade at the origin is active; for a line "  Facade 2
    /// [active] pos=(0, 0, 0)" the result is 2, and only a one-digit number matches.
    /// </summary>
    static int ActiveFacade(string dump) => int.Parse(Regex.Matches(dump, @"\n  Facade (\d) \[active\] pos=\(0, 0, 0\)").Single().Groups[1].Value);
    /// <summary>
    /// Fails unless exactly one top clone is active; a top named outside Tops gives -1.
    /// </summary>
    static int ActiveTop(string dump) => System.Array.IndexOf(Tops, Regex.Matches(dump, @"\n  (\w+ Top)\(Clone\) \[active\]").Single().Groups[1].Value);
    /// <summary>
    /// Skip(1) drops the text before the first dump, and each piece runs on to the next dump of the
    /// same root, so it can hold later output too; a root dumped as inactive is not split on.
    /// </summary>
    static string[] Dumps(string output, string root) => output.Replace("\r", "").Split("\n" + root + " [active]").Skip(1).ToArray();

    /// <summary>A saved building (opened from the skyline afterwards) whose top is the one named.</summary>
    static void SavedBuildingWithTop(PlayerRun run, int top)
    {
        run.Play("DetermineOpeningScene", "wait 2", "pause");
        // Both the building files and the meta files carry the top, so both are rewritten; with
        // top 1, "top":{"index":0} becomes "top":{"index":1}, and only a one-digit index is
        // matched.
        foreach (var file in Directory.GetFiles(run.Data, "*.skyscraper").Concat(Directory.GetFiles(Path.Combine(run.Data, "metaBuildings"))))
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), @"""top"":\{""index"":\d\}", $@"""top"":{{""index"":{top}}}"));
    }

    [Fact]
    public void FacadeThemeAndTopAreChangedSavedShownOnTheSkylineAndRestored()
    {
        using var run = new PlayerRun();
        var first = run.Play("DetermineOpeningScene", "wait 2", "dump Facades", "dump Building/Top",
            $"tap {Facade}", "wait 1", $"flick {Facade} 300,0", "wait 2", $"tap {Yellow}", "wait 0.5", $"flick {NewTop} 300,100", "wait 2",
            "dump Facades", "dump Building/Top", "tap Main Camera/Home Button", "wait 3", "dump Skyline");
        var facades = Dumps(first, "Facades");
        var tops = Dumps(first, "Top");
        // The tap and flick on the facade are expected to move it two places and the one flick on
        // the top one place, both wrapping at 4: facade 3 becomes 1, top 3 (Flag) becomes 0
        // (Beacon).
        int facade = (ActiveFacade(facades[0]) + 2) % 4, top = (ActiveTop(tops[0]) + 1) % 4;
        Assert.Equal(facade, ActiveFacade(facades[1]));
        Assert.Equal(top, ActiveTop(tops[1]));
        Assert.Contains("[scene] Skyline", first);
        var id = Path.GetFileNameWithoutExtension(Directory.GetFiles(run.Data, "*.skyscraper").Single());
        // Compared as a whole string, so the key order and the absence of spaces both matter.
        var meta = $"{{\"building\":{{\"floors\":10}},\"facade\":{{\"index\":{facade}}},\"theme\":{{\"v\":\"Yellow\"}},\"top\":{{\"index\":{top}}}}}";
        Assert.Equal(meta, File.ReadAllText(Path.Combine(run.Data, "metaBuildings", id + "_meta.building")));
        var saved = File.ReadAllText(Path.Combine(run.Data, id + ".skyscraper"));
        Assert.Contains($"{{\"type\":\"SerializeStateFacade\",\"facade\":{{\"index\":{facade}}}}}", saved);
        Assert.Contains("{\"type\":\"SerializeStateTheme\",\"theme\":{\"v\":\"Yellow\"}}", saved);
        Assert.Contains($"{{\"type\":\"SerializeStateTopsBuilding\",\"top\":{{\"index\":{top}}}}}", saved);
        var skyline = Dumps(first, "Skyline").Single();
        Assert.Contains("theme=Yellow", skyline);
        Assert.Contains($"Prefab Miniature Facade {facade}(Clone) [active]", skyline);
        Assert.Contains($"Prefab Miniature Top {top}(Clone) [active]", skyline);

        // Same run, same data folder: the building saved above is the one on the skyline.
        var second = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            "dump Facades", "dump Building/Top", "dump Color Buttons/Yellow Swatch");
        Assert.Equal(facade, ActiveFacade(Dumps(second, "Facades").Single()));
        Assert.Equal(top, ActiveTop(Dumps(second, "Top").Single()));
        Assert.Contains("  Selected [active]", Dumps(second, "Yellow Swatch").Single());
    }

    [Fact]
    public void EachTopPlaysItsSurprisesInTurnAndTheClockTopLetsBirdsOutEveryFifthTap()
    {
        using var run = new PlayerRun();
        // Index 1 in Tops is the Clock top, so the building opens with it.
        SavedBuildingWithTop(run, 1);
        string Tap(string top) => $"tap Building/Top/{top}(Clone)";
        var output = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            Tap("Clock Top"), "wait 0.3", "dump Building/Top/Clock Top(Clone)", Tap("Clock Top"), "wait 2", "dump Building/Top/Clock Top(Clone)",
            Tap("Clock Top"), "wait 2", Tap("Clock Top"), "wait 0.3", "dump", Tap("Clock Top"), "wait 0.3", "dump", "wait 4", "dump",
            "flick Building/Top/Clock Top(Clone) 300,100", "wait 2", Tap("Grid Top"), "wait 0.7", "dump Building/Top/Grid Top(Clone)/Robber Chase", "dump Building/Top/Grid Top(Clone)/Light Grid",
            Tap("Grid Top"), "wait 0.5", "dump Building/Top/Grid Top(Clone)/Robber Chase",
            "flick Building/Top/Grid Top(Clone) 300,100", "wait 2", Tap("Flag Top"), "wait 0.3", "dump Building/Top/Flag Top(Clone)",
            "wait 1", "dump Building/Top/Flag Top(Clone)", "flick Building/Top/Flag Top(Clone) 300,100", "wait 3",
            Tap("Beacon Top"), "wait 0.3", "dump Building/Top/Beacon Top(Clone)/Beacon Lights");
        var clock = Dumps(output, "Clock Top(Clone)");
        Assert.Contains("<ClockHands disabled>", clock[0]);
        Assert.Contains("Cuckoo Bird [inactive]", clock[0]);
        Assert.Contains("<ClockHands>", clock[1]);
        Assert.Contains("Cuckoo Bird [active]", clock[1]);
        // Each bare "dump" lists the whole scene from Main Camera on; the three counts are after
        // the fourth tap, after the fifth, and 4 s later.
        var birds = output.Split("\nMain Camera [active]").Skip(1).Select(d => Regex.Matches(d, @"\nTopper Bird\(Clone\) \[active\]").Count).ToArray();
        Assert.Equal(new[] { 0, 6, 0 }, birds);
        var chase = Dumps(output, "Robber Chase");
        Assert.Contains("  Robber [inactive]", chase[0]);
        Assert.Contains("  Robber [active]", chase[1]);
        // The lights' colours: the Grid top's cells in one of its patterns (black stays off), then the Beacon top's lights
        // in its on colour.
        string[] Colors(string dump) => dump.Split('\n').Skip(1).TakeWhile(line => line.StartsWith(' '))
            .Select(line => Regex.Match(line, @"<MeshFilter> colors=(RGBA\(.*\))$")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();
        var cells = Colors(Dumps(output, "Light Grid").Single());
        // Unlit cells are white with zero alpha; colours are compared as ToString text.
        string off = new UnityEngine.Color(1, 1, 1, 0).ToString();
        Assert.Equal(9, cells.Length);
        // Passes when at least one cell is lit and every lit cell has a colour from the same one
        // of the three patterns.
        Assert.Contains(new[] { new[] { UnityEngine.Color.red, UnityEngine.Color.white, UnityEngine.Color.blue },
            new[] { UnityEngine.Color.green, UnityEngine.Color.yellow },
            new[] { UnityEngine.Color.magenta, UnityEngine.Color.cyan, UnityEngine.Color.yellow } },
            pattern => cells.Any(c => c != off) && cells.All(c => c == off || pattern.Select(p => p.ToString()).Contains(c)));
        Assert.Equal(Enumerable.Repeat(UnityEngine.Color.red.ToString(), 3), Colors(Dumps(output, "Beacon Lights").Single()));
        var flag = Dumps(output, "Flag Top(Clone)");
        Assert.Contains("  Sparkle [active]", flag[0]);
        Assert.Contains("  Sparkle [inactive]", flag[1]);
    }

    [Fact]
    public void AShortDragOfTheFacadeOrTheTopPutsItBackAndChangesNothing()
    {
        using var run = new PlayerRun();
        // Drags of 60 px and 48 px over half a second, short enough that both snap back.
        var output = run.Play("DetermineOpeningScene", "wait 2", "dump Facades", "dump Building/Top",
            $"drag {Facade} 720,357 0.5", $"drag {NewTop} 560,713 0.5", "wait 1", "dump Facades", "dump Building/Top");
        var facades = Dumps(output, "Facades");
        var tops = Dumps(output, "Top");
        Assert.Equal(ActiveFacade(facades[0]), ActiveFacade(facades[1]));
        Assert.Equal(ActiveTop(tops[0]), ActiveTop(tops[1]));
        // The put-back top stands at its place on the building, height 10.
        Assert.Contains("(Clone) [active] pos=(0, 10, 0)", tops[1]);
    }
}
