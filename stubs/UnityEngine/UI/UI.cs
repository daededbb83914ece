// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasRenderer): plain state holders with only what src/ calls;
// Button and Toggle answer a pointer click as in Unity, so the player can click them; a ScrollRect scrolls when dragged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasRenderer : Component
    {
        Mesh mesh;
        Material[] materials = new Material[0];
        public int materialCount { get { return materials.Length; } set { Array.Resize(ref materials, value); } }
        public void SetMesh(Mesh m) => mesh = m;
        public void SetMaterial(Material material, int index) => materials[index] = material;
        public void Clear() => mesh = null;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// A plain value here; in Unity, setting color also marks the graphic to be redrawn.
        /// </summary>
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        /// <summary>
        /// Only the flag counts here; Unity's IsInteractable also returns false when a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>Setting a new value invokes onValueChanged, as in Unity.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>A vertical drag moves the content, clamped to its height over the view (the ScrollRect's own rect; no
    /// elastic overshoot), and reports the normalized position (1 at the top) through onValueChanged, as Unity's does.</summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        float vertical = 1f;

        float Scrollable => content == null ? 0 : Mathf.Max(0, content.rect.height - ((RectTransform)transform).rect.height);

        public float verticalNormalizedPosition
        {
            get { return vertical; }
            set
            {
                if (vertical == value) return;
                vertical = value;
                if (content != null) content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1 - value) * Scrollable);
                onValueChanged.Invoke(new Vector2(0, vertical));
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Any mouse button drags here, unlike Unity's ScrollRect, which ignores drags that are
            // not made with the left button.
            if (content == null || !IsActive()) return;
            var scrollable = Scrollable;
            var y = Mathf.Clamp(content.anchoredPosition.y + eventData.delta.y, 0, scrollable);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            verticalNormalizedPosition = scrollable > 0 ? 1 - y / scrollable : 1;
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Only holds the spacing: nothing arranges the children here, unlike Unity's grid, which
        /// places them in cells.
        /// </summary>
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
