using System.Linq;
using Xunit;

// Analytics (scenes/Analytics.cs): the scenes' and layers' enter and exit events with their durations on the
// game's clock, the first-time discoveries kept per user, and the Play button's trigger chain on the home screen.
// At 1024x768 a new building's facade shows at 660,357.
public class AnalyticsTests
{
    /// <summary>The scene and analytics lines of a run, in order.</summary>
    static string Events(string output) =>
        string.Join("\n", output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("[analytics]") || l.StartsWith("[scene]")));

    static int Count(string events, string line) => events.Split('\n').Count(l => l == line);

    [Fact]
    public void ScenesLayersAndThePlayButtonsTriggerChainSendTheirEventsWithDurations()
    {
        using var run = new PlayerRun();
        var output = run.Play("Scene Preload", "wait 5", "click Canvas/Play/Play Button", "scene Skyscraper", "wait 2",
            "tap Layer Buttons/Water", "wait 3", "pinch 512,384 3", "wait 1", "tap Main Camera/Close Up Loop/Water", "wait 2",
            "tap Main Camera/Back Button", "wait 3");

        // The trigger on the dashboard manager runs the actions below it, before the subscription check.
        Assert.Contains("[analytics] Tap Play Button {}\n[analytics] Time In Scene Dashboard {Level Time: 4.9666767}\nUNITY_CORE: Can Play: False",
            output.Replace("\r", ""));
        // The building: its state once the floors are built, each layer's time up to the loupe, the scene's and the close-up's time.
        Assert.Contains("[scene] Skyscraper\n[analytics] Enter None Wide View {}\n[analytics] Enter Skyscraper {}\n" +
                        "[analytics] Exit None {Duration (Min): .0, Duration (Sec): 2}\n[analytics] Enter Water Wide View {}\n" +
                        "[analytics] Exit Water {Duration (Min): .1, Duration (Sec): 5}\n" +
                        "[scene] CloseUp Water\n[analytics] Exit Skyscraper {Duration (Min): .1, Duration (Sec): 7}\n" +
                        "[analytics] Enter CloseUp Water {}\n" +
                        "[scene] Skyscraper\n[analytics] Exit CloseUp Water {Duration (Min): .0, Duration (Sec): 2}\n" +
                        "[analytics] Enter Skyscraper {}\n[analytics] Enter None Wide View {}", Events(output));
        Assert.DoesNotContain("[exception]", output);
    }

    [Fact]
    public void DiscoveriesAreSentOncePerUserWhileTrayOpeningsAndSettingsAreSentEachTime()
    {
        using var run = new PlayerRun();
        // A tap on the facade is no discovery (only the user's fling is); a second swatch is no new discovery.
        var first = Events(run.Play("DetermineOpeningScene", "wait 2", "tap 660,357", "wait 2", "flick 660,357 300,0", "wait 2",
            "tap Color Buttons/Yellow Swatch", "wait 0.5", "tap Color Buttons/Gray Swatch", "wait 0.5", "tap Settings Tray/Gear", "wait 1",
            "tap Main Camera/Home Button", "wait 3"));
        Assert.Equal(1, Count(first, "[analytics] Discovery - Change Facade {}"));
        Assert.Equal(1, Count(first, "[analytics] Discovery - Change Color {}"));
        Assert.Equal(1, Count(first, "[analytics] Open Tray {}"));
        // The home button's own event; the settings as they are when the building is left, after the gear was turned.
        Assert.Contains("[analytics] Tap Home Button {Scene: Skyscraper}\n[scene] DetermineOpeningScene\n[analytics] Exit Skyscraper {Duration (Min): .1, Duration (Sec): 9}\n" +
                        "[analytics] Gear Settings {Sound Setting: True, Language Setting: en, Label Setting: True, Color Setting: RGBA(0.953, 0.631, 0.000, 1.000)}", first);

        // The same user on a later start: the same discoveries send nothing, the tray's opening is sent again; the
        // building left without turning the gear sends no settings.
        var second = Events(run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            "flick 660,357 300,0", "wait 2", "tap Color Buttons/Yellow Swatch", "wait 0.5", "tap Main Camera/Home Button", "wait 3"));
        Assert.DoesNotContain("Discovery", second);
        Assert.DoesNotContain("Gear Settings", second);
        Assert.Contains("[analytics] Exit Skyline {", second);

        // Another user on this device discovers for themselves.
        var other = Events(run.Play("DetermineOpeningScene", "user kid2", "wait 2", "tap Color Buttons/Yellow Swatch", "wait 0.5"));
        Assert.Contains("[analytics] Discovery - Change Color {}", other);

        // The water close-up's own discoveries: a toy clogs a toilet, the plunger repairs it.
        const string toilet = "Building/Prefab SingleFloor(Clone) 2/Rooms/Prefab Residential Bathroom(Clone)/Water Close-Up/Toilet";
        var water = Events(run.Play("CloseUp Water", "wait 3", $"drag Main Camera/Water Tray/Toy {toilet} 1", "wait 1",
            $"drag Main Camera/Water Tray/Plunger {toilet} 1", "wait 3"));
        Assert.Contains("[analytics] Enter CloseUp Water {}\n[analytics] Discovery - Toilet clog {}\n[analytics] Discovery - Toilet repair {}", water);
    }

    [Fact]
    public void PauseClosesTheVisitsResumeOpensThemAgainAndTheHostFiresThePlayTrigger()
    {
        using var run = new PlayerRun();
        var output = Events(run.Play("Scene Preload", "wait 5", "send Dashboard Manager _TRIGGER_ExternalB", "scene Skyscraper", "wait 2",
            "tap Layer Buttons/Structure", "wait 2", "pause", "resume", "wait 1", "tap Layer Buttons/Structure"));
        Assert.Contains("[analytics] Tap Play Button {}\n[analytics] Time In Scene Dashboard {Level Time: 4.9666767}\n[scene] Skyscraper", output);
        // Each pause reports and restarts the time: after it, only the second since resuming counts.
        Assert.Contains("[analytics] Enter Structure Wide View {}\n" +
                        "[analytics] Exit Skyscraper {Duration (Min): .1, Duration (Sec): 4}\n[analytics] Exit Structure {Duration (Min): .0, Duration (Sec): 2}\n" +
                        "[analytics] Enter Skyscraper {}\n[analytics] Enter Structure Wide View {}\n" +
                        "[analytics] Exit Structure {Duration (Min): .0, Duration (Sec): 1}\n[analytics] Enter None Wide View {}", output);
    }
}
