/*
 * Checks which scene the opening scene picks. With an empty data folder it opens Skyscraper. Once
 * an index entry and its building file exist, it opens Skyline.
 */
using System.IO;
using Xunit;

public class OpeningSceneTests
{
    [Fact]
    public void OpensSkyscraperWithoutBuildingsAndSkylineWithThem()
    {
        using var run = new PlayerRun();
        var first = run.Play("DetermineOpeningScene", "wait 2");
        Assert.Contains("[scene] Skyscraper", first);
        Assert.DoesNotContain("[scene] Skyline", first);

        File.WriteAllText(Path.Combine(run.Data, "index-testUser.dat"), "[{\"name\":\"b1\",\"gameId\":\"b1\"}]");
        File.WriteAllText(Path.Combine(run.Data, "b1.skyscraper"), "{}");
        var second = run.Play("DetermineOpeningScene", "wait 2");
        Assert.Contains("[scene] Skyline", second);
    }
}
