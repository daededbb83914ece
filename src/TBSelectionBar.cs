using UnityEngine;
using System.Collections.Generic;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;
using DG.Tweening;
using UnityToolbag;
using Daltevio;


public class TBSelectionBar : TBScrollArea {
	
	public delegate void TBSelectionBarTappedEvent (TBSelectionBar selectionBar, GameObject closestItem);
	/// <summary>
	/// Sent to an object when it is placed on the bar. The signature is `OnSelectionBar(SelectionBar selectionBar)`
	/// </summary>
	public static string OnSelectionBarMessage = "OnSelectionBar";
	/// <summary>
	/// Sent to an object when it leaves the bar. The signature is `OffSelectionBarMessage(SelectionBar selectionBar)`
	/// </summary>
	public static string OffSelectionBarMessage = "OffSelectionBar";
	
	public static string TappedItemMessage = "SelectionBarItemOnTap";
	
	public static string ItemRefreshedMessage = "SelectionBarItemRefreshed";
	
	/// <summary>
	/// The scrolling selection bar camera
	/// </summary>
	[Header("Camera that bar lives on; main if blank")]
	public Camera selectionBarCamera;
	
	/// <summary>
	/// When a caption item is initially pressed, it is temporarily
	/// pulled off the bar and is dragged by this temporary item.
	/// Needed in the event that the object lives on a different camera than the selection bar
	/// </summary>
	[Header("Camera that pulloff items live on; main if blank")]
	public Camera pullOffItemCamera;
	
	/// <summary>
	/// Parent transform for pulled off items
	/// if null, pulled off items keep their parent
	/// </summary>
	[Header("Parent transform for pulled off items")]
	public Transform parentOfPullOffItems;
	

	/// <summary>
	/// Ability to pull off items
	/// </summary>
	[Header("Ability to pull off items")]
	public bool canPullOffItems = true;

	/// <summary>
	/// The scroll threshold pixel. Exceeding this threshold turns on
	/// the ability to scroll items
	/// </summary>
	[Header("Thresholds for gestures")]
	public float scrollThreshold = .2f;
	
	/// <summary>
	/// The item pull off threshold pixel. Scrolling upwards slightly less than this
	/// distance parallel with the bar results in a pull off
	/// event.
	/// </summary>
	public float itemPullOffThreshold = .2f;
	
	/// <summary>
	/// Height offset for items within this bar.
	/// i.e. 0 results in item staying ON bar.
	/// + / -  Results in items being centered on top or below the bar respectively
	/// </summary>
	public float heightOffset;
	
	/// <summary>
	/// When true, items that are larger than the bar itself are scaled down
	/// </summary>
	[Header("Item Options")]
	public bool scaleItemToFit = true;
	
	/// <summary>
	/// Scale factor of the items within this bar
	/// </summary>
	public float iconScale = 1;
	
	/// <summary>
	/// The space between items
	/// </summary>
	public float padding = 2;
	
	/// <summary>
	/// The extra space at the beginning and end of the bar
	/// </summary>
	public float extraPaddingOnEnds = 2;
	
	/// <summary>
	/// The sensitivity for tapping in world Units.
	/// </summary>
	public float touchItemRadius = 3;

	/// <summary>
	/// Whether to account for bounds of item prefabs
	/// </summary>
	public bool accountForItemsBounds = true;

	/// <summary>
	/// For adding prefabs at initialization. Used only when creating the selection bar prefabs
	/// before runtime.
	/// </summary>
	[HideInInspector]
	public List<GameObject> itemPrefabs = new List<GameObject>();

	/// <summary>
	/// All items of the selection bar
	/// </summary>
	/// <value>The items.</value>
	public List<TBSelectionBarItem> items{get{return _items;}}

	/// <summary>
	/// If true, the BoxCollider2D of the bar is matched to its bounds
	/// </summary>
	[Header("Collider Control")]
	public bool matchColliderToBounds = true;
	
