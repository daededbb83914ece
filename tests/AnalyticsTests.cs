using Xunit;

// J19, analytics (scenes/Analytics.cs): the scenes' and layers' enter and exit events with their durations on the
// game's clock, the first-time discoveries kept per user, and the Play button's trigger chain on the home screen.
public class AnalyticsTests
{
    [Fact]
    public void ScenesLayersAndThePlayButtonsTriggerChainSendTheirEventsWithDurations()
    {
        using var run = new PlayerRun();
        var output = run.Play("Scene Preload", "wait 5", "click Canvas/Play/Play Button", "scene Skyscraper", "wait 2",
            "tap Layer Buttons/Water", "wait 3", "tap Layer Buttons/Water", "wait 1", "scene CloseUp Water", "wait 2",
            "tap Main Camera/Back Button", "wait 3").Replace("\r", "");

        // The trigger on the dashboard manager runs the actions below it before the subscription check.
        Assert.Contains("[analytics] Tap Play Button {}\n[analytics] Time In Scene Dashboard {Level Time: 4.9666767}\nUNITY_CORE: Can Play: False", output);
        // The building: its state once the floors are built, each layer's time, the scene's time.
        Assert.Contains("[scene] Skyscraper\nTrying to match: en\n[analytics] Enter None Wide View {}\n[analytics] Enter Skyscraper {}\n" +
                        "[analytics] Exit None {Duration (Min): .0, Duration (Sec): 2}\n[analytics] Enter Water Wide View {}\n" +
                        "[analytics] Exit Water {Duration (Min): .1, Duration (Sec): 3}\n[analytics] Enter None Wide View {}\n" +
                        "[scene] CloseUp Water\n[analytics] Exit Skyscraper {Duration (Min): .1, Duration (Sec): 6}\n" +
                        "[analytics] Enter CloseUp Water {}\n[scene] Skyscraper\n[analytics] Exit CloseUp Water {Duration (Min): .0, Duration (Sec): 2}", output);
        Assert.DoesNotContain("[exception]", output);
    }
}
