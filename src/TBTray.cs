/*
 * Builds a vertical scroll list in Awake by instantiating item prefabs under the content
 * transform. Each item is stacked downward from y = 0, and a running total of the stacked height
 * is kept. That total sets the scroll bounds, which reach downward from the content origin and are
 * never shorter than the view, and optionally the 2D collider. addHeightAtItem shifts the items
 * below a given item. A tap is routed to the nearest selectable item with a SendMessage.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using TouchScript.Gestures;

public class TBTray : TBScrollArea
{

    /// <summary>
    /// Message name sent to the tapped item; items without a receiver are not required to handle
    /// it.
    /// </summary>
    public const string TAP_MESSAGE = "OnTrayItemTapped";


    /// <summary>
    /// Instantiated in Awake in list order; later items can be added with addItem.
    /// </summary>
    [HideInInspector]
    public List <TBTrayItem> itemPrefabs = new List<TBTrayItem>();

    [Header("Need camera for certain transformations")]
    public Camera onCamera;
    /// <summary>
    /// When set, each item's local position is also added to the inherited snapIndices.
    /// </summary>
    public bool setupSnapIndicesForItems;
    [Header("Item Options")]
    public float padding = 2;
    public float extraPaddingOnEnds = 2;
    /// <summary>
    /// World-space distance within which a tap counts as hitting the nearest child.
    /// </summary>
    public float touchItemRadius = 3;

    [Header("Collider Control")]
    public bool matchColliderToBounds = true;


    // total height of all prefabs, including spacing.
    private float _prefabsHeight = 0;

    protected List <TBTrayItem> _items = new List<TBTrayItem>();
    public List<TBTrayItem> items
    {
        get
        {
            return _items;
        }
    }

    private TBTrayItem _selectedItem;

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < itemPrefabs.Count; i++)
        {
            addItem(itemPrefabs[i]);
        }

        updateBoundsAndCollider();
    }

    public void updateBoundsAndCollider()
    {
        // For example, with a view height of 10 and a stacked height of 7 plus 2 end padding, the
        // height stays 10; a stacked height of 12 gives 14.
        float height = Mathf.Max(viewBounds.height, _prefabsHeight + extraPaddingOnEnds);

        bounds = new Rect(0, -height, viewBounds.width, height);

        if (matchColliderToBounds)
        {
            BoxCollider2D c = GetComponent <BoxCollider2D>();
            if (c != null)
            {
                // Keeps the collider the same size as the scrollable area, in local space.
                c.offset = bounds.center;
                c.size   = bounds.size;
            }
        }
    }

    /// <summary>
    /// Stacking trace: for the first item, with end padding 2, a renderer height of 4 and top and
    /// bottom margins of 0.5, the total goes 2 → 4.5 (centre placed at -4.5) → 7. The next item
    /// first adds padding. Bounds are not updated here, so call updateBoundsAndCollider after
    /// adding.
    /// </summary>
    public TBTrayItem addItem(TBTrayItem pFab)
    {
        int index = _items.Count;

        if (index == 0)
        {
            _prefabsHeight = extraPaddingOnEnds;
        }
        else
        {
            _prefabsHeight += padding;
        }

        Bounds prefabSize = Daltevio.TBMeasuring.worldBoundsOfRenderers(pFab.gameObject, null);
        // Offset from the prefab's pivot to its renderer centre, measured on the prefab before it
        // is instantiated, so that the renderers are what gets centred.
        Vector2 offset    = prefabSize.center - pFab.transform.position;

        TBTrayItem pInstance = (TBTrayItem)Instantiate(pFab);
        pInstance.transform.parent = content;
        pInstance.owningTray = this;

        float topMargin = (prefabSize.size.y / 2 ) + pInstance.topMargin;
        pInstance.topOffset = topMargin;
        _prefabsHeight += topMargin;

        Vector3 position = Vector3.zero;
        // Centres the item's renderers horizontally in the view.
        position.x = viewBounds.center.x - offset.x;
        // center
        position.y = -_prefabsHeight - offset.y;
        pInstance.transform.localPosition = position;

        if (setupSnapIndicesForItems)
        {
            snapIndices.Add(position);
        }

        float bottomMargin = (prefabSize.size.y / 2) + pInstance.bottomMargin;
        _prefabsHeight += bottomMargin;
        pInstance.childOffset = bottomMargin;

        _items.Add(pInstance);

        return pInstance;
    }

    /// <summary>
    /// Moves every item after index i + additionalItemOffset down by height; a negative height
    /// moves them up. When animated, only the last item's tween is returned. Bounds update at once,
    /// even mid-animation. An unknown item or a height of 0 does nothing and returns null.
    /// </summary>
    public Tweener addHeightAtItem(TBTrayItem item, float height, float animationDuration = 0, int additionalItemOffset = 0)
    {
        Tweener returnTween = null;
        int i = _items.IndexOf(item);
        if (i >= 0 && height != 0)
        {
            _prefabsHeight += height;
            for (int j = i + additionalItemOffset + 1; j  < _items.Count; j++)
            {
                var childItem = _items [j];
                if (animationDuration <= 0)
                {
                    Vector3 localPosition = childItem.transform.localPosition;
                    localPosition.y -= height;
                    childItem.transform.localPosition = localPosition;
                }
                else
                {
                    // move item down.
                    returnTween = childItem.transform.DOBlendableLocalMoveBy( Vector3.down * height, animationDuration);
                }
            }
            updateBoundsAndCollider();
        }
        return returnTween;
    }


    // on a global tap, find item closest to the click point and send a message to them.
    public void OnTap(TapGesture gesture)
    {
        // The cast to Vector2 drops z, so the hit test is planar.
        Vector2 worldTap = (Vector2) onCamera.ScreenToWorldPoint(gesture.ScreenPosition);
        TBTrayItem child;

        var closest = closestItemToPosition(worldTap, out child);
        // The radius is checked against the returned child's position, not the top-level item, and
        // is compared squared.
        if (closest != null && ((Vector2)child.transform.position - worldTap).sqrMagnitude <= touchItemRadius * touchItemRadius)
        {
            closest.SendMessage(TBTray.TAP_MESSAGE, gesture, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Asks each item for its nearest sub-item and distance, and keeps the closest one where either
    /// the item or that child is selectable. It returns the top-level item and gives the child
    /// through the out parameter.
    /// </summary>
    private TBTrayItem closestItemToPosition(Vector2 pos, out TBTrayItem closestChild)
    {
        TBTrayItem closestItem = null;
        float closestDist      = Mathf.Infinity;

        closestChild = null;

        foreach (var item in _items)
        {
            float itemDist;
            TBTrayItem child = item.closestItemToPosition(pos, out itemDist);
           
            if (itemDist < closestDist)
            {
                if (item.isSelectable || child.isSelectable)
                {
                    closestDist    = itemDist;
                    closestItem    = item;
                    closestChild   = child;
                }

            }
        }

        return closestItem;
    }


}
