/*
 * Checks the start screen two ways: a child player process fed commands for the unpaid path, and
 * the engine inside the test process for the paid path, where a static flag can be set before Play
 * is clicked. The in-process class joins a collection with parallelization off, since engine
 * statics such as the debug output and the paid flag are shared. It sends the log to a writer,
 * steps the engine frame by frame, and puts the flag and the log back and deletes its data folder
 * when done.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Tests that run the game inside the test process share the engine's statics: they go in this collection, one at a time.
[CollectionDefinition("Engine in process", DisableParallelization = true)]
public class EngineInProcess { }

public class HomeScreenTests
{
    [Fact]
    public void IntroTitleLanguagesAndPlayBehindTheSubscription()
    {
        using var run = new PlayerRun();
        var first = run.Play("Scene Preload", "wait 5", "dump Animation", "dump Canvas/Play",
            "click Canvas/Play/Settings Button", "click Canvas/Language/Scroll View/Holder/Language de",
            "click Canvas/Language/Done Button", "click Canvas/Play/Play Button", "wait 1");
        Assert.Contains("[scene] Scene Dashboard", first);
        Assert.Contains("MediaPlayerCtrl: cannot open Intro Low.mkv", first);
        Assert.Contains("Started=True", first);
        Assert.Contains("Play [active]", first);
        Assert.Contains("[analytics] Tap Settings Button {}", first);
        Assert.Contains("[analytics] Update Language Settings {Languages: [en, de], Total: 2}", first);
        // Without a subscription, the Play button records a subscription error instead of starting
        // the game, so no Start Game event and no opening scene follow.
        Assert.Contains("[analytics] View Subscription Error {Type: Pass Not Installed,", first);
        Assert.DoesNotContain("Start Game", first);
        Assert.DoesNotContain("[scene] DetermineOpeningScene", first);

        // The picked language is still there on the next run with the same data folder.
        var second = run.Play("Scene Preload", "wait 5", "click Canvas/Play/Settings Button",
            "click Canvas/Language/Scroll View/Holder/Language fr", "click Canvas/Language/Done Button");
        // The en and de from the first run plus fr give a total of 3. This shows the list was read
        // back from the data folder, not rebuilt.
        Assert.Contains("[analytics] Update Language Settings {Languages: [en, de, fr], Total: 3}", second);
    }
}

[Collection("Engine in process")]
public class HomeScreenPaidTests
{
    [Fact]
    public void PaidPlayFadesIntoTheOpeningScene()
    {
        // Each test gets a fresh folder named by a GUID, so settings saved by other runs cannot
        // change what this one sees.
        var data = Path.Combine(Path.GetTempPath(), "skyscraper-test-" + Guid.NewGuid().ToString("N"));
        var output = new StringWriter();
        // The current log writer is kept so the finally block can restore it for later tests in
        // the same collection.
        var log = UnityEngine.Debug.Output;
        try
        {
            UnityEngine.Debug.Output = output;
            Engine.Boot(data, 1, 1024, 768);
            Scenes.SceneRegistry.RegisterAll();
            SceneManager.LoadNow("Scene Preload");
            var commands = new Commands(output);
            commands.Run("wait 5");
            // The flag is set after the preload wait and before the click, so the Play button
            // finds the subscription paid.
            MyPlugin.SubscriptionPaidForTests = true;
            commands.Run("click Canvas/Play/Play Button");
            // The move to the opening scene takes several frames because of the fade. Stepping
            // stops as soon as the scene becomes active, or after 60 frames, and then the assert
            // below reports the scene that is active.
            for (int i = 0; i < 60 && SceneManager.GetActiveScene().name != "DetermineOpeningScene"; i++) Engine.Step();

            Assert.Equal("DetermineOpeningScene", SceneManager.GetActiveScene().name);
            Assert.Contains(Amplitude.Recorded, e => e.name == "Start Game" && (string)e.properties["Method"] == "Play Button");
            Assert.DoesNotContain(Amplitude.Recorded, e => e.name == "View Subscription Error");
            Assert.Contains("UNITY_CORE: Can Play: True", output.ToString());
        }
        finally
        {
            // Engine statics outlive the test, so the flag and the log writer are reset even when
            // an assert throws.
            MyPlugin.SubscriptionPaidForTests = false;
            UnityEngine.Debug.Output = log;
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }
}