	/// <summary>
	/// If true, pulled off items are moved to the pull off layers and camera
	/// </summary>

	[Header("Layer Control")]
	public bool performLayerLogic;

	
	[SortingLayer]
	public int selectionBarSortingLayer;
	
	[SortingLayer]
	public int pullOffSortingLayer;

	[Layer]
	public int selectionBarLayer = 5;
	
	[Layer]
	public int pullOffLayer = 1;

	
	public bool setupSnapIndicesForItems;
	
	
	#region Member variables
	private Vector3 _initialPress = Vector3.zero;
	private Vector3 _gestureOffset = Vector3.zero;

	private float _prefabsWidth;

	protected List<TBSelectionBarItem> _items = new List<TBSelectionBarItem>();
	
	private SelectedItemData _selectedItem;

	private State _state;
	
	#endregion

	/// <summary>
	/// Raised when the bar is tapped, with the closest item
	/// </summary>
	public event TBSelectionBarTappedEvent SelectionBarTapped;
	
	private void onEnable () {
	}
	
	private void OnDisable () {
	}
	
	protected override void Awake () {
		base.Awake();
		init();
	}

	/// <summary>
	/// Instantiate selection bar items and add them to the array
	/// </summary>
	protected virtual void init () {

		if (selectionBarCamera == null) {
			selectionBarCamera = Camera.main;
		}
		if (pullOffItemCamera == null) {
			pullOffItemCamera = Camera.main;
		}
		
		_prefabsWidth = extraPaddingOnEnds;
		int i; GameObject pFab;
		for (i = 0; i < itemPrefabs.Count; i ++) {
			pFab = itemPrefabs[i];
			AddItem(pFab);
		}
		UpdateBoundsAndCollider();
	}
	
	public void UpdateBoundsAndCollider () {
		bounds.width = Mathf.Max(viewBounds.width, _prefabsWidth + extraPaddingOnEnds - bounds.min.x + padding/2);

		if (matchColliderToBounds) {

			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			if (boxCollider != null) {
				boxCollider.offset = bounds.center;
				boxCollider.size = bounds.size;
			}
		}
	}
	
	public TBSelectionBarItem AddItem (GameObject pFab) {

		float barH = bounds.size.y;
		int currSBItems = items.Count;
		
		pFab.transform.position = Vector3.zero;

		Bounds pfBounds;
		if (accountForItemsBounds) {
			pfBounds = TBMeasuring.worldBoundsOfRenderers(pFab, null);
		} else {
			pfBounds = new Bounds();
		}

		float scale = 1;
		if (scaleItemToFit) {
			scale = Mathf.Clamp((barH * iconScale) / pfBounds.size.y , 0, iconScale);
		}
		Vector2 centerOffset =  (Vector2)(pfBounds.center - pFab.transform.position) * scale;
		_prefabsWidth += (currSBItems != 0 ? padding : padding / 2) +  pfBounds.extents.x * scale;  //don't add padding for the first item, half padding for the second

		
		Vector2 xyPos = new Vector2(_prefabsWidth, barH/2 + heightOffset) - centerOffset;
		
		int prefabIndex = itemPrefabs.IndexOf(pFab);
		if (prefabIndex < 0) {
			prefabIndex = itemPrefabs.Count;
			itemPrefabs.Add(pFab);
		}
		TBSelectionBarItem item = clonePrefab(pFab, prefabIndex, scale, transform.parent.TransformPoint(xyPos));
		
		item.gameObject.transform.localPosition = (Vector3)xyPos;
		item.barPosition = item.gameObject.transform.localPosition;

		if (setupSnapIndicesForItems) {
			snapIndices.Add(xyPos);
		}
		
		items.Add(item);
		_prefabsWidth += pfBounds.extents.x * scale + padding/2;
		return item;
	}
	
	public TBSelectionBarItem clonePrefab (int index, float scale, Vector2 spawnLocation, bool flip = false) {
		GameObject pFab = itemPrefabs[index];
		return clonePrefab(pFab,index,scale,spawnLocation,flip);
	}
	
