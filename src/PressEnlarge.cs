/*
 * Gives press feedback on a parent object. A press turns on the tint object if one is set and
 * otherwise scales the parent by 1.5. A release hides the tint and restores the scale captured in
 * Start.
 */
using UnityEngine;
using TouchScript.Gestures;

public class PressEnlarge : MonoBehaviour
{
    public GameObject parentObject;
    public GameObject tintOnPress;

    private float _startTime;
    private Vector3 _originalScale = Vector3.one;
    private float _scaleAmount = 1.5f;
    private bool _isPressed = false;

    // Use this for initialization
    void Start()
    {
        // Captured once, so any scale the parent gains after Start is overwritten on the next
        // release.
        _originalScale = parentObject.transform.localScale;
    }

    void OnPress(PressGesture pressGesture)
    {
        if (parentObject != null)
        {
            if (tintOnPress != null)
            {
                tintOnPress.SetActive(true);
            }
            else
            {
                parentObject.transform.localScale *= _scaleAmount;
            }

            _isPressed = true;
            _startTime = 0;
        }
    }

    void OnRelease(ReleaseGesture releaseGesture)
    {
        if (parentObject != null)
        {
            if (tintOnPress != null)
            {
                tintOnPress.SetActive(false);
            }

            // Restored on every release, tinted or not, which also undoes the 1.5x press scale.
            parentObject.transform.localScale = _originalScale;
            _isPressed = false;
        }
    }

    void Update()
    {
        if (_isPressed)
        {
            _startTime += Time.deltaTime;
        }
    }
}
