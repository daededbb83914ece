/*
 * Scales this object with DOTween when selectionBehavior reports touch selection, and subscribes
 * only while enabled. The target scale is fixed in Awake. selectionMode chooses between holding
 * the larger scale until unselected and a grow-then-shrink pulse on selection alone.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleOnSelected : MonoBehaviour
{
    public float scaleToWhenSelected = 1.3f;
    public bool multiplyByInitialScale = true;
    public float animationDuration = 0.35f;
    public TouchItemSelectionBehavior selectionBehavior;
    public enum Mode
    {
        //Stays the same until touch is removed (up/down)
        UpOnSelectedDownOnUnselected,
        //Increases the size of the object, and then resets (recommended for when countering the modified scale is not feasible)
        UpAndThenDownOnSelectedOnly,
    }
    public Mode selectionMode = Mode.UpOnSelectedDownOnUnselected;

    private Vector3 _initialScale;
    private Vector3 _finalScale;

    void Awake()
    {
        _initialScale = transform.localScale;
        if (multiplyByInitialScale)
        {
            // For example, an initial scale of (2,2,2) and 1.3 give (2.6,2.6,2.6). Without
            // multiplying, the result is (1.3,1.3,1.3) whatever the initial scale.
            _finalScale = _initialScale * scaleToWhenSelected;
        }
        else
        {
            _finalScale = Vector3.one * scaleToWhenSelected;
        }
    }

    void OnEnable()
    {
        // Without a selection behavior the component never reacts.
        if (selectionBehavior != null)
        {
            selectionBehavior.TouchItemSelected += HandleTouchItemSelected;
            selectionBehavior.TouchItemUnselected += HandleTouchItemUnselected;
        }
    }

    void OnDisable()
    {
        if (selectionBehavior != null)
        {
            selectionBehavior.TouchItemSelected -= HandleTouchItemSelected;
            selectionBehavior.TouchItemUnselected -= HandleTouchItemUnselected;
        }
    }

    void HandleTouchItemSelected(TouchItemSelectionBehavior behavior)
    {
        if (selectionMode == Mode.UpOnSelectedDownOnUnselected)
        {
            transform.DOScale(_finalScale, animationDuration);
        }
        else
        {
            // The two tweens run back to back, so a pulse takes twice animationDuration, 0.7 s by
            // default, and ends at the Awake scale.
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(_finalScale, animationDuration));
            seq.Append(transform.DOScale(_initialScale, animationDuration));
      
        }
    }

    void HandleTouchItemUnselected(TouchItemSelectionBehavior behavior)
    {
        // The pulse mode already returns to the initial scale, so unselection is ignored in that
        // mode.
        if (selectionMode == Mode.UpOnSelectedDownOnUnselected)
        {
            transform.DOScale(_initialScale, animationDuration);
        }
    }
}