	/// <summary>
	/// Copies prefab pFab into a child of sbContent
	/// </summary>
	/// <returns>
	/// Cloned Selection Bar Item
	/// </returns>
	/// <param name='pFab'>
	/// Prefab to be cloned
	/// </param>
	/// <param name='scale'>
	/// Scale of the instantiated object
	/// </param>
	/// <param name='spawnLocation'>
	/// Initial local position of the instantiated oject
	/// </param>
	public TBSelectionBarItem clonePrefab (GameObject pFab, int index, float scale, Vector2 spawnLocation, bool flip = false) {
		// Create object
		
		GameObject spawnedObject = (GameObject)Object.Instantiate(pFab, new Vector3(spawnLocation.x,spawnLocation.y,-10), Quaternion.identity);
		spawnedObject.transform.parent = content;
		
		// Scaling of the object
		TBSelectionBarItem sbi = spawnedObject.GetOrAddComponent<TBSelectionBarItem>();

		sbi.originalScale = spawnedObject.transform.localScale;
		sbi.barPosition = spawnedObject.transform.localPosition;
		sbi.barScale = sbi.originalScale * scale;
		sbi.prefabIndex = index;
		
		// disable gestures while in space bar
		SimplePanGesture panGesture = spawnedObject.GetComponentInChildren<SimplePanGesture>();
		if (panGesture != null) {
			panGesture.enabled = false;
		}
		
		TBLayerUtils.setLayerRecursively(spawnedObject, selectionBarLayer);
		TBLayerUtils.setSortingLayerRecursively(spawnedObject, selectionBarSortingLayer);

		if (sbi.allowScaleToFit) {
			spawnedObject.transform.localScale *= scale;
		}
		
		// signal each child script with TBSelectionBarItem.OnSelectionBarMessage - (TBSelectionBar:selectionBar)
		spawnedObject.SendMessage(OnSelectionBarMessage, this, SendMessageOptions.DontRequireReceiver);
		
		return sbi;
	}
	
	#region Gestures

	public override void OnPress (PressGesture gesture) {
		base.OnPress(gesture);
	}
	
	// Handle tap events
	public void OnTap (TapGesture gesture) {
		Vector2 closeMatchScreenPos = selectionBarCamera.ScreenToWorldPoint(gesture.ScreenPosition);
		GameObject closest = closestItemToPosition(closeMatchScreenPos);

		if (closest != null && ((Vector2)closest.transform.position - closeMatchScreenPos).sqrMagnitude <= touchItemRadius * touchItemRadius) {
			// Send tapped message to the item
			closest.SendMessage(TappedItemMessage,gesture, SendMessageOptions.DontRequireReceiver);
		}

		if (SelectionBarTapped != null) {
			SelectionBarTapped(this, closest);
		}
	}
	
	
	/// <summary>
	/// Initialization of any pan gestures that follow
	/// </summary>
	/// <param name='gesture'>
	/// Gesture.
	/// </param>
	public override void OnPanStart (SimplePanGesture gesture) {
		_initialPress = gesture.WorldTransformCenter;
		_gestureOffset = Vector3.zero;
		_state = State.None;
		
		base.OnPanStart(gesture);
	}
	
