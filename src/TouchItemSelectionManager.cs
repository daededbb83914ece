// The game's own class (missing from the first commit): the listener that answers TouchItemSelectionBehavior's
// requests. One item is selected at a time; an item being dragged refuses to be unselected and stays selected.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One select request can leave several items in the selected list, because an item whose
/// unselect() returns false is kept beside the newly selected one.
/// </summary>
public class TouchItemSelectionManager : MonoBehaviour
{
    /// <summary>
    /// The items this manager has selected and not yet unselected. An item stays in the list
    /// whenever its unselect() returns false.
    /// </summary>
    readonly List<TouchItemSelectionBehavior> _selected = new List<TouchItemSelectionBehavior>();

    /// <summary>
    /// Handlers are attached only while enabled, and OnDisable detaches the same four, so a
    /// disabled or destroyed manager gets no more requests.
    /// </summary>
    void OnEnable()
    {
        TouchItemSelectionBehavior.TouchItemSelectionRequest += HandleSelectionRequest;
        TouchItemSelectionBehavior.TouchItemUnselectRequest += HandleUnselectRequest;
        TouchItemSelectionBehavior.TouchItemUnselectAllRequest += HandleUnselectAllRequest;
        TouchItemSelectionBehavior.TouchItemUnselectAllButThisRequest += HandleUnselectAllButThisRequest;
    }

    void OnDisable()
    {
        TouchItemSelectionBehavior.TouchItemSelectionRequest -= HandleSelectionRequest;
        TouchItemSelectionBehavior.TouchItemUnselectRequest -= HandleUnselectRequest;
        TouchItemSelectionBehavior.TouchItemUnselectAllRequest -= HandleUnselectAllRequest;
        TouchItemSelectionBehavior.TouchItemUnselectAllButThisRequest -= HandleUnselectAllButThisRequest;
    }

    /// <summary>
    /// The others are unselected first. select() runs only if the item is not already listed, so
    /// asking again for an item that is already selected does nothing more.
    /// </summary>
    void HandleSelectionRequest(TouchItemSelectionBehavior item)
    {
        unselectAllBut(item);
        if (!_selected.Contains(item))
        {
            item.select();
            _selected.Add(item);
        }
    }

    /// <summary>
    /// An item that is not in the list is ignored. An item is removed from the list only when its
    /// unselect() reports success.
    /// </summary>
    void HandleUnselectRequest(TouchItemSelectionBehavior item)
    {
        if (_selected.Contains(item) && item.unselect())
            _selected.Remove(item);
    }

    void HandleUnselectAllRequest(TouchItemSelectionBehavior item)
    {
        // The requesting item is ignored, so it is unselected along with all the rest.
        unselectAllBut(null);
    }

    void HandleUnselectAllButThisRequest(TouchItemSelectionBehavior item)
    {
        unselectAllBut(item);
    }

    void unselectAllBut(TouchItemSelectionBehavior keep)
    {
        // Destroyed items compare equal to null under Unity's ==, so they are dropped before
        // unselect() would be called on them.
        _selected.RemoveAll(s => s == null);
        // The loop walks over a copy, because it removes items from _selected as it goes.
        foreach (var item in _selected.ToArray())
        {
            if (item != keep && item.unselect())
                _selected.Remove(item);
        }
    }
}
