using System.IO;
using System.Linq;
using Xunit;

// "Skyscraper" at 1024x768 (scenes/SkyscraperLayers.cs, SkyscraperViews.cs, CloseUpScene.cs). 300,650 is empty
// sky; the slider thumb sits near the bottom (y 77); a pinch by 3 at the centre zooms in to the limit.
public class ViewsAndNavigationTests
{
    static string Section(string output, string from) => output.Substring(output.IndexOf(from));
    static string Silent(string output) => string.Join("\n", output.Replace("\r", "").Split('\n').Where(l => !l.StartsWith("[audio]") && !l.StartsWith("[analytics]")));

    [Fact]
    public void LayersSliderZoomAndLoupeOpenTheLayersCloseUpAndBackLeadsToTheSameBuilding()
    {
        using var run = new PlayerRun();
        var output = run.Play("DetermineOpeningScene", "wait 2",
            "tap Layer Buttons/Water", "dump Main Camera/Layer Controls", "tap Layer Buttons/Water", "dump Main Camera/Layer Controls",
            "tap Layer Buttons/Electricity", "tap Layer Buttons/Water", "dump Main Camera/Layer Controls",
            "drag Main Camera/Cross Section Slider 800,77", "wait 1", "dump Main Camera/Exterior Camera",
            "pinch 512,384 3", "wait 1", "dump Main Camera", "dump Building/Prefab SingleFloor(Clone) 5",
            "tap Main Camera/Close Up Loop/Water", "wait 2", "tap Main Camera/Back Button", "wait 2", "dump Building",
            "tap Main Camera/Home Button", "wait 3");
        output = Silent(output);

        // A tap turns the water layer's controls on, a second tap back off (the none state); another layer's tap turns
        // the one that was on off.
        var layers = output.Split("Layer Controls [active]");
        Assert.Contains("\n  Water [active]", layers[1]);
        Assert.Contains("\n  Water [inactive]", layers[2]);
        Assert.Contains("\n  Electricity [inactive]", layers[3]);
        Assert.Contains("\n  Water [active]", layers[3]);
        // The slider dragged right reveals the inside up to three quarters of the screen (the facade strip is right of it).
        Assert.Contains("<TBRevealScissor> masterCamera=Main Camera, slaveCamera=Exterior Camera, scissorLeft=0.748", output);
        // Zoomed in to the limit: the water loupe shows, the slider hides, the floors show their detail.
        var zoomed = Section(output, "Main Camera [active]");
        Assert.Contains("oldOrthographicSize=2.869", zoomed);
        Assert.Contains("  Cross Section Slider [inactive]", zoomed);
        Assert.Contains("  Close Up Loop [active]", zoomed);
        Assert.Matches(@"    Water \[active\] pos=\([-\d.]+, [-\d.]+, -4\.9\)", zoomed);
        Assert.Contains("\n  Detail [active]", zoomed);
        // The loupe saved the building and opened the close-up; back reopened that building from its file.
        Assert.Contains("[scene] CloseUp Water\n[scene] Skyscraper", output);
        Assert.Single(Directory.GetFiles(run.Data, "*.skyscraper"));
        var back = Section(output, "[scene] CloseUp Water");
        Assert.Contains("  Prefab SingleFloor(Clone) 10 [active]", back);
        Assert.DoesNotContain("isBuiltByDefault=True", back);
        Assert.EndsWith("[scene] DetermineOpeningScene\n[scene] Skyline", output.TrimEnd());
    }

    [Fact]
    public void PanIsHeldInTheBoundsAndTheLoupeNeedsTheZoomAndALayerWhileTheCloseUpHomeButtonLeaves()
    {
        using var run = new PlayerRun();
        // Dragged far past the left edge, the camera comes back to the bounds; the loupe stays hidden
        // zoomed out with a layer on, and zoomed in with none on.
        var output = run.Play("Skyscraper", "wait 1", "drag 300,650 900,100 0.3", "wait 3", "dump Main Camera/Touch Control",
            "tap Layer Buttons/Water", "dump Main Camera/Close Up Loop", "tap Layer Buttons/Water", "pinch 512,384 3", "wait 1",
            "dump Main Camera/Close Up Loop");
        Assert.Contains("Touch Control [active] pos=(-0.36, ", output); // the left bound plus half the view
        var loops = output.Split("Close Up Loop [");
        Assert.StartsWith("inactive]", loops[1]);
        Assert.StartsWith("active]", loops[2]);
        Assert.DoesNotContain("[active]", string.Join("\n", loops[2].Split('\n').Skip(1).Where(l => l.StartsWith("  ") && !l.StartsWith("   "))));

        var closeUp = run.Play("CloseUp Electricity", "wait 1", "tap Main Camera/Home Button", "wait 1");
        Assert.Contains("[scene] CloseUp Electricity\n[scene] DetermineOpeningScene", Silent(closeUp));
    }
}
