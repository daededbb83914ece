/*
 * Resizes a TBSelectionBar's view rectangle to a fraction of what the orthographic camera shows
 * whenever orientation or camera changes, and grows the bar's content bounds to at least that
 * size.
 */
using UnityEngine;

using Daltevio;


[RequireComponent( typeof( TBSelectionBar ) )]
public class TBSelectionBarRelativeSize : TBRelativeSizing 
{
  // #region Const
  
  // #endregion Const
    
  // #region Members 
  TBSelectionBar _selectionBar;
  
  // #endregion Members
    
  // #region Methods
  
  // #region Unity Flow
  // #endregion Unity Flow
  
  // #region TBRelativeSizing
  public override void updateOrientationChangedCalculations( TBOrientationChangeNotifier notifier )
  {
    updateCalculations();
  } // method updateOrientationChangedCalculations
  
  public override void updateCameraChangedCalculations( TBCameraChangeNotifier notifier )
  {
    updateCalculations();
  } // method updateCameraChangedCalculations
  
  public override void updateCalculations()
  {
    // Fetched on first use.
    if ( _selectionBar == null )
      _selectionBar = GetComponent<TBSelectionBar>();
    Vector2 orthoSize = new Vector2();
    Rect boundRect = _selectionBar.viewBounds;
    Vector2 rectSize = boundRect.size;

    // Example: orthographicSize 5 and aspect 1.5 give a view 10 high and 15 wide; with percent.x
    // 0.5 and originalSize.x 1, the width becomes 7.5.
    orthoSize.y = onCamera.orthographicSize * 2;
    orthoSize.x = onCamera.aspect * orthoSize.y;
    
    orthoSize += offset;
    
    // independently scale
    if ( !ignoreWidth )
      rectSize.x = ( orthoSize.x * percent.x ) / originalSize.x;
      
    if ( !ignoreHeight )
      rectSize.y = ( orthoSize.y * percent.y ) / originalSize.y;
    
    // Rect.size keeps x and y, so the rectangle's min corner stays in place.
    boundRect.size = rectSize;
    _selectionBar.viewBounds = boundRect;
    // The content bounds never end up smaller than the view.
    var tmp = _selectionBar.bounds;
    if ( boundRect.width > tmp.width )
      tmp.width = boundRect.width;
    if ( boundRect.height > tmp.height )
      tmp.height = boundRect.height;
    _selectionBar.bounds = tmp;
    sizeChange();
  } // method updateCalculations
  // #endregion TBRelativeSizing
  
  // #endregion Methods    
} // class TBSelectionBarRelativeSize
