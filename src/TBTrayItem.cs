/*
 * A tappable tray entry that can expand to show child items stacked below it and collapse them
 * again. expand activates each child, measures its renderer bounds at expanded scale, moves it to
 * a stacked offset and adds up the total height. It then asks owningTray to insert that height
 * before showing the inlay line, and collapse reverses this using the stored _extraHeight. Taps go
 * to whichever of this item or its active, selectable children is nearest the touch.
 */
using UnityEngine;
using TouchScript.Gestures;
using DG.Tweening;
using Daltevio;

public class TBTrayItem : MonoBehaviour, IAudioVariable
{
	private const float ANIMATION_TIME = 0.25f;

	public bool isSelectable = true;
	public float topMargin;
	public float bottomMargin;

	public Slice3Line inlay;

	[Header ("Items that expand out")]
	public TBTrayItem[] childItems;

	//repositioning
	[HideInInspector]
	public TBTray owningTray;
	[HideInInspector]
	public float topOffset;
	[HideInInspector]
	public float childOffset;

	/// <summary>
	/// Total height that the last expand added below this item. collapse removes exactly this
	/// amount from the tray, so it must not change while the item is expanded.
	/// </summary>
	private float _extraHeight;
	private bool _expanded;

	[Header ("Animation")]
	public bool animateSelfInExpandAndCollapse = true;
	[Header ("If we're a child item, scales to use whe expand/collapse")]
	public Vector3 expandedItemScale = Vector3.one;
	public Vector3 collapsedItemScale = Vector3.one;

	private AudioVariableInfo tapTrayItemAudio;

	public void Start()
	{
		if (owningTray != null)
		{
			// Children inherit the tray only if this item already has one at Start; an owningTray
			// assigned later is not passed down.
			for (int i = 0; i < childItems.Length; i++)
			{
				TBTrayItem childItem = childItems[i];
				childItem.owningTray = owningTray;
			}
		}

		AudioVariableMasterList.registerAudioVariables(this);
	}

