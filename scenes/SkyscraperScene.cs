// "Skyscraper", the main scene: the camera, the state machine, the building (BuildingGenerator with its floor, room,
// foundation and top prefabs built in code), the navigation controller that starts or loads a building, and the tray.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// Builds the main scene in a fixed order because later builders find earlier objects by type,
    /// tag or name. The first builders create the camera, the state machine, the building and the
    /// navigation controller, and the feature builders run only after that.
    /// </summary>
    public static class SkyscraperScene
    {
        // The state machine's states (StateBehaviorManager): none, then one a building layer.
        public const int NoneState = 1, ElectricityState = 2, WaterState = 3, StructureState = 4, TransportState = 5;
        /// <summary>
        /// A floor spans x from -3.7 to 3.7 and y from 0 to 1. SkyscraperTray derives its building
        /// half-width of 3.7 from this. It also derives the height marker's 3.5 metres per world
        /// unit from the height (3.5 / 1).
        /// </summary>
        public const float FloorWidth = 7.4f, FloorHeight = 1f;

        /// <summary>
        /// These layers are looked up by name on each read, so the project's layer settings must
        /// define "Floor" and "Room".
        /// </summary>
        public static int FloorLayer => LayerMask.NameToLayer("Floor");
        public static int RoomLayer => LayerMask.NameToLayer("Room");

        public static void Build()
        {
            var cam = Scenes.Build.Camera("Main Camera", 7);
            // The camera sits 10 units in front of the z = 0 plane and 5 units up, which frames
            // the lower floors.
            cam.transform.position = new Vector3(0, 5, -10);
            cam.gameObject.AddComponent<TBCameraLayer2D>();
            // This must run before Sounds.Ambient, which looks for the pan/zoom controller under
            // the camera. It must also run before SkyscraperStructure, which finds the "Touch
            // Control" child by name.
            TouchControl(cam);
            // SkyscraperStructure reads this shake from the camera, and SkyscraperTray finds it by
            // type, so it has to exist before either of them builds.
            cam.gameObject.AddComponent<CameraShake>().Intensity = 0.1f; // as strong as the strongest earthquake (AddWind)

            StateManager();
            Sounds.Build();
            Sounds.Ambient(cam.GetComponentInChildren<TBPanZoomController>());

            // The building and the layers controller are made before the feature builders.
            // SkyscraperTray and SkyscraperLayers fetch them with FindObjectOfType.
            var building = Building();
            var layers = new GameObject("Building Layers").AddComponent<BuildingLayersController>();
            layers.noneState = NoneState;

            var nav = new GameObject("Navigation").AddComponent<NavigationController>();
            nav.buildingGenerator = building;
            nav.buildingLayersController = layers;
            nav.startInState = NoneState;
            nav.homeSceneLoader = nav.gameObject.AddComponent<TBLoadScene>();
            nav.fadeIn = Scenes.Build.Fade("Fade In", cam, Color.clear, true);
            nav.fadeOut = Scenes.Build.Fade("Fade Out", cam, Color.white, false);
            // The serializer and the deserializer both point at the same building object, so
            // saving and loading act on the floors under it.
            nav.serializer = nav.gameObject.AddComponent<SkyscraperSerializer>();
            nav.serializer.gameContainerToSerialize = building.gameObject;
            nav.deserializer = nav.gameObject.AddComponent<SkyscraperDeserializer>();
            nav.deserializer.gameContainerToSerialize = building.gameObject;
            nav.buildingMetaInfos = new SerializeStateAbstract[] { building.gameObject.AddComponent<SerializeStateBuilding>() };

            People.MainScene(nav);
            HomeButton(cam);
            // This creates the "UI Camera". SkyscraperLayers.Build (next-but-one) and the lookup
            // below find it by name, so it has to come first.
            SkyscraperTray.Build(cam);
            Elevators.Skyscraper(cam, nav, building);
            SkyscraperLayers.Build(cam);
            SkyscraperWater.Build(cam, nav, building);
            SkyscraperStructure.Build(cam, nav, building);
            SkyscraperExterior.Build(cam, nav, building);
            // This finds the camera by name, so it relies on SkyscraperTray.Build having run.
            var ui = GameObject.Find("UI Camera").GetComponent<Camera>();
            SettingsTray.Build(ui);
            Labels.Skyscraper(ui);
            SkyscraperViews.Build(cam, ui);
            Sky.Skyscraper();
            Onboarding.Skyscraper(cam, ui);
            SkyscraperElectricity.Build(cam, building);
            Analytics.Skyscraper(nav);
        }

        /// <summary>The home button: saves the building and goes back to the opening scene (the dashboard request).</summary>
        static void HomeButton(Camera cam) => Scenes.Build.NavigationButton("Home Button", cam.transform, -8.5f, 6.2f, SceneStringAttribute.kDashboardScene, true);

        /// <summary>The state machine: none, then one state a building layer.</summary>
        internal static StateBehaviorManager StateManager()
        {
            // Each StateInfo pairs a display name with one of the state constants above. The
            // building layers, the wind and the helicopter refer to states by these numbers.
            var states = new GameObject("State Manager").AddComponent<StateBehaviorManager>();
            states.states = new List<StateBehaviorManager.StateInfo>
            {
                State("None", NoneState), State("Electricity", ElectricityState), State("Water", WaterState),
                State("Structure", StructureState), State("Transport", TransportState),
            };
            return states;
        }

        /// <summary>
        /// Builds a StateInfo from a name and a state number. For example, State("Water", 3) gives
        /// a state named "Water" with uuid 3.
        /// </summary>
        static StateBehaviorManager.StateInfo State(string name, int uuid) => new StateBehaviorManager.StateInfo { name = name, uuid = uuid };

        /// <summary>The fullscreen touch surface behind everything: pans and zooms the camera.</summary>
        static void TouchControl(Camera cam)
        {
            // The surface sits 50 units out along the camera's view as a child of the camera. Its
            // 1000 by 1000 box catches any touch that no closer collider takes.
            var surface = Scenes.Build.Child("Touch Control", cam.transform, 0, 0, 50);
            // The tag is set here; SkyscraperStructure looks the surface up by the child's name,
            // "Touch Control".
            surface.tag = "TouchControl";
            Scenes.Build.Box(surface, 1000, 1000);
            Scenes.Build.Gesture<SimplePanGesture>(surface);
            var panZoom = surface.AddComponent<TBPanZoomController>();
            panZoom.panZoomCamera = cam;
        }

        /// <summary>
        /// Builds the building generator with its ground, basement, top, foundation piles and floor
        /// prefabs. It adds no floors itself.
        /// </summary>
        internal static BuildingGenerator Building()
        {
            var go = new GameObject("Building");
            var gen = go.AddComponent<BuildingGenerator>();
            gen.generateDefaultFloors = false; // NavigationController adds them for a new building
            gen.isCloseup = false;
            // These masks are single bits built from the layer numbers. Floors and rooms are put
            // on the same layers in MakeFloorPrefab and Room, so the masks match them.
            gen.floorLayers = 1 << FloorLayer;
            gen.roomLayer = 1 << RoomLayer;
            // The ground, basement and foundation piles are created at the scene root, not under
            // the building. They therefore stay in place while floors are added under the
            // building.
            gen.ground = Scenes.Build.Child("Ground", null).transform;
            gen.basementFloorMesh = Scenes.Build.Quad(Scenes.Build.Child("Basement", null, 0, -0.5f), FloorWidth, FloorHeight);
            gen.buildingTop = Scenes.Build.Child("Top", go.transform).transform;
            Scenes.Build.Quad(gen.buildingTop.gameObject, FloorWidth, 1, 0.5f);
            gen.FoundationPiles = Scenes.Build.Child("Foundation Piles", null, 0, -1);
            Scenes.Build.Quad(gen.FoundationPiles, FloorWidth, 1, -0.5f);
            gen.FloorPrefab = FloorPrefab();
            // This is the placeholder for an empty floor. It is tagged with the generator's own
            // empty-floor tag and put on the floor layer, so floor-mask queries find it like a
            // real floor.
            var empty = Engine.NewPrefab("Prefab EmptyFloor");
            empty.tag = gen.emptyFloorTag;
            empty.layer = FloorLayer;
            Scenes.Build.Box(empty, 1, 1, 0.5f);
            gen.EmptyFloorPrefab = empty;
            return gen;
        }

        /// <summary>
        /// This caches the floor prefab so it is built only once. The Unity truth test below also
        /// rebuilds it if the cached object has been destroyed.
        /// </summary>
        static SingleFloor floorPrefab;
        /// <summary>One floor: pan to move it, tap to bounce; its rooms come from FloorCreation's room prefabs.</summary>
        public static SingleFloor FloorPrefab() => floorPrefab ? floorPrefab : floorPrefab = MakeFloorPrefab();
        static SingleFloor MakeFloorPrefab()
        {
            // The prefab carries the "floor" tag, the floor layer, pan and tap gestures, and
            // bounds that match FloorWidth and FloorHeight.
            var go = Engine.NewPrefab("Prefab SingleFloor");
            go.tag = "floor";
            go.layer = FloorLayer;
            var floor = go.AddComponent<SingleFloor>();
            Scenes.Build.Gesture<SimplePanGesture>(go);
            Scenes.Build.Gesture<TapGesture>(go);
            floor.touchBehavior = go.AddComponent<TouchTransformBehavior>();
            // The rectangle is centred on the pivot in x and rises one FloorHeight above it: x
            // from -3.7 to 3.7, y from 0 to 1.
            floor.floorBounds = new Rect(-FloorWidth / 2, 0, FloorWidth, FloorHeight);
            floor.TargetStateIndexPanGesture = NoneState;
            Scenes.Build.Box(go, FloorWidth, FloorHeight, FloorHeight / 2);
            Scenes.Build.Quad(go, FloorWidth, FloorHeight, FloorHeight / 2);

            // FloorCreation is fetched from the object rather than added here. Both the
            // SingleFloor's creator field and the setup below use that same component.
            var creation = floor._floorCreator = go.GetComponent<FloorCreation>();
            creation.roomsParentTo = Scenes.Build.Child("Rooms", go.transform);
            Sounds.Rooms(creation.roomsParentTo);
            // The half room is 0.5 wide and has no collider. It gets the HalfRoom component
            // instead of SingleRoom.
            creation.halfRoomPrefab = Prefab("Prefab HalfRoom", 0.5f, false).gameObject;
            creation.halfRoomPrefab.AddComponent<HalfRoom>();
            creation.wallPrefab = Prefab("Prefab Wall", creation.wallWidth, false).gameObject;
            creation.officeRoomPrefabs = new[] { Room("Prefab Office Room", 1) };
            // Double rooms are 2.05 wide, not 2.
            creation.officeDoubleRoomPrefabs = new[] { Room("Prefab Office Double Room", 2.05f) };
            creation.officeBathroomPrefabs = new[] { Room("Prefab Office Bathroom", 1) };
            creation.residentialRoomPrefabs = new[] { Room("Prefab Residential Room", 1) };
            creation.residentialDoubleRoomPrefabs = new[] { Room("Prefab Residential Double Room", 2.05f) };
            creation.residentialBathroomPrefabs = new[] { Room("Prefab Residential Bathroom", 1) };
            // The utility and structure rooms are 6.25 wide. Of all the rooms built here, only the
            // utility room is given a type other than Other.
            creation.utilityRoomPrefab = Room("Prefab Utility Room", 6.25f, BuildingEnums.RoomType.Utility);
            creation.structureCloseUpPrefab = Room("Prefab Structure Room", 6.25f);
            creation.storeFrontGroups = new FloorCreation.StoreFrontGroup[3];
            // This makes three store-front groups, each with an A and a B room one unit wide.
            // Group 0, for example, holds "Prefab StoreFront 0A" and "Prefab StoreFront 0B".
            for (int i = 0; i < 3; i++)
                creation.storeFrontGroups[i] = new FloorCreation.StoreFrontGroup(new[] { Room("Prefab StoreFront " + i + "A", 1), Room("Prefab StoreFront " + i + "B", 1) });
            creation.PlumbingWithPump = Scenes.Build.Child("Plumbing With Pump", go.transform);
            var pump = creation.pumpFlow = creation.PlumbingWithPump.AddComponent<WaterPumpFlowController>();
            // This local helper makes a named quad at (x, y) with size w by h. It hangs under the
            // pump unless a parent is given.
            MeshRenderer Pipe(string name, float x, float y, float w, float h, Transform parent = null) =>
                Scenes.Build.Quad(Scenes.Build.Child(name, parent ?? pump.transform, x, y), w, h);
            pump.horzIn = Pipe("Horizontal In", -3.2f, 0.1f, 0.4f, 0.05f);
            pump.vertIn = Pipe("Vertical In", -3f, 0.4f, 0.05f, 0.6f);
            pump.tank = Pipe("Tank", -2.6f, 0.5f, 0.4f, 0.6f);
            pump.shortVertOutTank = Pipe("Short Vertical Out", -2.3f, 0.8f, 0.05f, 0.2f);
            pump.horzOutTank = Pipe("Horizontal Out Tank", -2.1f, 0.9f, 0.4f, 0.05f);
            pump.vertOut = Pipe("Vertical Out", -1.9f, 0.95f, 0.05f, 0.1f);
            pump.horzOutTop = Pipe("Horizontal Out Top", -2.2f, 0.98f, 0.6f, 0.04f);
            // The vertical runs are parented to the floor, not to the pump. Pipes sit at the left
            // edge (x = -3.6 and -3.55) and wires at the right edge (3.6 and 3.55), just inside
            // the 3.7 half-width.
            creation.DownflowPipe = Pipe("Downflow Pipe", -3.6f, 0.5f, 0.05f, 1, go.transform);
            creation.upflowPipe = Pipe("Upflow Pipe", -3.55f, 0.5f, 0.05f, 1, go.transform);
            creation.DownflowWire = Pipe("Downflow Wire", 3.6f, 0.5f, 0.05f, 1, go.transform);
            creation.upflowWire = Pipe("Upflow Wire", 3.55f, 0.5f, 0.05f, 1, go.transform);
            creation.PlumbingNoPump = Scenes.Build.Child("Plumbing", go.transform);
            creation.ElectricWithSwitchBoard = Scenes.Build.Child("Electric With Switchboard", go.transform);
            creation.ElectricNoSwitchBoard = Scenes.Build.Child("Electric", go.transform);

            // The queue and the floor each hold a reference to the other.
            var queue = Scenes.Build.Child("Elevator Queue", go.transform).AddComponent<ElevatorPeopleQueue>();
            queue.floor = floor;
            floor.elevatorPeopleQueue = queue;
            go.AddComponent<SerializeStateFloor>();
            go.AddComponent<SerializeStateTransform>(); // its place in the building: a loaded floor is put back there
            // Other builders add their own parts to this prefab before it is returned and cached.
            SkyscraperViews.FloorDetail(go);
            SkyscraperWater.FloorParts(floor);
            CloseUpWater.RoomParts(creation);
            return floor;
        }

        /// <summary>
        /// Makes a one-floor-high quad of the given width. A box collider is added only when asked
        /// for.
        /// </summary>
        static Transform Prefab(string name, float width, bool collider)
        {
            var go = Engine.NewPrefab(name);
            Scenes.Build.Quad(go, width, FloorHeight);
            if (collider) Scenes.Build.Box(go, width, FloorHeight);
            return go.transform;
        }

        static GameObject Room(string name, float width, BuildingEnums.RoomType type = BuildingEnums.RoomType.Other)
        {
            // The collider is requested so that roomCollider, read back below, finds a
            // BoxCollider2D. The background mesh is the renderer of the quad that Prefab created.
            var go = Prefab(name, width, true).gameObject;
            go.tag = "room";
            go.layer = RoomLayer;
            var room = go.AddComponent<SingleRoom>();
            room.roomWidth = width;
            room.roomType = type;
            room.roomCollider = go.GetComponent<BoxCollider2D>();
            room.backgroundMesh = go.GetComponentInChildren<MeshRenderer>();
            return go;
        }
    }
}
