// "Skyscraper", the building's outside: the facades (CycleThroughFacades, one ExteriorGeneratorSkyscraper each, seen
// through the exterior camera's strip right of the cross-section), the colour swatches that set the theme
// (PositionColorButtons, ThemeChangeButton, ThemeManager; ThemedMeshes on the facade pieces), the tops
// (SpawnBuildingTopOnPan on the building's top) with their tap surprises, and the states that save all three with the
// building and in its meta file. Blank placeholders for art.
// At 1024x768 the exterior strip starts at screen x = 614: the facade of a new building shows around 660,357; the
// swatches stand in a row at the bottom, Gray at 328 to Teal at 696 (37 px apart), y = 46.
using System.Collections.Generic;
using System.Linq;
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperExterior
    {
        /// <summary>Where the exterior strip starts (a share of the screen) until the cross-section control moves it.</summary>
        const float ScissorLeft = 0.6f;
        const float SwatchSize = 0.48f;

        static int FacadeLayer => LayerMask.NameToLayer("Facade");

        public static void Build(Camera cam, NavigationController nav, BuildingGenerator building)
        {
            ExteriorCamera(cam);
            var facades = Facades(nav);
            new GameObject("Theme Manager").AddComponent<ThemeManager>().randomizeInitialTheme = true;
            ColorButtons(GameObject.Find("UI Camera").GetComponent<Camera>());
            var tops = building.buildingTop.gameObject.AddComponent<SpawnBuildingTopOnPan>();
            tops.navigationController = nav;
            tops.buildingTops = Enumerable.Range(0, SkylineScene.Variants).Select(TopPrefab).ToArray();

            // Saved with the building (the container's own states) and in its meta file, which the skyline reads.
            var go = building.gameObject;
            var states = new SerializeStateAbstract[]
            {
                Add<SerializeStateFacade>(go, s => s.cycleThroughFacades = facades),
                go.AddComponent<SerializeStateTheme>(),
                Add<SerializeStateTopsBuilding>(go, s => s.spawnBuildingTopOnPan = tops),
            };
            nav.buildingMetaInfos = nav.buildingMetaInfos.Concat(states).ToArray();
        }

        static T Add<T>(GameObject go, System.Action<T> set) where T : Component
        {
            var c = go.AddComponent<T>();
            set(c);
            return c;
        }

        /// <summary>The slave camera of the cross-section: it sees and takes touches on the facade layer only, in the strip
        /// TBRevealScissor gives it; a child of the main camera, so it follows pans, and re-cut when the zoom changes.</summary>
        static void ExteriorCamera(Camera main)
        {
            int mask = 1 << FacadeLayer;
            main.cullingMask &= ~mask;
            var mainLayer = main.GetComponent<TBCameraLayer2D>();
            mainLayer.LayerMask = mainLayer.LayerMask & ~mask;

            var go = Scenes.Build.Child("Exterior Camera", main.transform);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 1; // differs from the main camera's: the first LateUpdate cuts the strip
            cam.depth = 0.5f;
            cam.clearFlags = CameraClearFlags.Depth;
            cam.cullingMask = mask;
            go.AddComponent<TBCameraLayer2D>().LayerMask = mask;
            var scissor = go.AddComponent<TBRevealScissor>();
            scissor.masterCamera = main;
            scissor.slaveCamera = cam;
            scissor.scissorLeft = ScissorLeft;
            go.AddComponent<CONTENT_CopyOrthographicSize>().SlaveCamera = cam;
        }

        /// <summary>One facade a variant, all hidden until the floors are built; a tap or a fling brings the next.</summary>
        static CycleThroughFacades Facades(NavigationController nav)
        {
            var root = new GameObject("Facades");
            root.AddComponent<CONTENT_Facade>();
            var cycle = root.AddComponent<CycleThroughFacades>();
            cycle.navigationController = nav;
            cycle.facades = new GameObject[SkylineScene.Variants];
            for (int i = 0; i < cycle.facades.Length; i++)
            {
                var go = cycle.facades[i] = Scenes.Build.Child("Facade " + i, root.transform);
                var gen = go.AddComponent<ExteriorGeneratorSkyscraper>();
                gen.navigationController = nav;
                gen.bottomPattern = new[] { FacadePiece("Facade " + i + " Bottom", i, 0.3f) };
                gen.repeatingMiddlePrefabs = new[] { FacadePiece("Facade " + i + " Middle A", i, 0.7f), FacadePiece("Facade " + i + " Middle B", i, 0.8f) };
                gen.topPattern = new[] { FacadePiece("Facade " + i + " Top", i, 1) };
                Scenes.Build.Gesture<SimplePanGesture>(go);
                Scenes.Build.Gesture<TapGesture>(go);
                Mover(go);
                go.AddComponent<FascadeTapAction>().cycleFacade = cycle;
                go.SetActive(false);
            }
            return cycle;
        }

        static GameObject FacadePiece(string name, int variant, float windows)
        {
            var go = Engine.NewPrefab(name);
            Scenes.Build.Box(go, SkyscraperScene.FloorWidth, SkyscraperScene.FloorHeight, SkyscraperScene.FloorHeight / 2);
            Scenes.Build.Quad(go, SkyscraperScene.FloorWidth, SkyscraperScene.FloorHeight, SkyscraperScene.FloorHeight / 2);
            Scenes.Build.Quad(Scenes.Build.Child("Windows", go.transform, 0, 0, -0.1f), SkyscraperScene.FloorWidth * windows - 0.2f * variant, 0.6f, 0.5f);
            Themed(go);
            TBLayerUtils.setLayerRecursively(go, FacadeLayer);
            return go;
        }

        static readonly Dictionary<Theme, Color> ThemeColors = new Dictionary<Theme, Color>
        {
            [Theme.Gray] = new Color(0.6f, 0.6f, 0.6f), [Theme.Blue] = new Color(0.2f, 0.45f, 0.85f), [Theme.Yellow] = new Color(0.95f, 0.8f, 0.2f),
            [Theme.Red] = new Color(0.85f, 0.2f, 0.2f), [Theme.Green] = new Color(0.3f, 0.7f, 0.3f), [Theme.Pink] = new Color(0.95f, 0.55f, 0.7f),
            [Theme.Navy] = new Color(0.1f, 0.15f, 0.4f), [Theme.Purple] = new Color(0.5f, 0.3f, 0.7f), [Theme.Black] = new Color(0.1f, 0.1f, 0.1f),
            [Theme.Orange] = new Color(0.95f, 0.5f, 0.1f), [Theme.Teal] = new Color(0.1f, 0.6f, 0.6f),
        };
        static readonly Dictionary<Theme, Mesh> themeMeshes = new Dictionary<Theme, Mesh>();

        /// <summary>The piece's own art (not its windows) gets one mesh a theme: the quad in the theme's colour.</summary>
        public static void Themed(GameObject piece)
        {
            var filter = piece.transform.Find(piece.name + " Art").GetComponent<MeshFilter>();
            var themed = piece.AddComponent<ThemedMeshes>();
            themed.themedMeshRecords = ThemeColors.Keys.Select(t => new ThemedMeshes.ThemedMeshRecord(filter, ThemeMesh(t, filter.sharedMesh), t)).ToArray();
        }

        static Mesh ThemeMesh(Theme theme, Mesh blank)
        {
            if (themeMeshes.TryGetValue(theme, out var mesh)) return mesh;
            mesh = new Mesh { name = "Facade " + theme, vertices = blank.vertices, uv = blank.uv, triangles = blank.triangles };
            mesh.colors = Enumerable.Repeat(ThemeColors[theme], mesh.vertexCount).ToArray();
            return themeMeshes[theme] = mesh;
        }

        /// <summary>A row of swatches, one a theme, at the bottom of the UI camera's view: press one, or slide across them.</summary>
        static void ColorButtons(Camera ui)
        {
            var row = Scenes.Build.Child("Color Buttons", null, ui.transform.position.x, -ui.orthographicSize + 0.6f);
            var picker = row.AddComponent<PositionColorButtons>();
            picker.onCamera = ui;
            picker.buttonLayers = 1 << SkyscraperTray.UILayer;
            Scenes.Build.Gesture<SimplePanGesture>(row);
            Scenes.Build.Gesture<PressGesture>(row);
            Scenes.Build.Gesture<ReleaseGesture>(row);
            var themes = ThemeColors.Keys.OrderBy(t => t).ToArray();
            for (int i = 0; i < themes.Length; i++)
            {
                var go = Scenes.Build.Child(themes[i] + " Swatch", row.transform, (i - (themes.Length - 1) / 2f) * SwatchSize);
                Scenes.Build.Box(go, SwatchSize, SwatchSize);
                Scenes.Build.Quad(go, SwatchSize * 0.8f, SwatchSize * 0.8f).sharedMaterial.color = ThemeColors[themes[i]];
                var button = go.AddComponent<ThemeChangeButton>();
                button.changeToTheme = themes[i];
                button.scaleByOnPress = 1.2f;
                button.selectedState = Scenes.Build.Child("Selected", go.transform, 0, 0, 0.1f);
                Scenes.Build.Quad(button.selectedState, SwatchSize, SwatchSize);
                button.selectedState.SetActive(false);
            }
            TBLayerUtils.setLayerRecursively(row, SkyscraperTray.UILayer);
        }

        /// <summary>Dragged by its pan gesture from where it is, no offset; its owner decides at the touch's end.</summary>
        static TouchTransformBehavior Mover(GameObject go)
        {
            var move = go.AddComponent<TouchTransformBehavior>();
            move.idealOffsetFromTransform = Vector3.zero;
            move.centerOnTouch = false;
            return move;
        }

        /// <summary>A top: a flick throws it off for the next (in the none state only); a tap plays one of its surprises.</summary>
        static GameObject TopPrefab(int index)
        {
            var go = Engine.NewPrefab(TopNames[index]);
            Scenes.Build.Box(go, 3, 2, 1);
            Scenes.Build.Quad(go, 3 - 0.5f * index, 2, 1);
            Scenes.Build.Gesture<SimplePanGesture>(go);
            Scenes.Build.Gesture<TapGesture>(go);
            Mover(go);
            go.AddComponent<TopperGestureController>().canInteractInState = SkyscraperScene.NoneState;
            var tap = go.AddComponent<CONTENT_TopperTapAction>();
            tap.triggerType = TriggerType.InOrder;
            tap.specialActions = new TopperTapAction[0];
            tap.startActionsOptions = new TopperTapAction[0];
            switch (index)
            {
                case 0: tap.topperActions = new TopperTapAction[] { Lights(go), Antenna(go) }; break;
                case 1:
                    tap.topperActions = new TopperTapAction[] { Clock(go), Cuckoo(go) };
                    tap.specialActions = new TopperTapAction[] { Birds(go) };
                    break;
                case 2: tap.topperActions = new TopperTapAction[] { Grid(go), Robber(go) }; break;
                default: tap.topperActions = new TopperTapAction[] { Flag(go) }; break;
            }
            return go;
        }

        static readonly string[] TopNames = { "Beacon Top", "Clock Top", "Grid Top", "Flag Top" };

        static VertexColorPaint Light(Transform parent, string name, float x, float y)
        {
            var go = Scenes.Build.Child(name, parent, x, y, -0.1f);
            var art = Scenes.Build.Quad(go, 0.3f, 0.3f).gameObject;
            var mesh = art.GetComponent<MeshFilter>().mesh;
            mesh.colors = Enumerable.Repeat(Color.white, mesh.vertexCount).ToArray(); // the tint multiplies these
            return art.AddComponent<VertexColorPaint>();
        }

        static GridColorPattern.MeshGroup Group(params VertexColorPaint[] meshes) => new GridColorPattern.MeshGroup { meshesInGroup = meshes };

        /// <summary>Beacon lights in three rows: the light patterns of LightSequence.</summary>
        static TopperTapAction Lights(GameObject top)
        {
            var go = Scenes.Build.Child("Beacon Lights", top.transform);
            var sequence = go.AddComponent<LightSequence>();
            sequence.onColor = Color.red;
            sequence.targets = Enumerable.Range(0, 3).Select(r => Group(Light(go.transform, "Light " + r, 0, 0.5f + 0.5f * r))).ToArray();
            var action = go.AddComponent<CONTENT_TriggerLightPattern>();
            action.lightPattern = sequence;
            action.patterns = new[] { LightSequence.LightPattern.Sequencial, LightSequence.LightPattern.AllBlink, LightSequence.LightPattern.Alternate };
            action.triggerType = TriggerType.InOrder;
            return action;
        }

        /// <summary>Radio waves out of the antenna.</summary>
        static TopperTapAction Antenna(GameObject top)
        {
            var go = Scenes.Build.Child("Antenna", top.transform, 0, 2);
            Scenes.Build.Quad(go, 0.1f, 1, 0.5f);
            var action = go.AddComponent<CONTENT_TriggerParticles>();
            action.particles = Scenes.Build.Child("Radio Wave", go.transform, 0, 1).AddComponent<ParticleSystem>();
            return action;
        }

        /// <summary>The clock face with its hands (the time of day) and the gears behind it.</summary>
        static TopperTapAction Clock(GameObject top)
        {
            var go = Scenes.Build.Child("Clock", top.transform, 0, 1, -0.1f);
            Scenes.Build.Quad(go, 1.4f, 1.4f);
            var hands = go.AddComponent<ClockHands>();
            hands.hourHand = Scenes.Build.Child("Hour Hand", go.transform, 0, 0, -0.1f).transform;
            Scenes.Build.Quad(hands.hourHand.gameObject, 0.35f, 0.08f, 0);
            hands.minuteHand = Scenes.Build.Child("Minute Hand", go.transform, 0, 0, -0.1f).transform;
            Scenes.Build.Quad(hands.minuteHand.gameObject, 0.6f, 0.05f, 0);
            var action = go.AddComponent<CONTENT_TriggerClock>();
            action.clockHands = hands;
            action.gears = new[] { -0.8f, 0.8f }.Select(x =>
            {
                var gear = Scenes.Build.Child("Gear", go.transform, x, -0.4f, 0.1f);
                Scenes.Build.Quad(gear, 0.5f, 0.5f);
                var spin = gear.AddComponent<TBRotateForever>();
                spin.angularVelocity = 20 * x;
                return spin;
            }).ToArray();
            return action;
        }

        /// <summary>The cuckoo that pops out of the clock: its animator is switched on and triggered.</summary>
        static TopperTapAction Cuckoo(GameObject top)
        {
            var go = Scenes.Build.Child("Cuckoo", top.transform, 0, 1.9f, -0.2f);
            var bird = Scenes.Build.Child("Cuckoo Bird", go.transform);
            Scenes.Build.Quad(bird, 0.4f, 0.3f);
            var action = go.AddComponent<CONTENT_TriggerAnimation>();
            action.animator = bird.AddComponent<Animator>();
            action.animatorTrigger = "Pop";
            bird.SetActive(false);
            return action;
        }

        static GameObject birdPrefab;
        /// <summary>Every few taps on the clock top: a flock bursts out and flies off the screen.</summary>
        static TopperTapAction Birds(GameObject top)
        {
            if (birdPrefab == null)
            {
                birdPrefab = Engine.NewPrefab("Topper Bird");
                Scenes.Build.Quad(birdPrefab, 0.3f, 0.2f);
                var fly = birdPrefab.AddComponent<FlyBirdOffscreen>();
                fly.heightDiff = 2;
                fly.heightDiffVar = 3;
            }
            var action = Scenes.Build.Child("Birds", top.transform, 0, 1).AddComponent<CONTENT_TriggerBirds>();
            action.birdPrefab = birdPrefab;
            action.birdCount = 6;
            action.releaseWithinRadius = 1;
            return action;
        }

        /// <summary>A grid of window lights in rows and columns: GridColorPattern's colour patterns.</summary>
        static TopperTapAction Grid(GameObject top)
        {
            var go = Scenes.Build.Child("Light Grid", top.transform);
            var cells = new VertexColorPaint[3, 3];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    cells[r, c] = Light(go.transform, "Cell " + r + c, -0.6f + 0.6f * c, 1.6f - 0.5f * r);
            var grid = go.AddComponent<GridColorPattern>();
            grid.lightsAllOnDuration = 3;
            grid.horizontalPatternGroups = Enumerable.Range(0, 3).Select(r => Group(Enumerable.Range(0, 3).Select(c => cells[r, c]).ToArray())).ToArray();
            grid.verticalPatternGroups = Enumerable.Range(0, 3).Select(c => Group(Enumerable.Range(0, 3).Select(r => cells[r, c]).ToArray())).ToArray();
            grid.randomPatternGroups = cells.Cast<VertexColorPaint>().Select(m => Group(m)).ToArray();
            grid.patterns = new[]
            {
                new GridColorPattern.ColorPattern(GridColorPattern.LayoutPattern.Horizontal, new[] { Color.red, Color.white, Color.blue }),
                new GridColorPattern.ColorPattern(GridColorPattern.LayoutPattern.Vertical, new[] { Color.green, Color.black, Color.yellow }),
                new GridColorPattern.ColorPattern(GridColorPattern.LayoutPattern.Random, new[] { Color.magenta, Color.cyan, Color.yellow }),
            };
            var action = go.AddComponent<CONTENT_SetGridColorPattern>();
            action.gridColorPattern = grid;
            return action;
        }

        /// <summary>The robber runs across the roof; now and then the cop follows him, or the superhero flies in and catches him.</summary>
        static TopperTapAction Robber(GameObject top)
        {
            var go = Scenes.Build.Child("Robber Chase", top.transform);
            var action = go.AddComponent<CONTENT_Robber>();
            GameObject Figure(string name)
            {
                var figure = Scenes.Build.Child(name, go.transform, 0, 2.2f, -0.3f);
                Scenes.Build.Quad(figure, 0.3f, 0.5f, 0.25f);
                figure.SetActive(false);
                return figure;
            }
            action.robber = Figure("Robber");
            action.robberAnimator = action.robber.AddComponent<Animator>();
            action.cop = Figure("Cop").transform;
            action.superhero = Figure("Superhero").transform;
            Transform Point(string name, float x) => Scenes.Build.Child(name, go.transform, x, 2.2f, -0.3f).transform;
            action.paths = new[]
            {
                new CONTENT_Robber.WayPointPath(new[] { Point("Left", -1.5f), Point("Middle", 0), Point("Right", 1.5f) }) { superheroDirection = 1 },
                new CONTENT_Robber.WayPointPath(new[] { Point("Right Back", 1.5f), Point("Middle Back", 0), Point("Left Back", -1.5f) }) { superheroDirection = -1 },
            };
            return action;
        }

        /// <summary>The flag with the user's name; a tap makes it flutter (it is no TopperTapAction: a tap event calls it),
        /// and a sparkle shows for a moment.</summary>
        static TopperTapAction Flag(GameObject top)
        {
            var go = Scenes.Build.Child("Flag", top.transform, 0, 1.2f, -0.1f);
            var cloth = Scenes.Build.Quad(go, 1.5f, 0.6f);
            cloth.sharedMaterial = new Material(Shader.Find("Flag")) { name = "Flag Cloth" };
            var name = Scenes.Build.Child("Name", go.transform, 0, 0, -0.1f);
            var text = name.AddComponent<TextMesh>();
            text.anchor = TextAnchor.MiddleCenter;
            text.characterSize = 0.25f;
            name.AddComponent<MeshRenderer>();
            var username = go.AddComponent<SetTextToUsername>();
            username.textMesh = text;
            username.flagMesh = cloth;
            username.textBuffer = 0.4f;
            var flutter = go.AddComponent<CONTENT_FlagTopperAction>();
            flutter.flagMaterial = cloth.sharedMaterial;
            flutter.targetAmplitudeMinMax = new Vector2(0.1f, 0.4f);
            flutter.targetFrequencyMinMax = new Vector2(5, 12);
            top.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(flutter, "actionOnTap");

            var sparkle = Scenes.Build.Child("Sparkle", top.transform, 0.9f, 1.6f, -0.2f);
            Scenes.Build.Quad(sparkle, 0.3f, 0.3f);
            sparkle.SetActive(false);
            var action = sparkle.AddComponent<CONTENT_TriggerActive>();
            action.resetAfter = 1;
            return action;
        }
    }
}
