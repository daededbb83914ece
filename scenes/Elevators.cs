// Elevators: the elevator bank prefab (shaft pieces, shaft and party lights, the top of the shaft with the pattern
// button, the floor badges of each pattern, manual control by tap, drag and flick) and the car prefab, all on the
// transport layer. "Skyscraper" gets the elevator manager, the default banks under MainViewElevatorSetup (their
// patterns saved with the building) and the elevator tray item; the close-ups take the bank prefab from here.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class Elevators
    {
        /// <summary>Z: the touch areas of a bank and its car stand this far in front of the floor they are on (behind its people).</summary>
        public const float ShaftWidth = 0.6f, CarHeight = 0.85f, Z = -0.2f;
        /// <summary>The default banks of "Skyscraper": between the lobby queue (left) and where riders walk off (right).</summary>
        static readonly float[] MainBanksX = { -0.25f, 0.75f, 1.75f };

        static int TransportLayer => SkyscraperLayers.PhysicsLayer(SkyscraperScene.TransportState);

        public static void Skyscraper(Camera cam, NavigationController nav, BuildingGenerator building)
        {
            var manager = Manager();
            Object.FindObjectOfType<PeopleManager>().elevatorManager = manager;

            var setup = Scenes.Build.Child("Elevators", null).AddComponent<MainViewElevatorSetup>();
            setup.navigationController = nav;
            setup.elevatorManager = manager;
            var patterns = building.gameObject.AddComponent<SerializeStateElevatorPattern>();
            for (int i = 0; i < MainBanksX.Length; i++)
            {
                var bank = Bank(i, MainBanksX[i], setup.transform);
                patterns.elevatorPatternChanges.Add(bank.GetComponent<ElevatorPatternChange>());
                patterns.patternTypes.Add(ElevatorPatternChange.PatternType.AllFloors);
            }

            var ui = GameObject.Find("UI Camera").GetComponent<Camera>();
            var spawned = Engine.NewPrefab("Prefab Add Elevator");
            spawned.AddComponent<SpawnElevatorAndBank>().elevatorBankPrefab = BankPrefab();
            spawned.GetComponent<TouchTransformBehavior>().idealOffsetFromTransform = Vector3.zero;
            Scenes.Build.Quad(spawned, ShaftWidth, 1.5f, 0.75f);
            Object.FindObjectOfType<TBTray>().itemPrefabs.Add(SkyscraperTray.Item("Elevator", spawned, ui, cam));
        }

        /// <summary>The registry of banks. The floors' queues it refills bring in the Person prefab; the riders dropped off
        /// start the floor's party, whose lights the first bank places.</summary>
        public static ElevatorManager Manager()
        {
            SkyscraperScene.FloorPrefab().elevatorPeopleQueue.personPrefab = People.PersonPrefab();
            People.FloorParty(SkyscraperScene.FloorPrefab());
            return new GameObject("Elevator Manager").AddComponent<ElevatorManager>();
        }

        /// <summary>A bank of the scene, named by its number ("Elevator Bank 1"), at x on the floor of its parent.</summary>
        public static ElevatorBank Bank(int i, float x, Transform parent)
        {
            var bank = Object.Instantiate(BankPrefab(), parent);
            bank.name = "Elevator Bank " + (i + 1);
            bank.transform.localPosition = new Vector3(x, 0, 0);
            return bank;
        }

        static ElevatorBank bankPrefab;
        public static ElevatorBank BankPrefab() => bankPrefab ? bankPrefab : bankPrefab = MakeBankPrefab();

        static ElevatorBank MakeBankPrefab()
        {
            var go = Engine.NewPrefab("Prefab Elevator Bank");
            var bank = go.AddComponent<ElevatorBank>();
            bank.useShaftLights = true;
            bank.elevatorPrefab = CarPrefab();
            bank.elevatorShaftPrefab = Piece("Prefab Elevator Shaft", ShaftWidth);
            bank.elevatorShaftLightsPrefab = Piece("Prefab Elevator Shaft Lights", ShaftWidth * 0.8f);
            bank.partyLightsPrefab = Piece("Prefab Elevator Party Lights", ShaftWidth * 0.8f);

            // The touch area: one floor high, stretched over the bank's floors (resizeElevatorBank scales it).
            var area = Scenes.Build.Child("Area", go.transform, 0, 0, Z);
            bank.areaCollider = Scenes.Build.Box(area, ShaftWidth, 1, 0.5f);

            // Tap a floor (or the door), drag or flick the car: manual control, fully on in the close-ups.
            var manual = go.AddComponent<ManualControlElevatorBank>();
            manual.elevatorBank = bank;
            manual.tapGesture = Scenes.Build.Gesture<TapGesture>(go);
            manual.flickGesture = Scenes.Build.Gesture<FlickGesture>(go);
            manual.tapGesture.RequireGestureToFail = manual.flickGesture;
            manual.flickGesture.AddFriendlyGesture(Scenes.Build.Gesture<SimplePanGesture>(go)); // a drag may end in a flick

            // The floors the bank serves, by pattern, each marked by a badge in the pattern's colour; the button at the
            // top of the shaft switches to the next pattern.
            var pattern = go.AddComponent<ElevatorPatternChange>();
            pattern.elevatorBank = bank;
            pattern.availableFloorIndicatorRed = Badge("Red");
            pattern.availableFloorIndicatorYellow = Badge("Yellow");
            pattern.availableFloorIndicatorGreen = Badge("Green");
            pattern.availableFloorIndicatorBlue = Badge("Blue");
            pattern.availableFloorIndicatorBlack = Badge("Black");
            var top = Scenes.Build.Child("Top Of Shaft", go.transform, 0, 0, Z);
            Scenes.Build.Quad(top, ShaftWidth, 0.2f, 0.1f);
            bank.elevatorTopOfShaft = top;
            var button = Scenes.Build.Child("Pattern Button", top.transform, 0, 0.3f);
            Scenes.Build.Quad(button, 0.35f, 0.35f);
            Scenes.Build.Box(button, 0.35f, 0.35f);
            Scenes.Build.Gesture<TapGesture>(button);
            button.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(pattern, "pickNextPattern", true);

            Daltevio.TBLayerUtils.setLayerRecursively(go, TransportLayer);
            return bank;
        }

        /// <summary>The car: doors (the animator's open/closed value), its collider for drags, blank art.</summary>
        static Elevator CarPrefab()
        {
            var go = Engine.NewPrefab("Prefab Elevator");
            var car = go.AddComponent<Elevator>();
            car.animator = go.AddComponent<Animator>();
            // A flick's speed (screen heights a second, times speedMult) dies away at damp a second: a quick flick
            // of a third of the screen carries the car about three floors.
            car.speedMult = 20;
            car.damp = 10;
            var cabin = Scenes.Build.Child("Cabin", go.transform, 0, 0, Z);
            car.boxCollider = Scenes.Build.Box(cabin, ShaftWidth * 0.9f, CarHeight, CarHeight / 2);
            Scenes.Build.Quad(cabin, ShaftWidth * 0.9f, CarHeight, CarHeight / 2);
            Daltevio.TBLayerUtils.setLayerRecursively(go, TransportLayer);
            return car;
        }

        /// <summary>A piece of the shaft one floor high, its pivot at the floor's bottom.</summary>
        static GameObject Piece(string name, float width)
        {
            var go = Engine.NewPrefab(name);
            Scenes.Build.Quad(go, width, SkyscraperScene.FloorHeight, SkyscraperScene.FloorHeight / 2);
            Daltevio.TBLayerUtils.setLayerRecursively(go, TransportLayer);
            return go;
        }

        /// <summary>A floor's badge, beside the shaft at the floor's middle.</summary>
        static GameObject Badge(string colour)
        {
            var go = Engine.NewPrefab("Prefab Elevator Badge " + colour);
            Scenes.Build.Child("Badge", go.transform, -ShaftWidth / 2 - 0.1f);
            Scenes.Build.Quad(go.transform.GetChild(0).gameObject, 0.15f, 0.15f);
            Daltevio.TBLayerUtils.setLayerRecursively(go, TransportLayer);
            return go;
        }
    }
}
