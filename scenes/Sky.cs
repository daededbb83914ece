// The sky and its life, for "Skyscraper" and "Skyline". Both get the sky behind the main camera: a background camera
// looking at a sky mesh that PrintSunsetInformation colours (MeshGradient, the camera's background colour) by the
// time of day against the sunrise and sunset the dashboard bridge gives. The skyline also gets ChangeMeshColors, which
// tints its background buildings and ground to match, and what takes its extent from the skyline's
// MiniBuildingsDeserialized (the skyscraper has nothing that gives it one): the flying objects that FlyingObjectsManager
// sends across (balloon, blimp, clouds, jet plane) and a flock of birds that a tap scatters. Blank placeholders stand
// for the art; the meshes the colours are written into are their own, not the shared blank quad.
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class Sky
    {
        public static void Skyscraper() => SunsetSky();

        public static void Skyline(MinatureBuildingDeserializer skyline)
        {
            var sunset = SunsetSky(); // made first, so that it starts before the painter reads its colours
            var colors = new GameObject("Sky Colours").AddComponent<ChangeMeshColors>();
            colors.sunsetInformation = sunset;
            colors.backgroundPrefabMeshes = System.Array.ConvertAll(skyline.backgroundPrefabs, b => OwnMesh("Background Building", b.buildingPrefab));
            colors.floorMeshes = new[] { OwnMesh("Ground", skyline.originalGround, skyline.spawnGround) };
            FlyingObjects();
            Birds();
        }

        /// <summary>One mesh of their own for the objects' blank art, so colours written into it stay theirs.</summary>
        static Mesh OwnMesh(string name, params GameObject[] objects)
        {
            Mesh own = null;
            foreach (var go in objects)
            {
                var filter = go.GetComponentInChildren<MeshFilter>(true);
                if (own == null) { own = Object.Instantiate(filter.sharedMesh); own.name = name; }
                filter.sharedMesh = own;
            }
            return own;
        }

        static PrintSunsetInformation SunsetSky()
        {
            var cam = new GameObject("Background Camera").AddComponent<Camera>();
            cam.transform.position = new Vector3(-500, 0, -10);
            cam.orthographic = true;
            cam.orthographicSize = 5;
            cam.depth = -1;
            cam.cullingMask = 1 << LayerMask.NameToLayer("Sky");
            var sky = Build.Child("Sky", null, -500, 0);
            var art = Build.Quad(sky, 2 * cam.orthographicSize * cam.aspect, 2 * cam.orthographicSize).gameObject;
            OwnMesh("Sky", art);
            Daltevio.TBLayerUtils.setLayerRecursively(sky, LayerMask.NameToLayer("Sky"));
            var info = new GameObject("Sunset Information").AddComponent<PrintSunsetInformation>();
            info.meshGradient = art.AddComponent<MeshGradient>();
            info.backgroundCamera = cam;
            info.sunGradients = new[]
            {
                // From sunrise over the day to sunset, then over the night, in 24ths of the day or night; sunrise and
                // sunset straddle their moment.
                Slice(2, new Color(1f, 0.6f, 0.4f), new Color(0.45f, 0.55f, 0.8f), new Color(0.55f, 0.45f, 0.55f), new Color(0.35f, 0.28f, 0.28f)),
                Slice(4, new Color(0.85f, 0.85f, 0.8f), new Color(0.4f, 0.65f, 0.9f), new Color(0.45f, 0.55f, 0.7f), new Color(0.3f, 0.3f, 0.28f)),
                Slice(5, new Color(0.75f, 0.88f, 0.95f), new Color(0.3f, 0.6f, 0.95f), new Color(0.4f, 0.55f, 0.72f), new Color(0.28f, 0.3f, 0.28f)),
                Slice(4, new Color(0.7f, 0.87f, 1f), new Color(0.2f, 0.55f, 0.95f), new Color(0.1764706f, 0.45882353f, 0.6666667f), new Color(0.24705882f, 0.22352941f, 0.21568628f)),
                Slice(5, new Color(0.8f, 0.85f, 0.9f), new Color(0.3f, 0.55f, 0.9f), new Color(0.35f, 0.5f, 0.68f), new Color(0.28f, 0.26f, 0.24f)),
                Slice(4, new Color(1f, 0.8f, 0.55f), new Color(0.4f, 0.55f, 0.85f), new Color(0.5f, 0.45f, 0.6f), new Color(0.33f, 0.27f, 0.24f)),
                Slice(2, new Color(1f, 0.45f, 0.3f), new Color(0.45f, 0.35f, 0.6f), new Color(0.45f, 0.3f, 0.45f), new Color(0.3f, 0.22f, 0.22f)),
                Slice(4, new Color(0.6f, 0.35f, 0.45f), new Color(0.2f, 0.2f, 0.45f), new Color(0.25f, 0.22f, 0.4f), new Color(0.2f, 0.17f, 0.2f)),
                Slice(5, new Color(0.2f, 0.2f, 0.4f), new Color(0.08f, 0.08f, 0.25f), new Color(0.15f, 0.15f, 0.3f), new Color(0.12f, 0.11f, 0.15f)),
                Slice(4, new Color(0.1f, 0.1f, 0.25f), new Color(0.02f, 0.02f, 0.1f), new Color(0.1f, 0.1f, 0.22f), new Color(0.08f, 0.08f, 0.1f)),
                Slice(5, new Color(0.12f, 0.12f, 0.28f), new Color(0.03f, 0.03f, 0.12f), new Color(0.12f, 0.12f, 0.25f), new Color(0.1f, 0.09f, 0.12f)),
                Slice(4, new Color(0.45f, 0.35f, 0.5f), new Color(0.15f, 0.2f, 0.4f), new Color(0.3f, 0.3f, 0.42f), new Color(0.2f, 0.18f, 0.2f)),
            };
            return info;
        }

        /// <summary>One stretch of the day: the sky from the horizon up, and the tints for buildings and ground.</summary>
        static PrintSunsetInformation.SunGradientInfo Slice(float slices, Color horizon, Color zenith, Color building, Color ground) =>
            new PrintSunsetInformation.SunGradientInfo
            {
                gradient = new Gradient { colorKeys = new[] { new GradientColorKey(horizon, 0), new GradientColorKey(zenith, 1) } },
                averageColor = Color.Lerp(horizon, zenith, 0.5f),
                buildingColor = building,
                groundColor = ground,
                slicesOutOf48 = slices,
            };

        /// <summary>The manager enables its children by chance, shuffles them and staggers their starts; each waits beyond the
        /// side it starts from (left-going ones right of the row, right-going ones left of it) for the skyline's extent.</summary>
        static void FlyingObjects()
        {
            var go = new GameObject("Flying Objects");
            var manager = go.AddComponent<FlyingObjectsManager>();
            manager.firstObjStartDelayRange = new Vector2(5, 10);
            manager.intervalBetweenDiffStartsRange = new Vector2(8, 15);
            manager.enableChildrenScript = go.AddComponent<EnableChildrenWithProbability>();
            manager.enableChildrenScript.executeInAwake = false;
            manager.enableChildrenScript.probabilityEnabled = 1; // all of them: the manager still shuffles and staggers them

            var balloon = Flyer<AirBalloon_FlyingObject>(go, "Balloon", 1f, 1.4f, new Vector2(50, 0), new Vector2(1.5f, 4f));
            balloon.hasYVelocity = true;
            balloon.resetYPosWhenTurnAround = balloon.addRandomnessToYWhenReset = true;
            balloon.forceAddOnTap = new Vector2(0.5f, 1f);
            balloon.willSpawnPerson = true;
            balloon.basket = Build.Child("Basket", balloon.transform, 0, -0.6f).transform;
            balloon.personVisualPrefabs = new[] { Engine.NewPrefab("Prefab Balloon Person") };
            Build.Quad(balloon.personVisualPrefabs[0], 0.2f, 0.3f, 0.15f);

            var blimp = Flyer<FlyingObject>(go, "Blimp", 2.2f, 0.8f, new Vector2(-80, 0), new Vector2(2.5f, 4f));
            blimp.flyingObjType = FlyingObject.FlyingObjectType.Blimp;
            blimp.forceAddOnTap = new Vector2(1.5f, 0);

            for (int i = 1; i <= 2; i++)
            {
                var cloud = Flyer<Cloud_FlyingObject>(go, "Cloud " + i, 2f, 1f, new Vector2(-30, 0), new Vector2(3f, 4.5f));
                cloud.loopStyle = FlyingObject.LoopStyle.ResetToSpawnPos;
                cloud.rain = Build.Child("Rain", cloud.transform, 0, -1).AddComponent<ParticleSystem>();
                cloud.rain.playOnAwake = cloud.rain.loop = false;
                cloud.rain.duration = 3;
                cloud.rain.startLifetime = 1;
                cloud.trailOnDrag = Build.Child("Trail", cloud.transform).AddComponent<ParticleSystem>();
                cloud.trailOnDrag.playOnAwake = false;
            }

            // FlyingObject.Awake switches every Plane off, so the jet plane never flies (left as the code has it).
            var plane = Flyer<JetPlane_FlyingObject>(go, "Jet Plane", 1.5f, 0.5f, new Vector2(-250, 0), new Vector2(3.5f, 4.5f));
            plane.flyingObjType = FlyingObject.FlyingObjectType.Plane;
            plane.loopStyle = FlyingObject.LoopStyle.ResetToSpawnPos;
            plane.tiltRange = new Vector2(-20, 20);
        }

        /// <summary>A body without gravity that its drag holds to its cruising speed (its push over 100); a trigger, so
        /// flyers pass each other; tap and drag; the visual turns round with it.</summary>
        static T Flyer<T>(GameObject parent, string name, float width, float height, Vector2 push, Vector2 heights) where T : FlyingObject
        {
            var go = Build.Child(name, parent.transform, push.x < 0 ? 30 : -30, (heights.x + heights.y) / 2, -1);
            var body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            body.drag = 1;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            Build.Box(go, width, height).isTrigger = true;
            var visual = Build.Child("Visual", go.transform);
            Build.Quad(visual, width, height);
            Build.Gesture<TapGesture>(go);
            Build.Gesture<SimplePanGesture>(go);
            var flyer = go.AddComponent<T>();
            flyer.rigidbodyCompt = body;
            flyer.moveImpulse = push;
            flyer.minMaxHeight = heights;
            flyer.maxSpeedX = 1;
            flyer.visualsToRotateOnFlip = new[] { visual };
            flyer.xSpawnDistanceFromBoundary = width;
            flyer.xRespawnDistanceFromBoundary = new Vector2(width, width + 2);
            return flyer;
        }

        /// <summary>The flock flies within the box the skyline's extent gives it; a tap on its stretch of sky pushes the
        /// birds near the finger away.</summary>
        static void Birds()
        {
            var go = Build.Child("Birds", null, 0, 3);
            var flock = go.AddComponent<SCR_BoidSimulation>();
            flock.Size = new Vector2(12, 3);
            var push = go.AddComponent<SCR_AreaEffectPhysics>();
            var bounds = go.AddComponent<CONTENT_SetBoidsBounds>();
            bounds.boids = flock;
            var touch = Build.Child("Touch", go.transform);
            bounds.touch = Build.Box(touch, 12, 3);
            Build.Gesture<TapGesture>(touch);
            touch.AddComponent<CONTENT_BoidOnTap>().effectPhysics = push;
            for (int i = 0; i < 8; i++)
            {
                var bird = Build.Child("Bird " + i, go.transform, -3.5f + i, (i % 3 - 1) * 0.5f);
                bird.AddComponent<SCR_Boid>().Simulation_DistanceFromWalls = 0.3f;
                Build.Quad(bird, 0.3f, 0.15f);
            }
        }
    }
}
