using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// "CloseUp Structure" at 1024x768 (scenes/CloseUpStructure.cs). Until the first swipe the camera stands at (0, -1)
// with size 4 (96 pixels a unit): 766,528 is the rightmost room of floor 1, 600,240 -> 300,240 a swipe on the soil (it
// zooms the camera out), 600,200 the soil. The soil's opening slide ends after 5 s; the building's top is 10 floors up.
public class StructureCloseUpTests
{
    const string Elephant = "drag Weights Panel/Tray/Content/Elephant(Clone)/Icon";
    static readonly string[] Soils = { "Bedrock", "Gravel", "Clay" };

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static string[] Soil(string output) => Regex.Matches(output, @"currentSoilType=(\w+)").Select(m => m.Groups[1].Value).ToArray();
    /// <summary>The building's tilts in degrees (positive: to the right), read off its top.</summary>
    static float[] Tilts(string output) => Regex.Matches(output, @"\n(?:  )?Top \[active\] pos=\(([-\d.]+), ([-\d.]+),")
        .Select(m => (float)(Math.Atan2(F(m.Groups[1].Value), F(m.Groups[2].Value)) * 180 / Math.PI)).ToArray();
    static float[] BallX(string output) => Regex.Matches(output, @"Ball Track \[active\] pos=\(([-\d.]+),.*\n.*\n.*\n.*\n\s*Ball \[active\] pos=\(([-\d.]+),")
        .Select(m => F(m.Groups[2].Value) - F(m.Groups[1].Value)).ToArray();
    static float[] Impatience(string output) => Regex.Matches(output, @"emotionName=""Impatience"", _emotionLevel=([\d.]+)").Select(m => F(m.Groups[1].Value)).ToArray();

    [Fact]
    public void WeightsTiltTheBuildingBySoilTheBallRollsPeopleGrowImpatientAndBackReturns()
    {
        using var run = new PlayerRun();
        run.Play("DetermineOpeningScene", "wait 2", "drag Add Floor Panel/Tray/Content/Residential(Clone)/Icon Building/Prefab SingleFloor(Clone) 4/Elevator Queue", "wait 1", "pause");
        var output = run.Play("DetermineOpeningScene", "wait 2", "tap Skyline/Prefab Miniature Building(Clone)", "wait 3",
            "scene CloseUp Structure", "wait 6", "dump Building",
            $"{Elephant} 766,528", "wait 3", "dump Building", "dump Tilt Controller",
            "drag 600,240 300,240 0.3", "wait 3", "dump Tilt Controller", "dump Building",
            "tap Main Camera/Back Button", "wait 3", "dump Building");
        var d = output.Replace("\r", "").Split("\nBuilding [active]").Skip(1).ToArray();
        var tilts = Tilts(output);
        var soils = Soil(output);

        // Upright at first; an elephant in a room on the right tilts it to the right, rolls the ball right, makes people impatient.
        Assert.Equal(0, tilts[0], 1);
        Assert.True(tilts[1] > 0.5f, "tilt " + tilts[1]);
        Assert.Matches(@"\n      Prefab \w+ Room\(Clone\) \[active\].*\n(        .*\n)*        Prefab Weight Elephant\(Clone\) \[active\]", output);
        Assert.InRange(BallX(d[0]).Single(), -0.1f, 0.1f);
        Assert.True(BallX(d[1]).Single() > 1, "ball " + BallX(d[1]).Single());
        Assert.NotEmpty(Impatience(d[0]));
        Assert.All(Impatience(d[0]), i => Assert.Equal(0, i));
        Assert.All(Impatience(d[1]), i => Assert.True(i > 0.2f));
        // A swipe on the soil slides in the next kind; the same weight tilts the building by that soil's curve.
        Assert.Equal(Soils[(Array.IndexOf(Soils, soils[0]) + 1) % 3], soils[1]);
        Assert.Equal(Array.IndexOf(Soils, soils[1]) > Array.IndexOf(Soils, soils[0]), tilts[2] > tilts[1]);
        // Back: "Skyscraper" with the 11-floor building.
        Assert.Matches(@"\[scene\] Skyscraper(.|\n)*\[scene\] CloseUp Structure(.|\n)*\[scene\] Skyscraper", output);
        Assert.Contains("Prefab SingleFloor(Clone) 11 [active]", d[3]);
    }

    [Fact]
    public void AWeightOnTheSoilSinksWithoutTiltAndOneDraggedOutOfItsRoomTiltsTheBuildingBack()
    {
        using var run = new PlayerRun();
        using var player = run.Start("CloseUp Structure");
        string Feed(params string[] commands) => PlayerRun.Feed(player, "Tilt Controller", commands);
        var first = Feed("wait 6", "drag Weights Panel/Tray/Content/Boulder(Clone)/Icon 600,200", "wait 3", "dump Soil", "dump Bedrock",
            "dump Gravel", "dump Clay", "dump Building/Top", $"{Elephant} 766,528", "wait 3", "dump Building");
        Assert.Matches(@"\n  Prefab Weight Boulder\(Clone\) \[active\]", first); // in the soil it lies in
        Assert.Equal(0, Tilts(first)[0], 1);
        Assert.True(Tilts(first)[1] > 0.5f, "tilt " + Tilts(first)[1]);

        // The elephant, taken where it stands and dragged up into the sky: the building rights itself.
        var at = Regex.Match(first, @"Prefab Weight Elephant\(Clone\) \[active\] pos=\(([-\d.]+), ([-\d.]+),");
        var (x, y) = (512 + F(at.Groups[1].Value) * 96, 384 + (F(at.Groups[2].Value) + 1) * 96);
        var second = Feed(FormattableString.Invariant($"drag {x:0},{y:0} 100,700"), "wait 3", "dump Building");
        player.StandardInput.Close();
        player.WaitForExit();
        Assert.Equal(0, Tilts(second).Single(), 1);
        Assert.True(F(Regex.Match(second, @"Prefab Weight Elephant\(Clone\) \[active\] pos=\([-\d.]+, ([-\d.]+),").Groups[1].Value) > 0.9f);
    }
}
