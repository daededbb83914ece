// The sounds of a scene, shared by every scene with audio: the master list of audio variables ("Audio Variables")
// with one sound object a variable name the game's components register (a child named like the variable, with an
// AudioSource and a blank clip of that name), the rooms' light and utility sounds, and the mixers the ambient mix and
// the theme move between snapshots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Scenes
{
    public static class Sounds
    {
        /// <summary>Every name src/ registers with AudioVariableMasterList.registerAudioVariable.</summary>
        static readonly string[] Variables =
        {
            "Add Commercial", "Add Residential", "Attach Label", "Back Button", "Bathtub Splash Audio", "Bird Tap Audio",
            "Building Top Light Audio", "Building Top Light Grid Audio", "Building Top Robber Audio", "Clock Tap Audio",
            "Clog Audio", "CloudRain", "Confetti", "Cop Announce", "Crowd Blackout", "Crowd Earthquake", "Crowd Wind",
            "DefaultLightning", "Delete Object", "Detach Label", "Drag Elevator", "Drawer Close", "Drawer Open",
            "Drop Boat", "Drop Boulder", "Drop Broken Pipe", "Drop Broken Pump", "Drop Dino", "Drop Elephant",
            "Drop Fire", "Drop Giraffe", "Drop Whale", "Earthquake", "Edit Skyscraper Audio", "Elevator Closes",
            "Elevator Opens", "Flush Sound", "Ghost Announce", "HitBuildingLightning", "Mass Damper Snaps", "Meter Dial",
            "Meter Dial Redzone", "Move Skyscraper Audio", "New Building Top", "New Facade", "New Skyscraper Audio",
            "Party", "Pee Sound", "Pick Facade Color", "Plumbing Water Loop", "Plunger Audio", "Poop Sound", "Radio Wave",
            "Sink Sound", "Slider", "Sprinkler On", "Superhero Announce", "Swipe New Soil", "Tap Boat", "Tap Boulder",
            "Tap Dino", "Tap Elephant", "Tap Flag", "Tap Giraffe", "Tap Height Marker", "Tap Loupe To Close Up",
            "Tap Topper Sparkle", "Tap Tray Item", "Tap Whale", "Tap Window Sparkle", "TapBalloon", "TapBird", "TapBlimp",
            "TapCloud", "TapHelicopter", "TapLightningRod", "TapPlane", "TapUFO", "Wind",
        };

        /// <summary>The variables the game holds with setValue (rather than pulses): their sounds loop while it is above 0.</summary>
        static readonly HashSet<string> Held = new HashSet<string>
        {
            "Drag Elevator", "Earthquake", "Meter Dial", "Meter Dial Redzone", "Pee Sound", "Plumbing Water Loop",
            "Poop Sound", "Slider", "Sprinkler On", "Wind",
        };

        /// <summary>The scene's master list with a sound object for each variable.</summary>
        public static AudioVariableMasterList Build()
        {
            var master = new GameObject("Audio Variables").AddComponent<AudioVariableMasterList>();
            foreach (var name in Variables) Source(Scenes.Build.Child(name, master.transform), name).loop = Held.Contains(name);
            return master;
        }

        /// <summary>A room's sounds, on the object its rooms hang from (SingleRoom sends its parent the play messages).</summary>
        public static void Rooms(GameObject roomsParent)
        {
            var audio = roomsParent.AddComponent<CONTENT_AudioSingleRoom>();
            audio.lightsAudioSource = Source(roomsParent, "Lights");
            audio.utilityAudioSource = Source(roomsParent, "Utility");
            audio.lightsOn = Clip("Lights On");
            audio.lightsOff = Clip("Lights Off");
            audio.electricSpark = Clip("Electric Spark");
            audio.tapWaterPipes = Clip("Tap Water Pipes");
        }

        /// <summary>"Skyscraper"'s ambient mix: snapshots by the share of office floors on screen, by zoom and by traffic,
        /// and one a theme.</summary>
        public static void Ambient(TBPanZoomController panZoom)
        {
            var go = new GameObject("Ambient Sounds");
            var ambient = go.AddComponent<FloorTypeAmbientSounds>();
            ambient.panZoomController = panZoom;
            ambient.commercialSnapshots = Snapshots("Floor Mix", "Residential", "Mixed", "Office");
            ambient.zoomSnapshots = Snapshots("Zoom Mix", "Near", "Middle", "Far");
            ambient.trafficSnapshots = Snapshots("Traffic Mix", "Street", "Distant");
            var themes = go.AddComponent<ThemeAudioSnapshotManager>();
            var themeNames = System.Enum.GetValues(typeof(Theme)).Cast<Theme>().Where(t => t != Theme.AllThemes).ToArray();
            var themeSnapshots = Snapshots("Theme Mix", themeNames.Select(t => t.ToString()).ToArray());
            themes.themedSnapshots = themeNames.Select((t, i) => new ThemeAudioSnapshotManager.ThemeAndSnapshot { theme = t, snapshot = themeSnapshots[i] }).ToArray();
        }

        static List<AudioMixerSnapshot> Snapshots(string mixer, params string[] names)
        {
            var m = new AudioMixer { name = mixer };
            return names.Select(n => new AudioMixerSnapshot(m, n)).ToList();
        }

        static AudioSource Source(GameObject go, string clip)
        {
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = Clip(clip);
            return source;
        }

        /// <summary>A blank clip of one second.</summary>
        static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
