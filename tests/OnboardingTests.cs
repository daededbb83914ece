using Xunit;

// At 1024x768 (scenes/Onboarding.cs): a new user's first run through "DetermineOpeningScene" (PlayerRun with
// firstRun), then the same data folder again. The demo floor flies in at once and lands after 1.25 s; a pan hint
// starts after 5 s left alone and moves for 1.5 s.
public class OnboardingTests
{
    static string Section(string output, string from) => output.Substring(output.IndexOf(from));

    [Fact]
    public void TheFirstRunShowsTheDemoFloorAndThePanHintsALaterRunNone()
    {
        using var run = new PlayerRun(firstRun: true);
        var first = run.Play("DetermineOpeningScene", "wait 0.5", "dump Building", "wait 5", "dump Pan Onboarding",
            "tap Layer Buttons/Water", "pinch 512,384 3", "wait 1", "tap Main Camera/Close Up Loop/Water", "wait 5.5",
            "dump Onboarding", "tap Main Camera/Back Button", "wait 2", "dump Building").Replace("\r", "");
        // The demo floor is in the air over the gap at floor 5, then the room pan hint carries a floor from the tray.
        Assert.Contains("\n  Prefab SingleFloor(Clone) [active] pos=(0, 14.24, 0)", first);
        Assert.Contains("\n  Prefab SingleFloor(Clone) 5 [active] pos=(0, 5, 0)", first);
        Assert.Contains("Pan Onboarding [active]", first);
        Assert.Contains("\n  Room Pan Object [active]", first);
        // The water close-up shows its pan hint; back in the building, no second demo floor (11 floors).
        var closeUp = Section(first, "[scene] CloseUp Water");
        Assert.Contains("\n  Pan Onboarding [active]", closeUp);
        Assert.Contains("\n    Pan Object [active]", closeUp);
        var back = Section(closeUp, "[scene] Skyscraper");
        Assert.Contains("\n  Prefab SingleFloor(Clone) 11 [active]", back);
        Assert.DoesNotContain("(Clone) 12", back);

        // Later: the opening scene reads the flag (the saved building leads to the skyline); a new building and a
        // close-up show no hint.
        var later = run.Play("DetermineOpeningScene", "wait 2", "scene Skyscraper", "wait 6", "dump Building",
            "dump Pan Onboarding", "scene CloseUp Water", "wait 6", "dump Onboarding").Replace("\r", "");
        Assert.Contains("[scene] Skyline", later);
        Assert.Contains("\n  Prefab SingleFloor(Clone) 10 [active]", later);
        Assert.DoesNotContain("(Clone) 11", later);
        Assert.DoesNotContain("SingleFloor(Clone) [active]", later);
        Assert.Contains("Pan Onboarding [inactive]", later);
        Assert.Contains("\n  Pan Onboarding [inactive]", Section(later, "[scene] CloseUp Water"));
    }

    [Fact]
    public void HintsStopOnceUsedTheSliderJigglesAndTheTrayBumpsWhenLeftAlone()
    {
        using var run = new PlayerRun(firstRun: true);
        // Left alone: the slider jiggles at 10 s (it leaves 1.86), the settings tray peeks out at 20 s (from -1).
        var idle = run.Play("Skyscraper", "wait 10.2", "dump Main Camera/Cross Section Slider", "wait 10",
            "dump Settings Tray").Replace("\r", "");
        Assert.DoesNotContain("Cross Section Slider [active] pos=(1.86,", idle);
        Assert.DoesNotContain("Settings Tray [active] pos=(492.33,", idle);

        // A floor dragged from the tray before the room pan hint, the slider dragged past the left edge (held in the
        // view; on a new building a new top swaps in): no pan hint, no jiggle.
        var used = run.Play("Skyscraper", "wait 2", "dump Building/Top",
            "drag Add Floor Panel/Tray/Content/Residential(Clone)/Icon Building/Prefab SingleFloor(Clone) 4/Elevator Queue",
            "drag Main Camera/Cross Section Slider 0,77 0.3", "wait 1", "dump Building/Top", "wait 11", "dump Pan Onboarding",
            "dump Main Camera/Cross Section Slider").Replace("\r", "");
        Assert.Contains("Pan Onboarding [inactive]", used);
        var sliders = used.Split("Cross Section Slider [active] pos=(");
        Assert.StartsWith("-8.66,", sliders[1]);
        var tops = used.Split("\nTop [active]");
        Assert.Contains("  Clock Top(Clone) [active] pos=(0, 11, 0)", tops[1]);
        Assert.Contains("  Grid Top(Clone) [active] pos=(0, 12, 0)", tops[2]);
    }
}