	/// <summary>
	/// Determine what pan gesture/action to perform based on
	/// the users intial motion
	/// </summary>
	/// <param name='gesture'>
	/// Gesture.
	/// </param>
	public override void OnPan (SimplePanGesture gesture) {
		_gestureOffset += gesture.WorldDeltaPosition;
		if (_state == State.None) {
			Vector3 delta = gesture.WorldTransformCenter - _initialPress;
			
			// determine which gesture we're doing

			// it's an item pull off gesture
			if (delta.y > itemPullOffThreshold && canPullOffItems) {	
				Vector3 match = gesture.WorldTransformCenter;
				
				match.y = _initialPress.y;
				match.x -= delta.x;
				GameObject closest = closestItemToPosition(match);
				if (closest != null) {
					SimplePanGesture obj = closest.GetComponentInChildren<SimplePanGesture>();
					TBSelectionBarItem item = closest.GetComponent<TBSelectionBarItem>();
					
					if (( obj != null && !obj.enabled) || item as TBSelectionBarItemProxy != null) {
						if (obj != null) {
							obj.enabled = true; 
						}
						pullItemOffBar(closest, gesture, item);
						_state = State.ItemSelect;
					}
				}
			}
			// it's a scroll gesture
			else if (Mathf.Abs(delta.x) > scrollThreshold) {
				_state = State.Scrolling;
			}

			// if it still hasn't figured it out yet
			if (_state == State.None) { // no state determined
				base.OnPan(gesture); 
			}
		} else if (_state == State.Scrolling) {
			base.OnPan(gesture);
		} else if (_state == State.ItemSelect) {
			_selectedItem.OnPan(gesture);
		}
	}
	
	/// <summary>
	/// Pulls an item off the bar and onto the screen in response to the gesture
	/// </summary>
	/// <param name='currentObj'>
	/// Current object.
	/// </param>
	/// <param name='gesture'>
	/// Gesture.
	/// </param>
	private void pullItemOffBar (GameObject currentObj, SimplePanGesture initialGesture, TBSelectionBarItem item) {
		if (item as TBSelectionBarItemProxy != null) {
			currentObj = clonePrefab(((TBSelectionBarItemProxy)item).actualPrefab, item.prefabIndex, item.barScale.x, item.transform.position).gameObject;
			SimplePanGesture panGesture = currentObj.GetComponentInChildren<SimplePanGesture>();
			if (panGesture != null) {
				panGesture.enabled = true;
			}
		} else {
			_items.Remove(item);
		}
		
		_selectedItem = new SelectedItemData(currentObj, this);
		_selectedItem.OnPanStart(initialGesture);
		
		// Move the gameObject to be a child of the appropriate node
		if (parentOfPullOffItems != null) {
			_selectedItem.currentMovingObject.transform.parent = parentOfPullOffItems;
		}
		
		// Offset the gameObject by the movement of the gesture so far
		_selectedItem.currentMovingObject.transform.position += _gestureOffset;
		GameObject reorganizeObject = _selectedItem.currentMovingObject;

		reorganizeObject.transform.DOScale(item.originalScale, .35f)
			.OnComplete(() => {
				if (performLayerLogic) {

					TBLayerUtils.setLayerRecursively(reorganizeObject, pullOffLayer);
					TBLayerUtils.setSortingLayerRecursively(reorganizeObject, pullOffSortingLayer);
					
					Vector3 reorganizePosition = reorganizeObject.transform.position;
					Vector3 newPosition = pullOffItemCamera.ViewportToWorldPoint(selectionBarCamera.WorldToViewportPoint(reorganizePosition));
					
					reorganizeObject.transform.position = newPosition;
				}
			});

		TBSelectionBarItemProxy proxy = item as TBSelectionBarItemProxy;
		if (proxy != null) {

			Vector3 origScale = proxy.transform.localScale;
			proxy.transform.localScale = Vector3.one * .1f;
			proxy.transform.DOScale(origScale, .35f);
			
			proxy.gameObject.SendMessage(ItemRefreshedMessage, SendMessageOptions.DontRequireReceiver);
			
			
		} else {

			Vector3 originalPos = _selectedItem.currentMovingObject.transform.position;
			float scale = item.barScale.x / item.originalScale.x;
			// reset the object that was lifted off to its bar position
			Vector3 newPosition = new Vector3(originalPos.x, originalPos.y - 5, originalPos.z);
			TBSelectionBarItem sbItem = clonePrefab(item.prefabIndex, Mathf.Abs(scale), newPosition);
			_items.Add(sbItem);
			
			sbItem.GetComponent<TBSelectionBarItem>().barPosition = item.barPosition;
			
			sbItem.transform.DOLocalMove(item.barPosition, .30f).SetEase(Ease.InOutSine);
		}
		
		// signal each child script with TBSelectionBarItem.OffSelectionBarMessage - (TBSelectionBar:selectionBar)
		_selectedItem.currentMovingObject.SendMessage(OffSelectionBarMessage, this, SendMessageOptions.DontRequireReceiver);
		
	}
	
