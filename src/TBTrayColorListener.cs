/*
 * Tints an optional vertex-colour mesh and text mesh with the settings manager's colour, following
 * ColorChanged events while enabled. In listener-only mode it ignores those events, and colour
 * changes come only through setToColor and revertColor.
 */
using UnityEngine;

public class TBTrayColorListener : MonoBehaviour
{
    [Header("Optional objects to color")]
    public VertexColorPaint tintMesh;
    public TextMesh         textMesh;

    [Header("Acting purely as listener")]
    public bool disabledUnlessTriggered;

    /// <summary>
    /// Captured in Awake, before any settings colour is applied, so that revertColor restores the
    /// authored colour.
    /// </summary>
    private Color _originalColor;

    void Awake()
    {
        _originalColor = color();
    }

    private void OnEnable()
    {
        TBSettingsManager.ColorChanged += TBSettingsManager_ColorChanged;

        // Reapplies the current settings colour on every enable, since events missed while
        // disabled are not replayed.
        if (!disabledUnlessTriggered && TBSettingsManager.sharedInstance != null)
        {
            setColor(TBSettingsManager.sharedInstance.color);
        }
    }

    private void OnDisable()
    {
        TBSettingsManager.ColorChanged -= TBSettingsManager_ColorChanged;
    }


    void TBSettingsManager_ColorChanged(TBSettingsManager manager, Color color)
    {
        if (!disabledUnlessTriggered)
        {
            setColor(color);
        }
    }

    void setColor(Color color)
    {
        if (tintMesh != null)
        {
            tintMesh.tintColor = color;
        }
        if (textMesh != null)
        {
            textMesh.color = color;
        }
    }

    /// <summary>
    /// The tint mesh takes precedence over the text mesh; white is returned when neither is set.
    /// </summary>
    public Color color()
    {
        if (tintMesh != null)
        {
            return tintMesh.tintColor;
        }
        if (textMesh != null)
        {
            return textMesh.color;
        }
        return Color.white;
    }

    /// <summary>
    /// Applies the settings colour even in listener-only mode; this is how that mode gets
    /// triggered.
    /// </summary>
    public void setToColor()
    {
        if (TBSettingsManager.sharedInstance != null)
        {
            setColor(TBSettingsManager.sharedInstance.color);
        }
    }

    public void revertColor()
    {
        setColor(_originalColor);
    }

}
