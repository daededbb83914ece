// The settings tray of "Skyscraper" (the one scene that builds it): a drawer on the left edge of a UI camera that the gear
// (a tap, or a drag) slides open and shut, holding the audio, labels, language and colour buttons, and the settings
// manager that applies and keeps what they switch. Blank placeholders for art.
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.Audio;

namespace Scenes
{
    public static class SettingsTray
    {
        const float Width = 2f, OffsetOpen = 1f, OffsetClosed = -1f;

        /// <summary>
        /// One call a scene: the tray on the left edge of <paramref name="ui"/> (a camera that draws and hit-tests the
        /// layer of the tray), the settings manager, and the scene's labels (Labels.Container: the label manager and the
        /// container the labels button switches); then Labels.Add for each label and Labels.Header for a title.
        /// In a scene with a NavigationController the manager reapplies the colour once the building is built and the
        /// navigation closes the tray.
        /// </summary>
        public static TBSettingsManager Build(Camera ui)
        {
            var root = new GameObject("Settings Tray");
            var place = root.AddComponent<TBRelativePositioning>();
            place.onCamera = ui;
            place.percent = new Vector2(0, 0.5f);
            place.offset = new Vector2(OffsetClosed, 0);
            Scenes.Build.Quad(root, Width, 7, -1);
            Scenes.Build.Box(root, Width, 7, -1);
            Scenes.Build.Gesture<TapGesture>(root);
            Scenes.Build.Gesture<SimplePanGesture>(root);

            // The gear on the tray's edge: the key that spins as the drawer moves, and the icon that flips.
            var gear = Scenes.Build.Child("Gear", root.transform, Width / 2 + 0.4f, 2);
            Scenes.Build.Box(gear, 0.8f, 0.8f);
            var gearArt = Scenes.Build.Quad(gear, 0.8f, 0.8f).transform;
            var gearAnimate = gear.AddComponent<TBTrayGearAnimate>();
            gearAnimate.transformToRotate = gearArt;

            var slide = root.AddComponent<TBTraySlideAndToggle>();
            slide.positioning = place;
            slide.key = gear.AddComponent<Animator>();
            slide.offsetOpen = OffsetOpen;
            slide.offsetClosed = OffsetClosed;
            root.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(gearAnimate, "rotate");
            var edit = root.AddComponent<TBTrayEdit>();
            edit.trayMainRelativePositioner = place;
            edit.traySlideAndToggle = slide;
            edit.key = gear.transform;
            edit.trayWidth = Width;

            // The buttons come before the manager, so that each one's Start has read its text scale before the
            // manager's Start announces the settings.
            var audio = Button<TBTrayButtonAudio>("Audio Button", root, 1, "toggleAudio");
            audio.on = State("On", audio.transform);
            audio.off = State("Off", audio.transform);

            var labels = Button<TBTrayButtonLabels>("Labels Button", root, 0, "toggleLabels");
            labels.on = State("On", labels.transform);
            labels.off = State("Off", labels.transform);
            labels.textOn = Text("Text On", labels.transform, "ON").gameObject;
            labels.textOff = Text("Text Off", labels.transform, "OFF").gameObject;

            var language = Button<TBTrayButtonLanguages>("Language Button", root, -1, "changeLanguage");
            Scenes.Build.Quad(language.gameObject, 0.8f, 0.8f);
            language.onText = Text("On Text", language.transform, "");
            language.offText = Text("Off Text", language.transform, "");
            language.onText.gameObject.AddComponent<TBTrayColorListener>().textMesh = language.onText;
            LanguageName(language.transform);

            var color = Button<TBTrayButtonColor>("Color Button", root, -2, "changeToNextColor");
            var swatch = Scenes.Build.Quad(Scenes.Build.Child("Swatch", color.transform), 0.6f, 0.6f).gameObject;
            swatch.AddComponent<TBTrayColorListener>().tintMesh = swatch.AddComponent<VertexColorPaint>();
            TBLayerUtils.setLayerRecursively(root, LayerOf(ui));

            var nav = Object.FindObjectOfType<NavigationController>();
            TBSettingsManager manager;
            if (nav != null)
            {
                var sky = new GameObject("Settings Manager").AddComponent<SkyscrapersSettingsManager>();
                sky.navigationController = nav;
                nav.trayPosition = slide;
                manager = sky;
            }
            else manager = new GameObject("Settings Manager").AddComponent<TBSettingsManager>();
            manager.masterAudio = new AudioMixer { name = "Master Mixer" };
            manager.masterAudio.SetFloat(TBSettingsManager.kVolumeParam, 0); // exposed, at full volume
            manager.labelsContainer = Labels.Container();
            TintOnNavigation();
            return manager;
        }

        /// <summary>Each navigation button built so far takes the user's colour when its navigation is requested.</summary>
        static void TintOnNavigation()
        {
            foreach (var nav in Object.FindObjectsOfType<NavigationEvent>())
            {
                var art = nav.GetComponentInChildren<MeshRenderer>();
                if (art == null) continue;
                var listener = art.gameObject.AddComponent<TBTrayColorListener>();
                listener.disabledUnlessTriggered = true;
                listener.tintMesh = art.gameObject.AddComponent<VertexColorPaint>();
                var tint = nav.gameObject.AddComponent<ColorListener_NavigationEvent>();
                tint.targetScene = nav.navigateToScene;
                tint.colorListener = listener;
            }
        }

        /// <summary>Beside the language button: the name of the language the user switched to, faded in for a moment.</summary>
        static void LanguageName(Transform button)
        {
            var go = Scenes.Build.Child("Language Name", button, Width + 0.2f);
            go.SetActive(false); // wakes once wired
            var fade = go.AddComponent<TBLabelFadeOnLanguageChange>();
            fade.background = Scenes.Build.Quad(go, 2, 0.6f).gameObject.AddComponent<VertexColorPaint>();
            fade.text = Labels.Text(go.transform, "Name", "Language Name");
            fade.text.gameObject.AddComponent<TBLabelItem>().textMesh = fade.text;
            go.SetActive(true);
        }

        /// <summary>The first layer the camera draws.</summary>
        public static int LayerOf(Camera cam)
        {
            for (int i = 0; i < 32; i++) if ((cam.cullingMask & (1 << i)) != 0) return i;
            return 0;
        }

        /// <summary>A tray button: its art and collider, a tap calling the button's method.</summary>
        static T Button<T>(string name, GameObject tray, float y, string onTap) where T : MonoBehaviour
        {
            var go = Scenes.Build.Child(name, tray.transform, 0, y, -0.1f); // in front of the tray's collider
            Scenes.Build.Box(go, 0.8f, 0.8f);
            Scenes.Build.Gesture<TapGesture>(go);
            var button = go.AddComponent<T>();
            go.AddComponent<TapButtonAction>().tapEvent.AddPersistentListener(button, onTap);
            return button;
        }

        static GameObject State(string name, Transform button)
        {
            var go = Scenes.Build.Child(name, button);
            Scenes.Build.Quad(go, 0.8f, 0.8f);
            return go;
        }

        static TextMesh Text(string name, Transform parent, string text)
        {
            var mesh = Scenes.Build.Child(name, parent, 0, 0, -0.05f).AddComponent<TextMesh>();
            mesh.text = text;
            mesh.anchor = TextAnchor.MiddleCenter;
            mesh.characterSize = 0.1f;
            return mesh;
        }
    }
}
