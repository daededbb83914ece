// The labels of a scene ("Skyscraper" and the close-ups): the label manager with its label prefab (text, dot and line),
// the container of the label definitions that the settings manager switches on and off, the zone under the scene that
// puts a dropped label back, the scene's header beside the settings tray, and Skyscraper's own labels. Blank art.
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

namespace Scenes
{
    public static class Labels
    {
        const float TextScale = 0.025f; // world units a SysFont pixel

        static GameObject container;

        /// <summary>The labels' layer: in the project's collision matrix a dropped label meets only labels and the reset zone.</summary>
        static int LabelLayer => Scenes.Build.SelfCollidingLayer("Label");

        /// <summary>
        /// The scene's "Labels" container with the label manager, made on first use (SettingsTray.Build makes it);
        /// inactive until the settings manager's Start shows it (labels on).
        /// </summary>
        public static GameObject Container()
        {
            if (container != null) return container; // destroyed with its scene
            var manager = new GameObject("Label Manager").AddComponent<TBLabelManager>();
            manager.labelPrefab = LabelPrefab();
            manager.acceptanceRadius = 1;

            // Far below the scene: a dropped label falling into it is put back on its anchor.
            var reset = new GameObject("Label Reset Zone") { layer = LabelLayer };
            reset.transform.position = new Vector3(0, -40, 0);
            Scenes.Build.Box(reset, 2000, 20).isTrigger = true;
            reset.AddComponent<TBLabelResetTrigger>();

            container = new GameObject("Labels") { layer = LabelLayer };
            container.SetActive(false);
            return container;
        }

        /// <summary>
        /// A label for the key (translated through the translation tables), pointing at <paramref name="relativeTo"/>:
        /// each anchor is a point on it (local) and the line from there to the text (world units). The first anchor is
        /// where it starts; a label dragged near another one snaps there.
        /// </summary>
        public static TBLabelDefinition Add(string key, Transform relativeTo, params (Vector2 source, Vector2 delta, TextAnchor textAnchor)[] anchors)
        {
            var go = new GameObject(key) { layer = LabelLayer };
            go.SetActive(false); // registers with the manager once its key and anchors are set
            go.transform.SetParent(Container().transform, false);
            var def = go.AddComponent<TBLabelDefinition>();
            def.labelKey = key;
            foreach (var a in anchors)
                def.anchors.Add(new TBLabelDefinition.LabelAnchors { relativeTo = relativeTo, source = a.source, delta = a.delta, textAnchor = a.textAnchor });
            go.SetActive(true);
            return def;
        }

        /// <summary>The scene's title at the top of <paramref name="ui"/>, kept centred in the room the settings tray leaves.</summary>
        public static TBLabelItem Header(Camera ui, string key)
        {
            var go = new GameObject("Header");
            go.SetActive(false);
            var place = go.AddComponent<TBRelativePositioning>();
            place.onCamera = ui;
            place.percent = new Vector2(0.5f, 0.93f);
            var item = Item(go, key);
            var adjust = go.AddComponent<TBLabelAdjustHeader>();
            adjust.onCamera = ui;
            adjust.label = item;
            adjust.tray = Object.FindObjectOfType<TBTrayEdit>();
            adjust.positioning = place;
            TBLayerUtils.setLayerRecursively(go, SettingsTray.LayerOf(ui));
            go.SetActive(true);
            return item;
        }

        /// <summary>A translated text on the object (inactive, or a prefab: the key is read when it wakes): its SysFont
        /// text under a holder that scales pixels to world units.</summary>
        public static TBLabelItem Item(GameObject go, string key)
        {
            var item = go.AddComponent<TBLabelItem>();
            item.textMesh = Text(go.transform, "Text", key);
            return item;
        }

        /// <summary>A SysFont text named <paramref name="name"/> showing the key, under a holder that scales pixels to world units.</summary>
        public static SysFontText Text(Transform parent, string name, string key)
        {
            var holder = Scenes.Build.Child(name + " Holder", parent, 0, 0, -0.01f);
            holder.transform.localScale = Vector3.one * TextScale;
            var text = Scenes.Build.Child(name, holder.transform).AddComponent<SysFontText>();
            text.Text = key;
            return text;
        }

        /// <summary>Skyscraper's header and labels: the roof (it rides up and down with the building's height) and the foundation.</summary>
        public static void Skyscraper(Camera ui)
        {
            Header(ui, "Skyscraper");
            var building = Object.FindObjectOfType<BuildingGenerator>();
            Add("Roof", building.buildingTop,
                (new Vector2(SkyscraperScene.FloorWidth / 2, 0.5f), new Vector2(1.2f, 0.8f), TextAnchor.LowerLeft),
                (new Vector2(0, 0.5f), new Vector2(0, 1), TextAnchor.LowerCenter));
            Add("Foundation", building.FoundationPiles.transform,
                (new Vector2(SkyscraperScene.FloorWidth / 2, -0.5f), new Vector2(1.2f, -0.3f), TextAnchor.MiddleLeft));
        }

        static TBLabel labelPrefab;
        static TBLabel LabelPrefab() => labelPrefab ? labelPrefab : labelPrefab = MakeLabelPrefab();

        /// <summary>A label: its text (dragged, tapped off, double-tapped back), the dot on the anchor and the line to the text.</summary>
        static TBLabel MakeLabelPrefab()
        {
            var root = Engine.NewPrefab("Prefab Label");
            var label = root.AddComponent<TBLabel>();
            label.inverseScalers = new InverseScaleByCamera[0];

            var itemGo = Scenes.Build.Child("Item", root.transform, 0, 0, -0.2f);
            label.labelItem = Item(itemGo, "");
            label.labelItem.background = Scenes.Build.Quad(itemGo, 1, 1).transform;
            label.labelItem.padding = new Vector2(0.2f, 0.1f);
            label.labelItem.boxCollider = Scenes.Build.Box(itemGo, 1, 1);
            label.labelItem.boxCollider.isTrigger = true;
            itemGo.AddComponent<Rigidbody2D>().isKinematic = true;
            Scenes.Build.Gesture<SimplePanGesture>(itemGo);
            label.touchBehavior = itemGo.AddComponent<TouchTransformBehavior>();
            label.touchBehavior.idealOffsetFromTransform = Vector3.zero;
            label.singleTapGesture = itemGo.AddComponent<TapGesture>();
            label.doubleTapGesture = itemGo.AddComponent<TapGesture>();
            label.doubleTapGesture.NumberOfTapsRequired = 2;
            label.doubleTapGesture.TimeLimit = 0.6f;
            label.doubleTapGesture.enabled = false;

            label.dotAndLineContainer = Scenes.Build.Child("Dot And Line", root.transform);
            label.labelDot = Scenes.Build.Child("Dot", label.dotAndLineContainer.transform).AddComponent<TBLabelDot>();
            Scenes.Build.Quad(label.labelDot.gameObject, 0.15f, 0.15f);
            label.labelLine = Scenes.Build.Child("Line", label.dotAndLineContainer.transform).AddComponent<TBLabelLine>();
            var slice = Scenes.Build.Child("Slice", label.labelLine.transform).AddComponent<Slice3Horizontal>();
            slice.defaultObjectSize = Vector3.zero; // the ends are points
            slice.left = Scenes.Build.Child("Left", slice.transform);
            slice.right = Scenes.Build.Child("Right", slice.transform);
            slice.fill = Scenes.Build.Child("Fill", slice.transform);
            Scenes.Build.Quad(slice.fill, 1, 0.03f);
            label.labelLine.line = slice;
            return label;
        }
    }
}
