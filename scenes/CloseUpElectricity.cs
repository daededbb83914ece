// "CloseUp Electricity", its own content: ElectricityCloseupSetup (adds the floors, switches random lights off and swaps
// the appliance places of the rooms on screen for appliances), FloorVisibility (which floors and rooms are on screen), the
// energy meter (EnergyMeter: its dial follows the share of power in use; smoke and sparks past its limit; a tap flickers
// the appliances that are on) and the people (ElectricityCloseUpPeopleManager: a tapped person walks to the nearest
// appliance that is on and switches it off; a floor whose appliances are all off empties). The rooms' lights, wires and
// appliance places come with the floor prefab (SkyscraperElectricity.FloorPrefab). Blank placeholders for art.
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
    public static class CloseUpElectricity
    {
        public static void Build(CloseUp c)
        {
            c.Building.generateDefaultFloors = false; // ElectricityCloseupSetup adds them in its Start
            SkyscraperElectricity.FloorPrefab(SkyscraperScene.FloorPrefab());

            var go = new GameObject("Electricity Close-Up");
            var visibility = go.AddComponent<FloorVisibility>();
            visibility.buildingGenerator = c.Building;
            visibility.mainCamera = c.Camera;
            var meter = Meter(c.Camera);

            var people = Scenes.People.Manager<ElectricityCloseUpPeopleManager>();
            people.floorVisibility = visibility;
            people.energyMeter = meter;

            var setup = go.AddComponent<ElectricityCloseupSetup>();
            setup.mainCamera = c.Camera;
            setup.floorVisibility = visibility;
            setup.meter = meter;
            setup.electricityCloseUpPeopleManager = people;
            // A room's light by the share of its appliances that are on: dark, dim, bright, full.
            setup.lightIntensities = new[] { 0.1f, 0.4f, 0.7f, 1f }
                .Select(v => new Material(Shader.Find("Unlit/Color")) { name = "Light " + v, color = new Color(v, v, v * 0.8f) }).ToArray();
        }

        /// <summary>The meter in the view's bottom right corner: its dial, smoke and sparks, the "Maxed" animator; a tap on it.</summary>
        static EnergyMeter Meter(Camera cam)
        {
            var go = Scenes.Build.Child("Energy Meter", cam.transform, 4.3f, -3.1f, 5);
            Scenes.Build.Quad(go, 1.4f, 0.8f);
            Scenes.Build.Box(go, 1.4f, 0.8f);
            Scenes.Build.Gesture<TapGesture>(go);
            var meter = go.AddComponent<EnergyMeter>();
            meter.dial = Scenes.Build.Child("Dial", go.transform, 0, -0.3f, -0.1f).transform;
            Scenes.Build.Quad(meter.dial.gameObject, 0.05f, 0.6f, 0.3f);
            meter.maxedAnimator = go.AddComponent<Animator>();
            meter.maxedAnimator.runtimeAnimatorController = new RuntimeAnimatorController { name = "Energy Meter Controller" };
            meter.smoke = Scenes.Build.Child("Smoke", go.transform, 0, 0.5f).AddComponent<ParticleSystem>();
            meter.sparks = Scenes.Build.Child("Sparks", go.transform, 0, 0.3f).AddComponent<ParticleSystem>();
            meter.smoke.playOnAwake = meter.sparks.playOnAwake = false;
            return meter;
        }
    }
}