	/// <summary>
	/// Finds the closest item to the given position.
	/// </summary>
	/// <returns>
	/// The to position.
	/// </returns>
	/// <param name='pos'>
	/// Position.
	/// </param>
	private GameObject closestItemToPosition (Vector2 pos) {
		GameObject match = null;
		float closestDist = float.PositiveInfinity;
		foreach (var item in _items) {
			var objPos = (Vector2)item.transform.position;
			var tempDist = (objPos - pos).sqrMagnitude;

			if (tempDist < closestDist && item.isSelectable) {
				closestDist = tempDist;
				match = item.gameObject;
			}
		}
		return match;
	}
	
	/// <summary>
	/// Completion  of a pan gesture.
	/// </summary>
	public override void OnPanComplete (SimplePanGesture gesture) {
		base.OnPanComplete(gesture);
		if (_state == State.None) {
		} else if (_state == State.ItemSelect) {
			// Move item with cursor
			_selectedItem.OnPanComplete(gesture);
		}
		_selectedItem = null;
		_state = State.None;
	}
	
	#endregion
	
	public void SetInertia (bool on) {
		enabled = on;
	}


	/// <summary>
	/// State of selection bar
	/// </summary>
	private enum State {
		None, 		// uninitialized state. Selection bar just spawned
		Scrolling, 	// Bar is being scrolled
		ItemSelect 	//Item is being removed
	}
	
	/// <summary>
	/// For manipulating an item pulled off of the selection bar
	/// </summary>
	public class SelectedItemData {
		
		// The object extracted from the bar
		public GameObject currentMovingObject;
		
		// Array of scripts that need to be called on each
		// update event
		private ITBSelectionBarItemMoveable[] currentMovingItems;
		
		// the bar reference
		private TBSelectionBar bar;
		
		public SelectedItemData (GameObject obj, TBSelectionBar b) {
			currentMovingObject = obj;
			currentMovingItems = obj.GetComponentsInChildren<ITBSelectionBarItemMoveable>();
			
			bar = b;
		}
		
		/// <summary>
		/// Pass an initialization of a pan gesture to the
		/// item so it knows it's offset from the object
		/// </summary>
		/// <param name='gesture'>
		/// Gesture.
		/// </param>
		public void OnPanStart (SimplePanGesture gesture) {
			// Pass of gesture to the currentMovingObject
			for (int i = 0; (currentMovingItems != null && i < currentMovingItems.Length); i++) {
				currentMovingItems[i].SelectionBarOnPanStart(gesture, bar.selectionBarCamera, bar.pullOffItemCamera);
			}
		}
		
		/// <summary>
		/// Pass a pan gesture to the item
		/// </summary>
		/// <param name='gesture'>
		/// Gesture.
		/// </param>
		public void OnPan (SimplePanGesture gesture) {
			// Pass of gesture to the currentMovingObject
			for (int i = 0; (currentMovingItems != null && i < currentMovingItems.Length); i++) {
				currentMovingItems[i].SelectionBarOnPan(gesture, bar.selectionBarCamera, bar.pullOffItemCamera);
			}
		}
		
		/// <summary>
		/// Pass finished pan gesture to the item
		/// </summary>
		/// <param name='gesture'>
		/// Gesture.
		/// </param>
		public void OnPanComplete (SimplePanGesture gesture) {
			// Pass of gesture to the currentMovingObject
			for (int i = 0; (currentMovingItems != null && i < currentMovingItems.Length); i++) {
				currentMovingItems[i].SelectionBarOnPanComplete(gesture, bar.selectionBarCamera, bar.pullOffItemCamera);
			}
		}
	}
}
