// "Scene Dashboard", the home screen, and the data prefabs the game loads through Resources ("Data Dashboard",
// "Language Code", "Data Language Name", "Prefab Translation Manager", "Data Project" with the tables in Data/Translations).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scenes
{
    public static class DashboardScene
    {
        /// <summary>
        /// Builds the home screen and the data prefabs the game asks for by name; nothing here runs
        /// until Register hands these factories over.
        /// </summary>
        public static void Register()
        {
            // Each Resources entry is a factory keyed by the name the game loads it by, so these
            // strings must match the names used at load time.
            Resources.Register("Data Dashboard", DataDashboard);
            Resources.Register("Language Code", LanguageCode);
            Resources.Register("Data Language Name", LanguageNames);
            Resources.Register("Data Project", DataProject);
            // The translation manager prefab carries only the TranslationManager component; its
            // tables come separately from "Data Project".
            Resources.Register("Prefab Translation Manager", () =>
            {
                var prefab = Engine.NewPrefab("Prefab Translation Manager");
                prefab.AddComponent<TranslationManager>();
                return prefab;
            });
            SceneManager.Register("Scene Dashboard", Build);
        }

        /// <summary>
        /// Builds the whole dashboard in one pass: a camera, the setup and menu manager, then four
        /// menu groups that all start inactive, ending with the list that tells CONTENT_MenuManager
        /// which group belongs to which menu name.
        /// </summary>
        public static void Build()
        {
            Scenes.Build.Camera();
            new GameObject("Setup").AddComponent<DATA_Setup>();
            var menus = new GameObject("Menu Manager").AddComponent<CONTENT_MenuManager>();
            var managerObject = new GameObject("Dashboard Manager");
            var manager = managerObject.AddComponent<CONTENT_DashboardManager>();
            managerObject.AddComponent<TRIGGER_ExternalB>();
            // The analytics hook is attached to the same object as the dashboard manager.
            Analytics.Dashboard(managerObject);

            // A null parent makes Group create a plain scene-root object rather than a UI one,
            // since the video mesh is not part of the canvas.
            var video = Group("Video", null);
            var videoMesh = Child("Video Mesh", video.transform);
            videoMesh.AddComponent<MeshFilter>();
            manager.VideoMesh = videoMesh.AddComponent<MeshRenderer>();
            manager.scrMedia = videoMesh.AddComponent<MediaPlayerCtrl>();

            var animation = Group("Animation", null);
            var title = Child("Title Animation", animation.transform);
            title.AddComponent<Animator>();
            var titleAnimation = title.AddComponent<CONTENT_TitleAnimation>();
            titleAnimation.Title = Child("Title", title.transform).AddComponent<SVGRenderer>();
            titleAnimation.NoOfLeft = Child("No Of Left", title.transform).AddComponent<SVGRenderer>();
            titleAnimation.NoOfRight = Child("No Of Right", title.transform).AddComponent<SVGRenderer>();
            titleAnimation.Series = Child("Series", title.transform).AddComponent<SVGRenderer>();
            titleAnimation.Number = Child("Number", title.transform).AddComponent<SVGRenderer>();
            // Only one colour target, the bar, is given to the title animation.
            titleAnimation.ColorTargets = new[] { Child("Bar", title.transform).AddComponent<SpriteRenderer>() };
            manager.Animation = title;

            var canvas = UI("Canvas", null);
            manager.canvas = canvas.AddComponent<Canvas>();
            manager.canvasScalar = canvas.AddComponent<CanvasScaler>();
            // The scaler is set up for a 1024x768 landscape reference; the portrait value is the
            // same size with width and height swapped.
            manager.canvasScalar.referenceResolution = new Vector2(1024, 768);
            manager.canvasPortraitScale = new Vector2(768, 1024);

            var play = Group("Play", canvas.transform);
            manager.titlePortrait = UI("Title Portrait", play.transform);
            manager.titleLandscape = UI("Title Landscape", play.transform);
            var playButton = UI("Play Button", play.transform);
            manager.button = playButton.AddComponent<Button>();
            manager.backgroundGraphic = UI("Background", playButton.transform).AddComponent<Image>();
            Label("Label", playButton.transform, "Play");
            // Persistent listeners call a method by its name, so "ShowLanguage" must stay a method
            // on CONTENT_DashboardManager; renaming it there would silently break the settings
            // button.
            UI("Settings Button", play.transform).AddComponent<Button>().onClick.AddPersistentListener(manager, "ShowLanguage");

            var language = Group("Language", canvas.transform);
            var languageMenu = language.AddComponent<CONTENT_Language>();
            manager.Language = language;
            languageMenu.selectLanguagesLandscape = Label("Select Languages Landscape", language.transform, "Select Languages").gameObject;
            languageMenu.selectLanguagesPortrait = Label("Select Languages Portrait", language.transform, "Select Languages").gameObject;
            var scrollView = UI("Scroll View", language.transform);
            languageMenu.scrollView = (RectTransform)scrollView.transform;
            languageMenu.holder = UI("Holder", scrollView.transform);
            // The row is kept inactive and handed to the language menu as its content rather than
            // shown directly.
            var item = UI("Language Item", scrollView.transform);
            item.SetActive(false);
            var toggle = item.AddComponent<Toggle>();
            toggle.onValueChanged.AddPersistentListener(languageMenu, "Toggle");
            var languageItem = item.AddComponent<CONTENT_LanguageItem>();
            languageItem.Toggle = toggle;
            languageItem.labels = Label("Label", item.transform, "");
            // The row takes its name from its language code when it wakes, as NameAfterLanguage
            // below does.
            item.AddComponent<NameAfterLanguage>();
            languageMenu.content = item;
            var done = UI("Done Button", language.transform);
            done.AddComponent<Button>().onClick.AddPersistentListener(manager, "ShowPlay");
            languageMenu.button = (RectTransform)done.transform;

            // Each entry pairs a menu name with its inactive group; CONTENT_MenuManager uses these
            // pairs to show them.
            menus.menus = new[] { Menu("Video", video), Menu("Animation", animation), Menu("Play", play), Menu("Language", language) };
        }

        /// <summary>A language row is named after its code ("Language de"), so the player can click one by path.</summary>
        class NameAfterLanguage : MonoBehaviour
        {
            /// <summary>
            /// The name is built from the languageCode the row holds when Awake runs, for example
            /// "Language fr".
            /// </summary>
            void Awake() { name = "Language " + GetComponent<CONTENT_LanguageItem>().languageCode; }
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object's local position, rotation
        /// and scale at their defaults under the parent.
        /// </summary>
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Creating the object with a RectTransform from the start lets it sit under the canvas and
        /// be cast to RectTransform, as the scroll view and done button are.
        /// </summary>
        static GameObject UI(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        // A menu group: hidden until CONTENT_MenuManager shows it.
        static GameObject Group(string name, Transform parent)
        {
            // Root groups (null parent) are plain objects, and groups under the canvas are UI
            // objects.
            var go = parent == null ? Child(name, null) : UI(name, parent);
            // Deactivated so that no menu shows until the menu manager turns one on.
            go.SetActive(false);
            return go;
        }

        static CONTENT_MenuManager.Data Menu(string name, GameObject target) => new CONTENT_MenuManager.Data { name = name, target = target };

        /// <summary>
        /// Adds a Text, then a CONTENT_UILabel whose Text holds the key it is given, for example
        /// "Play".
        /// </summary>
        static CONTENT_UILabel Label(string name, Transform parent, string key)
        {
            var go = UI(name, parent);
            go.AddComponent<Text>();
            var label = go.AddComponent<CONTENT_UILabel>();
            label.Text = key;
            return label;
        }

        /// <summary>
        /// An empty SVG asset that carries only a name, as blank art for the title pieces.
        /// </summary>
        static SVGAsset Svg(string name)
        {
            var asset = ScriptableObject.CreateInstance<SVGAsset>();
            asset.name = name;
            return asset;
        }

        static Object DataDashboard()
        {
            var prefab = Engine.NewPrefab("Data Dashboard");
            var data = prefab.AddComponent<DATA_Dashboard>();
            // The scene name the dashboard hands on to, stored as plain text, so it must match a
            // registered scene name.
            data.GotoScene = "DetermineOpeningScene";
            // Each title part gets a one-element array with only the English asset; Number is a
            // single asset, not an array.
            data.TitleAnimation = new DATA_TitleAnimation
            {
                Title = new[] { Svg("Title en") },
                NoOfLeft = new[] { Svg("No Of Left en") },
                NoOfRight = new[] { Svg("No Of Right en") },
                Series = new[] { Svg("Series en") },
                Number = Svg("Number"),
            };
            return prefab;
        }

        // Country (from the device locale) -> the content languages a new user starts with; "us" is the fallback.
        static Object LanguageCode()
        {
            // Each entry maps a country key to its starting languages in order, for example "de"
            // gives German first and then English, and "sa" gives Arabic then English.
            var prefab = Engine.NewPrefab("Language Code");
            prefab.AddComponent<CONTENT_LanguageCode>().countriesSerialized = new List<CONTENT_LanguageCode.Item>
            {
                Country("us", "en"), Country("gb", "en"), Country("de", "de", "en"), Country("fr", "fr", "en"),
                Country("es", "es", "en"), Country("sa", "ar", "en"), Country("cn", "zh-Hans", "en"),
            };
            return prefab;
        }

        /// <summary>
        /// The params array is copied into a List because the item stores its languages as a list.
        /// </summary>
        static CONTENT_LanguageCode.Item Country(string key, params string[] languages) =>
            new CONTENT_LanguageCode.Item { Key = key, String = languages.ToList() };

        // The content languages the language menu offers, each named in itself.
        static Object LanguageNames()
        {
            var prefab = Engine.NewPrefab("Data Language Name");
            prefab.AddComponent<DATA_LanguageName>().Serialized = new List<DATA_LanguageName.Data>
            {
                new DATA_LanguageName.Data("en", "English"), new DATA_LanguageName.Data("de", "Deutsch"),
                new DATA_LanguageName.Data("fr", "Français"), new DATA_LanguageName.Data("es", "Español"),
                new DATA_LanguageName.Data("ar", "العربية"), new DATA_LanguageName.Data("zh-Hans", "简体中文"),
            };
            return prefab;
        }

        // One key=value table a language: the files Data/Translations/<code>.txt, embedded in this assembly.
        static Object DataProject()
        {
            var prefab = Engine.NewPrefab("Data Project");
            var assembly = typeof(DashboardScene).Assembly;
            // Only embedded resources whose names start with "Translations/" are kept, sorted by
            // name so the table order does not depend on the order the assembly lists them in.
            prefab.AddComponent<DATA_Project>().Translations = assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith("Translations/")).OrderBy(n => n)
                .Select(n =>
                {
                    // The using block disposes the reader, and with it the resource stream, after
                    // ReadToEnd, even though the lambda returns from inside it; the names come
                    // from GetManifestResourceNames, so each one resolves to a stream.
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(n)))
                        return new LanguageAssetPair { LanguageCode = Path.GetFileNameWithoutExtension(n), TextAsset = new TextAsset(reader.ReadToEnd()) { name = n } };
                })
                .ToArray();
            return prefab;
        }
    }
}
