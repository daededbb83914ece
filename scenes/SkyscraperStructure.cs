// "Skyscraper", the structure layer: the wind controller (AddWind) fed by a swipe across the sky (the full-screen touch
// surface) and a tap on the ground (an earthquake), the camera shake, the wind trails, the foundation pillars, the
// damper chamber kept on top of the building and the helicopter (PlaneObject) carrying the mass damper (PendulumSway)
// that MassDamper calls in when the sway grows strong.
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class SkyscraperStructure
    {
        public static void Build(Camera cam, NavigationController nav, BuildingGenerator building)
        {
            int layer = SkyscraperLayers.PhysicsLayer(SkyscraperScene.StructureState);
            var root = new GameObject("Structure");
            var wind = root.AddComponent<AddWind>();
            wind.BuildingGenerator = building;
            wind.CameraShake = cam.GetComponent<CameraShake>();
            wind.TargetStateIndex = SkyscraperScene.StructureState;
            wind.windEffects = new[] { WindEffect(cam) };

            // The sky: a swipe on the full-screen touch surface (behind the building, also the camera's pan) blows wind.
            var sky = cam.transform.Find("Touch Control").gameObject;
            sky.AddComponent<PanStartSimpleAction>().panStartEvent.AddPersistentListener(wind, "userAddMoreWind");
            sky.AddComponent<FullscreenWind>().SwayMaterial = new Material(Shader.Find("Sway"));

            // The ground: a tap shakes an earthquake.
            var ground = Scenes.Build.Child("Ground", root.transform, 0, -1.5f, 1);
            Scenes.Build.Box(ground, 40, 3);
            Scenes.Build.Gesture<TapGesture>(ground);
            ground.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(wind, "userAddEarthequake");

            for (int i = 0; i < 2; i++)
            {
                var pillar = Scenes.Build.Child("Foundation Pillar " + (i + 1), root.transform, i == 0 ? -3 : 3, -1);
                Scenes.Build.Box(pillar, 0.5f, 1, -0.5f);
                Scenes.Build.Quad(pillar, 0.5f, 1, -0.5f);
                Scenes.Build.Gesture<TapGesture>(pillar);
                Scenes.Build.Gesture<SimplePanGesture>(pillar);
                var p = pillar.AddComponent<FoundationPillar>();
                p.MinScale = 1;
                p.MaxScale = 3;
            }

            // The damper chamber on top of the building, shown from 18 floors on.
            var chamber = Scenes.Build.Child("Mass Chamber", root.transform).AddComponent<MassChamber>();
            chamber.targetStateIndex = SkyscraperScene.StructureState;
            chamber.visualContainer = Scenes.Build.Child("Visual", chamber.transform, 0, 0.75f);
            Scenes.Build.Quad(chamber.visualContainer, 2, 1.5f);
            chamber.visualContainer.SetActive(false);
            var place = Scenes.Build.Child("Damper Place", chamber.visualContainer.transform, 0, 0.4f);

            var damper = root.AddComponent<MassDamper>();
            damper.windController = wind;
            damper.targetStateIndex = SkyscraperScene.StructureState;
            damper.WindIntensityTriggerHelicoper = 0.4f;
            damper.EarthQuakeIntensityTriggerHelicoper = 0.25f;
            damper.navigationController = nav;

            // The helicopter, waiting off the building's side with the damper ball under it.
            var heli = Scenes.Build.Child("Helicopter", root.transform, 9, 0);
            heli.AddComponent<AudioSource>();
            var plane = damper.helicopter = heli.AddComponent<PlaneObject>();
            plane.minSpeed = 2;
            plane.maxSpeed = 3;
            plane.restartStyle = SimpleLocomotion.RestartStyle.TurnAround;
            plane.defineBoundary = true;
            plane.xAxisBoundaryMinMax = new Vector2(-9, 9);
            plane.hasLoopingAudio = true;
            plane.targetLayerIndex = SkyscraperScene.StructureState;
            plane.offsetWithTopOfBuilding = 3;
            plane.windController = wind;
            plane.rotationContainer = Scenes.Build.Child("Rotation", heli.transform);
            plane.planeObjVisualContainer = Scenes.Build.Child("Visual", plane.rotationContainer.transform);
            Scenes.Build.Quad(plane.planeObjVisualContainer, 2, 1);
            plane.searchLight = Scenes.Build.Child("Search Light", heli.transform, 0, -1);
            plane.massDamperObjContainer = place;
            plane.targetDamperBallPos = place.transform;
            Scenes.Build.Box(heli, 2, 1);
            Scenes.Build.Gesture<TapGesture>(heli);

            var ball = Scenes.Build.Child("Mass Damper", heli.transform, 0, -1.2f);
            Scenes.Build.Box(ball, 0.8f, 0.8f);
            Scenes.Build.Gesture<SimplePanGesture>(ball);
            var sway = ball.AddComponent<PendulumSway>();
            sway.swayParent = Scenes.Build.Child("Sway", ball.transform);
            sway.visualParent = Scenes.Build.Child("Visual", sway.swayParent.transform);
            Scenes.Build.Quad(sway.visualParent, 0.8f, 0.8f);
            sway.nonSwayMaterial = new Material(Shader.Find("Unlit/Color"));
            sway.swayMaterial = new Material(Shader.Find("Sway"));
            sway.massChamberContainer = place;
            sway.helicopterContainer = plane;
            sway.chamberControl = chamber;
            sway.massDamperLogicControl = damper;
            sway.windController = wind;
            sway.visualFormLayer = Scenes.Build.Child("Form", ball.transform);
            plane.damperAttachment = ball;
            plane.swayControl = sway;
            chamber.massDamperBall = sway;
            wind.MassDumper = sway;

            Daltevio.TBLayerUtils.setLayerRecursively(root, layer);
        }

        /// <summary>One wind trail: a streak flown along a curved path across the sky.</summary>
        static CONTENT_WindEffect WindEffect(Camera cam)
        {
            var go = new GameObject("Wind Effect");
            var effect = go.AddComponent<CONTENT_WindEffect>();
            var trail = Scenes.Build.Child("Trail", go.transform, -8, 8).AddComponent<MoveOnCurvedPath>();
            var path = trail.path = Scenes.Build.Child("Path", trail.transform).AddComponent<SCR_Path>();
            var points = new SCR_ControlPoint[4];
            for (int i = 0; i < points.Length; i++)
                points[i] = Scenes.Build.Child("Point " + i, path.transform, 5 * i, i % 2 == 0 ? 0 : 1).AddComponent<SCR_ControlPoint>();
            path.ControlPoints = points;
            trail.startPos = trail.transform;
            trail.speed = 0.5f;
            var streak = Engine.NewPrefab("Prefab Wind Streak");
            streak.AddComponent<TrailRenderer>();
            trail.prefab = streak;
            // The scale the trails follow (the camera's zoom), made after them so they hear its first change.
            var scale = Scenes.Build.Child("Scale Reference", go.transform);
            var inverse = scale.AddComponent<InverseScaleByCamera>();
            inverse.onCamera = cam;
            trail.inverseScale = inverse;
            effect.dummyScaleReference = scale;
            effect.trails = new[] { trail };
            return effect;
        }
    }
}
