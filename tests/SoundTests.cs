using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Sounds (scenes/Sounds.cs): the game's components pulse and set their audio variables, whose sound objects the player
// reports as "[audio] NAME"; the floor mix follows the office and residential floors on screen ("[audio] MIXER -> SNAPSHOT").
// "Skyscraper" at 1024x768; the zoomed-in view shows about seven floors; the Yellow swatch is at 402,46.
public class SoundTests
{
    const string OfficeItem = "Add Floor Panel/Tray/Content/Office(Clone)/Icon";
    const string ResidentialItem = "Add Floor Panel/Tray/Content/Residential(Clone)/Icon";
    const string UnderFloor4 = "Building/Prefab SingleFloor(Clone) 4/Elevator Queue";

    static string[] Audio(string output) =>
        output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("[audio] ")).Select(l => l.Substring(8)).ToArray();

    [Fact]
    public void FloorsTheHeightMarkerAndTheSwatchesPlayTheirSoundsAndTheThemeMovesItsMix()
    {
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", "wait 1",
            $"drag {OfficeItem} 900,400", "wait 1", // dropped beside the building: no floor, no sound
            $"drag {OfficeItem} {UnderFloor4}", "wait 1", $"drag {ResidentialItem} {UnderFloor4}", "wait 1",
            "tap Height Marker/Counter", "drag Building/Prefab SingleFloor(Clone) 3 100,40", "wait 1", "tap 402,46", "wait 0.5");
        var expected = new[] { "Add Commercial", "Add Residential", "Tap Height Marker", "Delete Object", "Pick Facade Color" };
        Assert.Equal(expected, Audio(output).Where(expected.Contains)); // people, sky and the rest may sound between
        Assert.Equal("Theme Mix -> Yellow", Audio(output).Last(a => a.StartsWith("Theme Mix")));
    }

    [Fact]
    public void TheFloorMixCountsOnlyTheFloorsOnScreen()
    {
        using var run = new PlayerRun();
        var commands = new List<string> { "wait 1" };
        // Seven office floors, then seven residential ones under them: floors 4 to 10 are homes, 11 to 17 offices.
        foreach (var item in new[] { OfficeItem, ResidentialItem })
            commands.AddRange(Enumerable.Repeat($"drag {item} {UnderFloor4}", 7));
        // Zoomed in on floors 4 to 10, then panned up to floors 11 to 17.
        commands.AddRange(new[] { "wait 1", "pinch Building/Prefab SingleFloor(Clone) 8 4", "wait 1", "dump Ambient Sounds" });
        commands.AddRange(new[] { "drag 500,650 500,200 1", "wait 1", "drag 500,650 500,300 1", "wait 1", "dump Ambient Sounds" });
        var steps = run.Play("Skyscraper", commands.ToArray()).Split("Ambient Sounds [active]");
        Assert.Equal("Floor Mix -> Residential", Audio(steps[0]).Last(a => a.StartsWith("Floor Mix")));
        Assert.Equal("Floor Mix -> Office", Audio(steps[1]).Last(a => a.StartsWith("Floor Mix")));
    }
}

[Collection("Engine in process")]
public class SoundRulesTests
{
    /// <summary>A scene with the sounds and a theme button that starts inactive and never registers itself.</summary>
    [Fact]
    public void InactiveComponentsGetTheirVariablesWhichAreSharedByNamePulsesPlayEachTimeHeldValuesLoopUntilZero()
    {
        var data = Path.Combine(Path.GetTempPath(), "skyscraper-test-" + Guid.NewGuid().ToString("N"));
        var started = new List<string>();
        Action<AudioSource, AudioClip> onStart = (source, clip) => started.Add(clip.name);
        AudioSource.Started += onStart;
        try
        {
            Engine.Boot(data, 1, 1024, 768);
            ThemeChangeButton button = null;
            SceneManager.Register("Sound Rules", () =>
            {
                Scenes.Sounds.Build();
                button = new GameObject("Blue Button").AddComponent<ThemeChangeButton>();
                button.changeToTheme = Theme.Blue;
                button.gameObject.SetActive(false);
            });
            SceneManager.LoadNow("Sound Rules");
            Engine.Step();
            var master = UnityEngine.Object.FindObjectOfType<AudioVariableMasterList>();

            // The inactive button got its variable at the master list's Start: a tap pulses it.
            button.activate();
            Assert.Equal(new[] { "Pick Facade Color" }, started);

            AudioVariableInfo wind = null, sameWind = null, confetti = null;
            master.registerAudioVariable("Wind", ref wind);
            master.registerAudioVariable("Wind", ref sameWind, 1f);
            Assert.Same(wind, sameWind);

            started.Clear();
            master.registerAudioVariable("Confetti", ref confetti);
            confetti.pulseValue();
            Assert.Equal(1f, confetti.value);
            Engine.Run(0.5f);
            Assert.Equal(0f, confetti.value);
            confetti.pulseValue(1);
            Assert.Equal(new[] { "Confetti", "Confetti" }, started);

            // A held value starts its sound once, which plays on past its clip until the value is back at 0.
            started.Clear();
            var source = master.transform.Find("Wind").GetComponent<AudioSource>();
            wind.setValue(0.5f);
            Engine.Run(2);
            wind.setValue(0.8f);
            Assert.True(source.isPlaying);
            wind.setValue(0);
            Assert.False(source.isPlaying);
            Assert.Equal(new[] { "Wind" }, started);
        }
        finally
        {
            AudioSource.Started -= onStart;
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }
}
