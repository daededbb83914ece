// People: the Person prefabs (a random animation rig each, the "Impatience" emotion, tap and pan), the people
// manager that fills the floors, the party of each floor and the people walking in from the screen's edge.
// Other scenes (the close-ups) get the prefab from People.PersonPrefab() and their manager from People.Manager<T>().
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
    public static class People
    {
        public const float Width = 0.25f, Height = 0.6f, Z = -0.5f;

        public static int PeopleLayer => LayerMask.NameToLayer("People");

        static Person adult, withKids;
        /// <summary>The Person prefab: adults only, or with a kid among its rigs (residential floors).</summary>
        public static Person PersonPrefab(bool kids = false)
        {
            if (!adult)
            {
                // The template PersonShaderController copies for its own material.
                Resources.Register("TestPerson", () => new Material(Shader.Find("Unlit/Color")) { name = "TestPerson" });
                var a = Rig("Person Rig A", Height);
                var b = Rig("Person Rig B", Height * 0.95f);
                adult = MakePerson<Person>(Engine.NewPrefab("Prefab Person"), a, b);
                withKids = MakePerson<Person>(Engine.NewPrefab("Prefab Person"), a, b, Rig("Person Rig Kid", Height * 0.6f));
            }
            return kids ? withKids : adult;
        }

        static T MakePerson<T>(GameObject go, params PersonAnimation[] rigs) where T : Person
        {
            go.layer = PeopleLayer;
            go.transform.position = new Vector3(0, 0, Z);
            var person = go.AddComponent<T>();
            person.personAnimationPrefabs = rigs;
            Scenes.Build.Box(go, Width, Height, Height / 2);
            Scenes.Build.Gesture<TapGesture>(go);

            // Impatience rises while a person waits and settles back to its resting value; past 0.9 they show it.
            var impatience = go.AddComponent<PersonEmotion>();
            impatience.emotionName = BuildingEnums.EmotionId.Impatience;
            impatience.hasAnimation = true;
            impatience.restingValue = 0;
            impatience.towardsRestingRate = 0.05f;
            var frustrated = new EmotionThreshold(0.9f, EmotionThreshold.ThresholdType.kGreaterThan);
            frustrated.activateEvent = new EmotionThreshold.ThresholdEvent();
            frustrated.activateEvent.AddPersistentListener(person, "animateFrustration");
            impatience.thresholds = new List<EmotionThreshold> { frustrated };
            return person;
        }

        /// <summary>An animation rig: the animator with its states' clips, blank art, the person's voice.</summary>
        static PersonAnimation Rig(string name, float height)
        {
            var go = Engine.NewPrefab(name);
            var rig = go.AddComponent<PersonAnimation>();
            rig.animator = go.AddComponent<Animator>();
            rig.animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                name = name + " Controller",
                animationClips = new[] { Clip("Idle", 1), Clip("Walk", 1), Clip("Frustrated", 2.5f), Clip("Cheering", 1.5f) },
            };
            Scenes.Build.Quad(go, Width, height, height / 2).gameObject.AddComponent<PersonShaderController>();
            var voice = Scenes.Build.Child("Voice", go.transform);
            voice.AddComponent<AudioSource>();
            voice.AddComponent<AudioPlayClipSourced>();
            return rig;
        }

        static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

        /// <summary>A people manager of type T with both Person prefabs: two to three people a floor, who can be dragged.</summary>
        public static T Manager<T>(string name = "PeopleManager") where T : PeopleManager
        {
            var manager = new GameObject(name).AddComponent<T>();
            manager.personPrefabNoKid = PersonPrefab();
            manager.personPrefabWithKids = PersonPrefab(true);
            manager.generatePeoplePerFloor = 2;
            manager.generatePeoplePerFloorAddRandom = 1;
            manager.addSimplePanToPeople = true;
            return manager;
        }

        /// <summary>"Skyscraper"'s people: the main scene's manager, the floors' parties, people walking in while transport is on.</summary>
        public static MainScenePeopleManager MainScene(NavigationController nav)
        {
            var manager = Manager<MainScenePeopleManager>();
            manager.navigationController = nav;
            manager.peopleLayer = 1 << PeopleLayer;
            manager.formState = SkyscraperScene.NoneState;
            manager.electricityState = SkyscraperScene.ElectricityState;
            manager.plumbingState = SkyscraperScene.WaterState;
            manager.structureState = SkyscraperScene.StructureState;
            manager.transportState = SkyscraperScene.TransportState;

            var walkIn = manager.gameObject.AddComponent<SpawnRandomPeople>();
            walkIn.TargetStateIndex = SkyscraperScene.TransportState;
            walkIn.personPrefab = PersonPrefab();

            // The special characters, waiting off stage until the floors are built; the mechanic stays on his utility floor.
            manager.dogInstance = Character<Person>("Dog", 0.3f);
            manager.robotInstance = Character<Person>("Robot", Height);
            manager.alienInstance = Character<Person>("Alien", Height * 0.8f);
            manager.mechanicInstance = Character<Mechanic>("Mechanic", Height);
            manager.mechanicInstance.tag = "Invincible";

            FloorParty(SkyscraperScene.FloorPrefab());
            return manager;
        }

        static T Character<T>(string name, float height) where T : Person
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return MakePerson<T>(go, Rig(name + " Rig", height));
        }

        /// <summary>The floor's party with its lights (off until a party starts).</summary>
        internal static void FloorParty(SingleFloor floor)
        {
            if (floor.party) return;
            floor.party = floor.gameObject.AddComponent<Party>();
            floor.party.floor = floor;
            floor.party.partyLights = Scenes.Build.Child("Party Lights", floor.transform, 0, SkyscraperScene.FloorHeight / 2);
            floor.party.partyLights.SetActive(false);
        }
    }
}