	public void setInlayVisible (bool visible) {
		if (inlay!= null) {
			// The inlay spans from topOffset above the item's origin down past childOffset and all
			// expanded children.
			inlay.pointA = Vector3.up * topOffset;
			inlay.pointB = Vector3.down * (childOffset + _extraHeight);
			inlay.calculate();
			inlay.gameObject.SetActive(visible);
		}
	}

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Tap Tray Item", ref tapTrayItemAudio);
	}

	public void expand()
	{
		if (!_expanded) {
			//do affect on children
			_extraHeight = 0;
			for (int i = 0; i < childItems.Length; i++)
			{
				TBTrayItem childItem = childItems[i];

				//stop any pending collapse animation so it can't hide the item afterwards
				childItem.transform.DOKill();

				//force the object on to get the bounds
				childItem.gameObject.SetActive (true);
				// Bounds are measured at the expanded scale so the spacing matches the final size.
				// The scale is then reset to collapsed, so the tween grows from there.
				childItem.transform.localScale = childItem.expandedItemScale;

				Bounds bounds = TBMeasuring.worldBoundsOfRenderers(childItem.gameObject);
				childItem.transform.localScale = childItem.collapsedItemScale;
				// Offset between the centre of the renderer bounds and the pivot. Subtracting it
				// puts the visible centre, not the pivot, at the stacking position.
				Vector2 centerShift = bounds.center - childItem.transform.position;
				// Each child adds its topMargin plus half its height before it is placed, and its
				// bottomMargin plus the other half after. For two children 2 units tall with
				// margins 0.5, the centres land at 1.5 and 4.5 and the total is 6.
				_extraHeight += childItem.topMargin;
				_extraHeight += bounds.size.y/2;

				Vector3 pos = Vector3.zero;
				pos.x = -centerShift.x;
				pos.y = -(_extraHeight + centerShift.y);
				// The stack starts below childOffset, in this item's local space.
				pos += Vector3.down*childOffset;

				if(childItem.animateSelfInExpandAndCollapse)
				{
					childItem.transform.DOLocalMove(pos, ANIMATION_TIME);
					childItem.transform.DOScale(childItem.expandedItemScale, ANIMATION_TIME);
				}
				else
				{
					childItem.transform.localPosition = pos;
					childItem.transform.localScale = childItem.expandedItemScale;
				}

				_extraHeight += childItem.bottomMargin;
				_extraHeight += bounds.size.y/2;
			}

			//ask owning tray to make space
			if(owningTray != null)
			{
				// The inlay appears only after the tray's height tween finishes, or at once when
				// there is no tween or no tray.
				Tween t = owningTray.addHeightAtItem(this, _extraHeight, ANIMATION_TIME);
				if(t != null)
					t.OnComplete(()=>{setInlayVisible(true);});
				else
					setInlayVisible(true);
			}
			else{
				setInlayVisible(true);
			}

			_expanded = true;
		}
	}

	public void collapse ()
	{
		if (_expanded)
		{
			setInlayVisible(false);
			for (int i = 0; i < childItems.Length; i++)
			{
				TBTrayItem item = childItems[i];

				//handle self animation here, need different animation while collapsing 
				if(item.animateSelfInExpandAndCollapse){
					// Only y goes back to 0, so x keeps the offset from expand; the child is
					// deactivated when the move ends.
					item.transform.DOLocalMoveY(0, ANIMATION_TIME).OnComplete(()=>{
						item.gameObject.SetActive(false);
					});
					item.transform.DOScale(item.collapsedItemScale, ANIMATION_TIME);
				}
				else
				{
					item.transform.SetLocalPositionY(0);
					item.transform.localScale = item.collapsedItemScale;
					item.gameObject.SetActive (false);
				}
			}

			//ask owning tray to collapse
			if(owningTray != null){
				// The negative height undoes what expand inserted.
				owningTray.addHeightAtItem(this, -_extraHeight, ANIMATION_TIME);
			}

			_extraHeight = 0;
			_expanded = false;
		}
	}

	private void OnTrayItemTapped (TapGesture gesture)
	{

		if (tapTrayItemAudio != null)
			tapTrayItemAudio.pulseValue(1);
		
		// If a child is closer, the gesture is re-sent to it as OnTrayItemTapped, which runs this
		// method on that child. The audio pulses again and the search repeats over that child's
		// own children.
		TBTrayItem closestTapped = null;
		if (owningTray != null)
		{
			// The tap's screen position is converted through the tray's camera; without a tray,
			// the tap is handled here.
			Vector2 worldPos = owningTray.onCamera.ScreenToWorldPoint(gesture.ScreenPosition);
			float closeSqDist = 0;
			closestTapped = closestItemToPosition (worldPos, out closeSqDist);
		}

		//intercept here, if we're the closest to the touch than don't send it down
		if (closestTapped == null || closestTapped == this)
			SendMessage("OnTap", gesture, SendMessageOptions.DontRequireReceiver);
		else
			closestTapped.SendMessage ("OnTrayItemTapped", gesture, SendMessageOptions.DontRequireReceiver);
	}

	public TBTrayItem closestItemToPosition (Vector2 pos, out float closeSqDist)
	{
		// This item starts as the candidate, so a child wins only when it is strictly closer and
		// selectable; inactive children are skipped.
		TBTrayItem closest = this;
		closeSqDist = ((Vector2)transform.position - pos).sqrMagnitude;
		
		for (int i = 0; i < childItems.Length; ++i)
		{
			TBTrayItem child = childItems[i];
			if (child.gameObject.activeInHierarchy)
			{
				Vector2 childPos = (Vector2)child.transform.position;
				
				float sqDist = (childPos - pos).sqrMagnitude;
				if (sqDist < closeSqDist && child.isSelectable)
				{
					closeSqDist = sqDist;
					closest = child;
				}
			}
		}
		
		return closest;
	}

	public void triggerTapItemAudio()
	{
		if (tapTrayItemAudio != null)
			tapTrayItemAudio.pulseValue(1);
	}
}
