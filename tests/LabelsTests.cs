using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The labels (scenes/Labels.cs) in "Skyscraper" at 1024x768: the roof label starts right of the roof (its text at
// 4.91, 11.31) and has a second anchor on the middle of the roof ("Building/Top" is 0.5 below it); 900,100 is far from
// every anchor.
public class LabelsTests
{
    const string Roof = "Labels/Roof/Prefab Label(Clone)";
    const string Item = Roof + "/Item";

    /// <summary>Each "dump" of the roof label: where its text is, whether its dot shows, and the text.</summary>
    static (string Pos, bool Dot, string Text)[] Dumps(string output) =>
        Regex.Split(output.Replace("\r", ""), @"\n(?=\S)").Where(b => b.StartsWith("Prefab Label(Clone) ["))
            .Select(b => (Regex.Match(b, @"\n  Item \[active\] pos=\(([-\d.]+, [-\d.]+),").Groups[1].Value,
                b.Contains("\n    Dot [active]"), Regex.Match(b, "<SysFontText> Text=\"([^\"]*)\"").Groups[1].Value))
            .ToArray();

    [Fact]
    public void LabelsShowTranslatedSnapDropComeBackAndFollowTheLanguage()
    {
        using var run = new PlayerRun();
        var output = run.Play("Scene Preload", "wait 5", "click Canvas/Play/Settings Button",
            "click Canvas/Language/Scroll View/Holder/Language de", "click Canvas/Language/Scroll View/Holder/Language ar",
            "click Canvas/Language/Done Button", "scene Skyscraper", "wait 1", $"dump {Roof}",
            $"tap {Item}", "wait 0.2", $"dump {Roof}", $"tap {Item}", $"tap {Item}", "wait 1", $"dump {Roof}",
            $"drag {Item} Building/Top", "wait 1", $"dump {Roof}",
            $"drag {Item} 900,100", "wait 0.5", $"dump {Roof}", "wait 4", $"dump {Roof}",
            "tap Settings Tray/Gear", "wait 1", "tap Settings Tray/Language Button", "wait 1", $"dump {Roof}", "dump Header",
            "tap Settings Tray/Language Button", "wait 1", $"dump {Roof}", "dump Header");
        var d = Dumps(output);
        Assert.Equal(8, d.Length);

        // Shown in English at its first anchor; a tap drops it (it falls), a double tap puts it back.
        Assert.Equal(("4.91, 11.31", true, "Roof"), d[0]);
        Assert.NotEqual(d[0].Pos, d[1].Pos);
        Assert.Equal(d[0], d[2]);
        // Dragged near its other anchor it snaps there; dragged far it drops, falls into the reset zone and comes back.
        Assert.Equal(("0, 11.51", true, "Roof"), d[3]);
        Assert.False(d[4].Dot);
        Assert.Equal(d[3], d[5]);
        // The next language re-translates it and the header; Arabic comes in display order (right to left).
        Assert.Equal("Dach", d[6].Text);
        Assert.Equal("حطسلا", d[7].Text); // السطح
        Assert.Contains("<SysFontText> Text=\"Wolkenkratzer\"", output);
        Assert.Contains("<SysFontText> Text=\"باحس ةحطان\"", output); // ناطحة سحاب
    }

    [Fact]
    public void ASingleTapLeavesADroppedLabelFallingAndLabelsOffAndOnPutItBack()
    {
        using var run = new PlayerRun();
        var output = run.Play("Skyscraper", "wait 1", "tap Settings Tray/Gear", "wait 1",
            $"tap {Item}", $"tap {Item}", "wait 1", $"dump {Roof}",
            "tap Settings Tray/Labels Button", "tap Settings Tray/Labels Button", "wait 1", $"dump {Roof}");
        var d = Dumps(output);
        Assert.False(d[0].Dot);
        Assert.NotEqual("4.91, 11.31", d[0].Pos);
        Assert.Equal(("4.91, 11.31", true, "Roof"), d[1]);
    }
}
