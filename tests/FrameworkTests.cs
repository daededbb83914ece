using System.Text.RegularExpressions;
using Xunit;

// "Example Framework" (scenes/ExampleFrameworkScene.cs) at 1024x768: the collection view takes a finger over screen
// x 100 to 440, y 80 to 690; the table view is dragged by its path; the stock gauges' levels stand at y = value - 5.
public class FrameworkTests
{
    static int Count(string text, string pattern) => Regex.Matches(text, pattern).Count;

    [Fact]
    public void TheCollectionViewLaysOutTheVisibleRowsAndReusesCellsAsItScrollsToItsEnd()
    {
        using var run = new PlayerRun();
        var output = run.Play("Example Framework", "wait 1", "dump Collection View",
            "drag 280,100 280,690 0.3", "drag 280,100 280,690 0.3", "wait 3", "dump Collection View");
        var parts = output.Split("Collection View [active]");
        Assert.Contains("Item 17 [active] pos=(-1.55, -4.35, 0)", parts[1]);
        Assert.DoesNotContain("Item 18 ", parts[1]);
        // Pushed past its end, it rests on the last row (item 27, alone in it) at the view's bottom.
        var visible = parts[2].Split("ReusableCells")[0];
        Assert.Contains("Content [active] pos=(-5.4, 3.2, 0)", visible);
        Assert.Contains("Item 27 [active] pos=(-4.55, -3.15, 0)", visible);
        Assert.DoesNotContain("Item 0 ", visible);
        Assert.True(Count(parts[2], "<TBCollectionViewCell>") < 28);
    }

    [Fact]
    public void TheTableViewShowsTheRowsUnderItsViewAndReusesTheHiddenOnes()
    {
        using var run = new PlayerRun();
        var output = run.Play("Example Framework", "wait 0.5", "drag Canvas/Table 850,700", "dump Canvas",
            "drag Canvas/Table 850,3000", "dump Canvas");
        var parts = output.Split("Canvas [active]");
        Assert.Contains("Row 6 Col 0", parts[1]);
        Assert.Contains("Row 17 Col 1", parts[1]);
        Assert.DoesNotContain("Row 5 Col", parts[1]);
        Assert.DoesNotContain("Row 18 Col", parts[1]);
        Assert.Equal(24, Count(parts[1], "<TableViewCell>"));
        // Dragged past its end, it stops at the last row.
        Assert.Contains("Row 19 Col 1", parts[2]);
        Assert.Contains("Bottom [inactive]", parts[2]);
    }

    [Fact]
    public void TheFlowPoursTheTankIntoTheBucketEachStepAndTheTankStopsAtZero()
    {
        using var run = new PlayerRun();
        var output = run.Play("Example Framework", "wait 1", "dump Stock And Flow", "wait 7", "dump Stock And Flow");
        var parts = output.Split("Stock And Flow [active]");
        Assert.Contains("Level [active] pos=(-0.8, 3, 0)", parts[1]);
        Assert.Contains("Level [active] pos=(0.8, -3, 0)", parts[1]);
        Assert.Contains("Bucket half full: Bucket at 5.03", output);
        Assert.Contains("Tank empty: Tank at 0", output);
        Assert.Contains("Level [active] pos=(-0.8, -5, 0)", parts[2]);
        Assert.Contains("Level [active] pos=(0.8, 5, 0)", parts[2]);
    }
}
