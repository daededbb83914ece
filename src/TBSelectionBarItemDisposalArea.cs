/*
 * Keeps every live disposal area in a static list and moves dragged items between a world layer
 * and a disposal layer as they pass over an area's 2D collider. As an item moves, movedGameObject
 * lets each area check it. A world-layer item entering an area is switched to the disposal layer
 * and sorting layer, remapped to the disposal camera through viewport coordinates, scaled to its
 * bar scale and sent OnDisposalArea; leaving every area reverses this. droppedGameObject lets the
 * first area under a dropped disposal-layer item delete it. Layers and cameras come from the
 * item's own TBSelectionBarItemDisposalLayers, or otherwise from the area.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityToolbag;

using TouchScript.Gestures;

using Daltevio;

using DG.Tweening;


public class TBSelectionBarItemDisposalArea : TBSelectionBarItemDisposalLayers 
{
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  
  public static string OnDisposalAreaMessage  = "OnDisposalArea";
  /// <summary>
  /// Both messages are sent to the item with the area as the argument, and no receiver is required.
  /// </summary>
  public static string OffDisposalAreaMessage = "OffDisposalArea";
    
  /// <summary>
  /// Filled in Awake and emptied in OnDestroy; the static methods iterate over it.
  /// </summary>
  static List<TBSelectionBarItemDisposalArea> _areas = new List<TBSelectionBarItemDisposalArea>();
    
  
  [Header("Collider Area representing the disposal Area")]
  public Collider2D area;
  
  /// <summary>
  /// itemDestroyer must implement ITBSelectionBarItemDisposalDestroyer or be null, because the
  /// explicit cast in updateGameObjectDropped throws otherwise.
  /// </summary>
  [Header("Must be of type ITBSelectionBarItemDisposalDestroyer")]
  [Header("Object that will actually destroy the item, 'Destroy' is used if null")]
  public MonoBehaviour itemDestroyer;
  
  /// <summary>
  /// True when the collider is placed in the disposal camera's world, so disposal-layer items are
  /// tested where they are and world-layer items are remapped first; false reverses this.
  /// </summary>
  public bool areaLivesOnDisposalLayer = true;
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  void Awake()
  {
    if ( worldCamera == null )
      worldCamera = Camera.main;
    
    if ( disposalCamera == null )
      disposalCamera = Camera.main;
    
    // The guard prevents a double entry, so each area runs once per broadcast.
    if ( ! _areas.Contains( this ) )
      _areas.Add( this );
  } // method Awake
  
  void OnDestroy()
  {
    _areas.Remove( this );
  } // method OnDestroy
  // #endregion Unity Flow
  
  TBSelectionBarItemDisposalLayers layersForObject( GameObject obj )
  {
    // Copies this area's cameras into any that are unset on the item's component, so later calls
    // find them already filled.
    var tb = obj.GetComponent<TBSelectionBarItemDisposalLayers>();
    if ( tb == null )
    {
      tb = this;
    }
    else
    {
      if ( tb.worldCamera == null )
        tb.worldCamera = worldCamera;
      if ( tb.disposalCamera == null )
        tb.disposalCamera = disposalCamera;
    } // fi
    return tb;
  } // method layersForObject
  
  public static void movedGameObject( GameObject obj )
  {
    for ( int i = 0; i < _areas.Count; i++ )
    {
      _areas[ i ].updateGameObjectMoved( obj );
    } // for 
  } // method movedGameObject
  
  public static void droppedGameObject( GameObject obj )
  {
    bool deleted = false;
    // Stops at the first area that reports a deletion, so an item over several areas is handled
    // once.
    for ( int i = 0; ! deleted && i < _areas.Count; i++ )
    {
      deleted = _areas[ i ].updateGameObjectDropped( obj );
    } // for 
  } // method droppedGameObject
  
  protected bool updateGameObjectDropped( GameObject obj )
  {
    int layer = obj.layer;
    var tb = layersForObject( obj );
    // Only items that updateGameObjectMoved has already switched to the disposal layer can be
    // deleted.
    if ( layer == tb.disposalLayer )
    {
      Vector3 position;
      if ( areaLivesOnDisposalLayer )
        position = obj.transform.position;
      else
        position = mapPositionToNewCamera( obj.transform.position, tb.disposalCamera, tb.worldCamera );
      if ( area.OverlapPoint( position ) )
      {
        ITBSelectionBarItemDisposalDestroyer destroyer = ( ITBSelectionBarItemDisposalDestroyer )itemDestroyer;
        if ( destroyer != null )
        {
          // The destroyer decides; returning false lets the remaining areas try.
          return destroyer.deleteItem( obj );
        }
        else
        {
          Destroy( obj );
          return true;
        } // fi
      } // fi
    } // fi
    return false;
  } // method updateGameObjectDropped
  
  protected void updateGameObjectMoved( GameObject obj )
  {
    int layer = obj.layer;
    var tb = layersForObject( obj );
    if ( layer == tb.disposalLayer )
    {
      Vector3 position;
      if ( areaLivesOnDisposalLayer )
        position = obj.transform.position;
      else
        position = mapPositionToNewCamera( obj.transform.position, tb.disposalCamera, tb.worldCamera );
      
      // The item stays on the disposal layer while over any area, so moving between overlapping
      // areas does not flip its layer.
      if ( ! area.OverlapPoint( position ) && ! anyAreaContains( obj ) )
      {
        TBLayerUtils.setLayerRecursively( obj, tb.worldLayer );
        TBLayerUtils.setSortingLayerRecursively( obj, tb.worldSortingLayer );
        // Keeps the item at the same screen spot as it changes camera.
        obj.transform.position = mapPositionToNewCamera( obj.transform.position, tb.disposalCamera, tb.worldCamera );
        TBSelectionBarItem item = obj.GetComponent<TBSelectionBarItem>();
        if ( item != null )
        {
          // The tween id is tied to this transform; killing it first stops a scale tween still
          // running from the opposite switch.
          string key = obj.transform.Key( "disposalScale" );
          DOTween.Kill( key );
          obj.transform.DOScale( item.originalScale, 0.3f ).SetId( key );
        } // fi
        obj.SendMessage( OffDisposalAreaMessage, this, SendMessageOptions.DontRequireReceiver );
      } // fi
    }
    else if ( layer == tb.worldLayer )
    {
      Vector3 position;
      if ( areaLivesOnDisposalLayer )
        position = mapPositionToNewCamera( obj.transform.position, tb.worldCamera, tb.disposalCamera );
      else
        position = obj.transform.position;
      if ( area.OverlapPoint( position ) )
      {
        TBLayerUtils.setLayerRecursively( obj, tb.disposalLayer );
        TBLayerUtils.setSortingLayerRecursively( obj, tb.disposalSortingLayer );
        obj.transform.position = mapPositionToNewCamera( obj.transform.position, tb.worldCamera, tb.disposalCamera );
        TBSelectionBarItem item = obj.GetComponent<TBSelectionBarItem>();
        if ( item != null )
        {
          string key = obj.transform.Key( "disposalScale" );
          DOTween.Kill( key );
          obj.transform.DOScale( item.barScale, 0.3f ).SetId( key );
        } // fi
        obj.SendMessage( OnDisposalAreaMessage, this, SendMessageOptions.DontRequireReceiver );
      } // fi
    } // fi
  } // method updateGameObjectMoved
  
  static bool anyAreaContains( GameObject obj )
  {
    for ( int i = 0; i < _areas.Count; i++ )
    {
      var a = _areas[ i ];
      var t = a.layersForObject( obj );
      Vector3 p = a.areaLivesOnDisposalLayer ? obj.transform.position : a.mapPositionToNewCamera( obj.transform.position, t.disposalCamera, t.worldCamera );
      if ( a.area.OverlapPoint( p ) )
        return true;
    } // for
    return false;
  } // method anyAreaContains
  
  protected Vector3 mapPositionToNewCamera( Vector3 oldPos, Camera oldCam, Camera newCam )
  {
    // The viewport point keeps the screen position, and its z, the distance from the old camera,
    // is reused as the distance from the new camera.
    return newCam.ViewportToWorldPoint( oldCam.WorldToViewportPoint( oldPos ) );
  } // method mapPositionToNewCamera
  // #endregion Methods    
} // class TBSelectionBarItemDisposalArea
