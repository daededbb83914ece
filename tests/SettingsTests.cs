using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The settings tray (scenes/SettingsTray.cs) in "Skyscraper": the gear slides it, its buttons switch audio,
// labels, the next language and the next colour, kept through External in the data folder.
public class SettingsTests
{
    const string Tray = "Settings Tray";

    static string[] Section(string output, string root, int nth) =>
        Regex.Split(output.Replace("\r", ""), "\n(?=" + Regex.Escape(root) + " \\[)").Where(s => s.StartsWith(root + " [")).ElementAt(nth).Split('\n');

    static bool Active(string[] dump, string name) => dump.Any(l => l.TrimStart().StartsWith(name + " [active]"));
    static string Offset(string[] dump) => Regex.Match(dump[1], @"offset=\(([-\d.]+),").Groups[1].Value;
    static string LanguageText(string[] dump) => Regex.Match(string.Join("\n", dump), "On Text .*\n.*\n.*<TextMesh> text=\"([^\"]*)\"").Groups[1].Value;
    static string Colour(string[] dump) => Regex.Match(string.Join("\n", dump), "On Text .*\n.*\n.*<TextMesh> text=\"[^\"]*\", color=(RGBA\\([^)]*\\))").Groups[1].Value;

    [Fact]
    public void GearSlidesTheTrayAndItsButtonsSwitchSettingsKeptAfterLeavingAndANewStart()
    {
        using var run = new PlayerRun();
        var first = run.Play("Scene Preload", "wait 5", "click Canvas/Play/Settings Button",
            "click Canvas/Language/Scroll View/Holder/Language de", "click Canvas/Language/Scroll View/Holder/Language ar",
            "click Canvas/Language/Done Button", "scene Skyscraper", "wait 1", $"dump {Tray}", "dump Labels",
            $"tap {Tray}/Gear", "wait 1", $"dump {Tray}",
            $"tap {Tray}/Audio Button", $"tap {Tray}/Labels Button", $"tap {Tray}/Language Button", $"tap {Tray}/Color Button",
            "wait 1", $"dump {Tray}", "dump Labels", $"tap {Tray}/Gear", "wait 1", $"dump {Tray}",
            "scene Skyline", "wait 1", "scene Skyscraper", "wait 1", $"dump {Tray}");

        var (start, open, switched, shut, back) = (Section(first, Tray, 0), Section(first, Tray, 1), Section(first, Tray, 2), Section(first, Tray, 3), Section(first, Tray, 4));
        Assert.Equal(("-1.0", "1.0", "-1.0"), (Offset(start), Offset(open), Offset(shut)));
        // At the start: audio and labels on, the first language, the first colour (243, 161, 0).
        Assert.True(Active(start, "On") && !Active(start, "Off") && Active(start, "Text On"));
        Assert.Equal(("en", "RGBA(0.953, 0.631, 0.000, 1.000)"), (LanguageText(start), Colour(start)));
        Assert.Contains("Labels [active]", first);

        // Switched: audio and labels off (the labels container hidden), the next language, the next colour (30, 193, 214).
        Assert.True(!Active(switched, "On") && Active(switched, "Off") && Active(switched, "Text Off"));
        Assert.Equal(("de", "RGBA(0.118, 0.757, 0.839, 1.000)"), (LanguageText(switched), Colour(switched)));
        Assert.Contains("Labels [inactive]", first);

        // The same after leaving the scene and coming back, and after a new start on the same data folder.
        var again = Section(run.Play("Skyscraper", "wait 1", $"dump {Tray}", "dump Labels"), Tray, 0);
        foreach (var dump in new[] { back, again })
        {
            Assert.True(!Active(dump, "On") && Active(dump, "Off"));
            Assert.Equal(("de", "RGBA(0.118, 0.757, 0.839, 1.000)"), (LanguageText(dump), Colour(dump)));
        }
    }

    [Fact]
    public void NextLanguageAndNextColourWrapAround()
    {
        using var run = new PlayerRun();
        // Only English picked (a new user in the US): the next language is English again.
        var commands = new[] { "wait 1", $"tap {Tray}/Language Button" }
            .Concat(Enumerable.Repeat($"tap {Tray}/Color Button", 21)).Concat(new[] { $"dump {Tray}" }).ToArray();
        var dump = Section(run.Play("Skyscraper", commands), Tray, 0);
        Assert.Equal(("en", "RGBA(0.953, 0.631, 0.000, 1.000)"), (LanguageText(dump), Colour(dump)));
    }
}
