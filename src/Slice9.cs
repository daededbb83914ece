/*
 * Builds resizable elements from separate corner, edge and fill objects: a subclass reads the
 * positions of its anchor pieces, works out where the rest go, and stretches the middle pieces
 * through localScale to fill the gaps. Piece sizes come from sizeOfGameObject, which tries a
 * sprite, then a mesh, then any renderer, then defaultObjectSize. Each override of
 * calculateScalesAndPositions ends by calling the base version, which raises SliceResized once the
 * layout is finished. alignObjectsToMatch keeps anchors in line when one piece moves, and
 * setBounds drives the nine-piece layout from a Bounds.
 */
using UnityEngine;




/// <summary>
/// manages a 3x3 set of squares for scaling purposes. It tries to be smart about what components it needs for scaling purposes.
/// You can just have sprites or sprites + meshes.
/// </summary>
public class SliceBase : MonoBehaviour
{
	/// <summary>
	/// Raised at the end of a layout pass, after the pieces have their final positions and scales.
	/// </summary>
	public event SliceResizedEvent SliceResized;
	public delegate void SliceResizedEvent( SliceBase slice );

	public Vector3 defaultObjectSize = Vector3.one; // fallback if size cant be found
	public Color handleColor = Color.white;
	public float handleSize = 0.3f;



	/// <summary>
	/// Base returns null; subclasses return their piece fields in a fixed order, including any that
	/// are unassigned.
	/// </summary>
	public virtual GameObject[] allPieces()
	{
		return null;
	}


	public virtual void alignObjectsToMatch( GameObject obj )
	{ }


	public virtual void calculateScalesAndPositions()
	{
		if( SliceResized != null )
			SliceResized( this );
	}


	// centerpiece
	public virtual Bounds bounds()
	{
		return new Bounds();
	}


	protected Vector3 sizeOfGameObject( GameObject obj )
	{
		if( obj != null )
		{
			// check for a Sprite
			var spriteRenderer = obj.GetComponentInChildren<SpriteRenderer>();
			// Sprite and mesh bounds are in local units and ignore the object's scale, so they
			// give the unscaled size that the scale math divides by.
			if( spriteRenderer != null && spriteRenderer.sprite != null )
				return spriteRenderer.sprite.bounds.size;

			// check for a Mesh
			var meshfilter = obj.GetComponentInChildren<MeshFilter>();
			if( meshfilter != null && meshfilter.sharedMesh != null )
				return meshfilter.sharedMesh.bounds.size;

			var rend = obj.GetComponentInChildren<Renderer>();
			if( rend != null )
			{
				// Renderer bounds are world-space and include scale, so dividing by localScale
				// recovers an approximate unscaled size; a parent's scale is not removed.
				var scale = rend.bounds.size;
				var objectScale = obj.transform.localScale;
				scale.x /= objectScale.x;
				scale.y /= objectScale.y;
				scale.z /= objectScale.z;
				return scale;
			}
		}

		return defaultObjectSize;
	}


	protected bool gameObjectHasRenderer( GameObject obj )
	{
		if( obj != null )
			return obj.GetComponentInChildren<Renderer>() != null;

		return false;
	}

}






/// <summary>
/// handles the releationship between 9 sprites to make a resizable UI element
/// </summary>
public class Slice9 : SliceBase
{
	public GameObject topLeft;
	public GameObject topRight;
	public GameObject left;
	public GameObject right;
	public GameObject bottomLeft;
	public GameObject bottomRight;
	public GameObject top;
	public GameObject bottom;
	public GameObject fill;


	public override GameObject[] allPieces()
	{
		var x = new GameObject[]
		{
			topLeft,
			topRight,
			left,
			right,
			bottomLeft,
			bottomRight,
			top,
			bottom,
			fill
		};
		return x;
	}


	void alignBottomLeftToMatchX( GameObject obj )
	{
		var pos = bottomLeft.transform.localPosition;
		pos.x = obj.transform.localPosition.x;
		bottomLeft.transform.localPosition = pos;
	}


	void alignTopLeftToMatchX( GameObject obj )
	{
		var pos = topLeft.transform.localPosition;
		pos.x = obj.transform.localPosition.x;
		topLeft.transform.localPosition = pos;
	}


	void alignTopLeftToMatchY( GameObject obj )
	{
		var pos = topLeft.transform.localPosition;
		pos.y = obj.transform.localPosition.y;
		topLeft.transform.localPosition = pos;
	}


	void alignBottomLeftToMatchY( GameObject obj )
	{
		var pos = bottomLeft.transform.localPosition;
		pos.y = obj.transform.localPosition.y;
		bottomLeft.transform.localPosition = pos;
	}


	void alignTopRightToMatchX( GameObject obj )
	{
		var pos = topRight.transform.localPosition;
		pos.x = obj.transform.localPosition.x;
		topRight.transform.localPosition = pos;
	}


	void alignTopRightToMatchY( GameObject obj )
	{
		var pos = topRight.transform.localPosition;
		pos.y = obj.transform.localPosition.y;
		topRight.transform.localPosition = pos;
	}


	void alignBottomRightToMatchX( GameObject obj )
	{
		var pos = bottomRight.transform.localPosition;
		pos.x = obj.transform.localPosition.x;
		bottomRight.transform.localPosition = pos;
	}


	void alignBottomRightToMatchY( GameObject obj )
	{
		var pos = bottomRight.transform.localPosition;
		pos.y = obj.transform.localPosition.y;
		bottomRight.transform.localPosition = pos;
	}


	/// <summary>
	/// Copies the moved piece's x or y onto the corners sharing that edge: dragging left moves
	/// bottomLeft's x, dragging topLeft moves bottomLeft's x and topRight's y. Edges, topLeft and
	/// bottomRight feed the topRight and bottomLeft anchors; those anchors feed topLeft and
	/// bottomRight. Any other object changes nothing.
	/// </summary>
	public override void alignObjectsToMatch( GameObject obj )
	{
		if( obj == left )
		{
			alignBottomLeftToMatchX( obj );
		}
		else if( obj == right )
		{
			alignTopRightToMatchX( obj );
		}
		else if( obj == top )
		{
			alignTopRightToMatchY( obj );
		}
		else if( obj == bottom )
		{
			alignBottomLeftToMatchY( obj );
		}
		else if( obj == topLeft )
		{
			alignBottomLeftToMatchX( obj );
			alignTopRightToMatchY( obj );
		}
		else if( obj == bottomRight )
		{
			alignTopRightToMatchX( obj );
			alignBottomLeftToMatchY( obj );
		}
		else if( obj == bottomLeft )
		{
			alignTopLeftToMatchX( obj );
			alignBottomRightToMatchY( obj );
		}
		else if( obj == topRight )
		{
			alignBottomRightToMatchX( obj );
			alignTopLeftToMatchY( obj );
		}
	}


  // centerpiece
  public override Bounds bounds()
  {
    // Center averages the left and right edge pieces; size is the world-space vector from
    // bottomLeft's pivot to topRight's.
    var center = ( left.transform.position + right.transform.position ) / 2.0f;
    var size = topRight.transform.position - bottomLeft.transform.position;
    return new Bounds( center, size );
  }


  /// <summary>
  /// sets the size of the Slice9 Sprite using a Bounds rect. Slice9 is setup with the bounds in mind so transform.position MUST match the center of the Bounds.
  /// </summary>
  /// <param name="bounds">Bounds.</param>
  public void setBounds( Bounds bounds )
  {
    // The two anchors are set first, in world space, and each alignment spreads its coordinates to
    // the derived corners before the full layout pass repositions everything else.
    topRight.transform.position = bounds.max;
    alignObjectsToMatch( topRight );
    bottomLeft.transform.position = bounds.min;
    alignObjectsToMatch( bottomLeft );
    calculateScalesAndPositions();
  }


	public override void calculateScalesAndPositions()
	{
		float distance = 0f;
		var scaleX = 1f;
		var scaleY = 1f;
		
		// Unscaled corner sizes; the math treats each corner's pivot as its outer corner, so its
		// inner edge lies one size inward.
		var topRightSize = sizeOfGameObject( topRight );
		var bottomRightSize = sizeOfGameObject( bottomRight );
		var topLeftSize = sizeOfGameObject( topLeft );
		var bottomLeftSize = sizeOfGameObject( bottomLeft );
		
		// cache our outer points since we should modify them here and set new positions. We also never alter the position of the topRight and bottomLeft corners so these should always be good references
		var bottomLeftPos = bottomLeft.transform.localPosition;
		var topRightPos = topRight.transform.localPosition;
		
		// TOP LEFT
		// reposition it to the left bounds (x) and top (y)
		var topLeftPos = topLeft.transform.localPosition;
		// topLeft and bottomRight are rebuilt from the two anchors here, so only topRight and
		// bottomLeft decide the element's extent.
		topLeftPos.x = bottomLeftPos.x;
		topLeftPos.y = topRightPos.y;
		topLeft.transform.localPosition = topLeftPos;
		
		// BOTTOM RIGHT
		var bottomRightPos = bottomRight.transform.localPosition;
		bottomRightPos.x = topRightPos.x;
		bottomRightPos.y = bottomLeftPos.y;
		bottomRight.transform.localPosition = bottomRightPos;
		
		// TOP
		var tempPos = topLeftPos + topRightPos;
		// Midpoint of the gap between the top corners' inner edges: topLeft at x=0 size 2 and
		// topRight at x=10 size 1 give (0+10+2-1)/2 = 5.5, halfway between 2 and 9. Both y values
		// are equal, so y stays the shared top.
		tempPos.x += topLeftSize.x;
		tempPos.x -= topRightSize.x;
		top.transform.localPosition = tempPos * 0.5f;

		// LEFT
		tempPos = topLeftPos + bottomLeftPos;
		// Same idea vertically: the top corner's inner edge is size.y below it, the bottom
		// corner's is size.y above.
		tempPos.y -= topLeftSize.y;
		tempPos.y += bottomLeftSize.y;
		left.transform.localPosition = tempPos * 0.5f;

		// BOTTOM
		tempPos = bottomLeftPos + bottomRightPos;
		tempPos.x += bottomLeftSize.x;
		tempPos.x -= bottomRightSize.x;
		bottom.transform.localPosition = tempPos * 0.5f;

		// RIGHT
		tempPos = topRightPos + bottomRightPos;
		tempPos.y -= topRightSize.y;
		tempPos.y += bottomRightSize.y;
		right.transform.localPosition = tempPos * 0.5f;

		// now adjust all the points and use those for scale and placement calculations
		topLeftPos.x += topLeftSize.x;
		bottomLeftPos.x += bottomLeftSize.x;
		topRightPos.x -= topRightSize.x;
		bottomRightPos.x -= bottomRightSize.x;
		topLeftPos.y -= topLeftSize.y;
		topRightPos.y -= topRightSize.y;
		bottomLeftPos.y += bottomLeftSize.y;
		bottomRightPos.y += bottomRightSize.y;

		// FILL
		if( fill != null )
		{
			tempPos = ( topLeftPos + topRightPos ) * 0.5f;
			var tempPos2 = ( topLeftPos + bottomLeftPos ) * 0.5f;
			// x comes from the top corners and y from the left corners; the Vector2 converts to a
			// Vector3 with z of 0.
			fill.transform.localPosition = new Vector2( tempPos.x, tempPos2.y );
		}

		// scales
		// TOP
		if( top != null )
		{
			distance = topRightPos.x - topLeftPos.x;
			// Scale is the inner gap divided by the piece's unscaled width, so in the example
			// above a gap of 7 with a top piece 1 wide gives scaleX 7.
			scaleX = distance / sizeOfGameObject( top ).x;

			var localScale = top.transform.localScale;
			localScale.x = scaleX;
			top.transform.localScale = localScale;
		}

		// LEFT
		if( left != null )
		{
			distance = topLeftPos.y - bottomLeftPos.y;
			scaleY = distance / sizeOfGameObject( left ).y;

			var localScale = left.transform.localScale;
			localScale.y = scaleY;
			left.transform.localScale = localScale;
		}

		// FILL
		if( fill != null )
		{
			distance = topRightPos.x - topLeftPos.x;
			scaleX = distance / sizeOfGameObject( fill ).x;

			// Height is measured between the right-hand inner corners.
			distance = topRightPos.y - bottomRightPos.y;
			scaleY = distance / sizeOfGameObject( fill ).y;

			var scale = new Vector3( scaleX, scaleY, 1 );
			fill.transform.localScale = scale;
		}

		// BOTTOM
		if( bottom != null )
		{
			distance = bottomRightPos.x - bottomLeftPos.x;
			scaleX = distance / sizeOfGameObject( bottom ).x;

			var localScale = bottom.transform.localScale;
			localScale.x = scaleX;
			bottom.transform.localScale = localScale;
		}

		// RIGHT
		if( right != null )
		{
			distance = topRightPos.y - bottomRightPos.y;
			scaleY = distance / sizeOfGameObject( right ).y;

			var localScale = right.transform.localScale;
			localScale.y = scaleY;
			right.transform.localScale = localScale;
		}

		// Called last so SliceResized fires only after every piece is placed and scaled.
		base.calculateScalesAndPositions();
	}

}






/// <summary>
/// manages a set of 3 sprites to make a resizable UI element
/// </summary>
public class Slice3Horizontal : SliceBase
{
	public GameObject left;
	public GameObject right;
	public GameObject fill;


	public override GameObject[] allPieces()
	{
		GameObject[] x = { left, fill, right };
		return x;
	}
	
	
	/// <summary>
	/// Keeps both ends at the same height by copying the moved end's y to the other; x is left free
	/// so the width can change.
	/// </summary>
	public override void alignObjectsToMatch( GameObject obj )
	{
		if( obj == left )
		{
			var pos = right.transform.localPosition;
			pos.y = obj.transform.localPosition.y;
			right.transform.localPosition = pos;
		}
		else if( obj == right )
		{
			var pos = left.transform.localPosition;
			pos.y = obj.transform.localPosition.y;
			left.transform.localPosition = pos;
		}
	}


  // centerpiece
  public override Bounds bounds()
  {
    // Uses the two end pivots only, so the size is the distance between pivots, not the drawn
    // width.
    var center = ( right.transform.position + left.transform.position ) / 2.0f;
    var size = right.transform.position - left.transform.position;
    return new Bounds( center, size );
  }


	public override void calculateScalesAndPositions()
	{
		float distance = 0f;
		var scaleX = 1f;

		var leftSize = sizeOfGameObject( left );
		var rightSize = sizeOfGameObject( right );

		// cache our outer points
		var leftPos = left.transform.localPosition;
		var rightPos = right.transform.localPosition;

		// now adjust all the points and use those for scale and placement calculations
		leftPos.x += leftSize.x;
		rightPos.x -= rightSize.x;

		// FILL
		var tempPos = ( leftPos + rightPos ) * 0.5f;
		// The fill is repositioned even without a renderer; only the scale step needs one.
		fill.transform.localPosition = tempPos;
		if( gameObjectHasRenderer( fill ) )
		{
			// Measured left minus right, so it is negative in the usual layout and the Abs below
			// makes it positive: ends at x=0 and x=10, each 1 wide, give inner edges 1 and 9,
			// distance -8, and a fill 2 wide gets scale.x 4.
			distance = leftPos.x - rightPos.x;
			scaleX = distance / sizeOfGameObject( fill ).x;

			var scale = fill.transform.localScale;
			scale.x = Mathf.Abs( scaleX );
			fill.transform.localScale = scale;
		}

		base.calculateScalesAndPositions();
	}
}






/// <summary>
/// manages a set of 3 sprites to make a resizable UI element
/// </summary>
public class Slice3Vertical : SliceBase
{
	public GameObject top;
	public GameObject bottom;
	public GameObject fill;


	public override GameObject[] allPieces()
	{
		GameObject[] x = { top, fill, bottom };
		return x;
	}
	
	
	/// <summary>
	/// Mirror of the horizontal case: keeps both ends in one column by copying x.
	/// </summary>
	public override void alignObjectsToMatch( GameObject obj )
	{
		if( obj == top )
		{
			var pos = bottom.transform.localPosition;
			pos.x = obj.transform.localPosition.x;
			bottom.transform.localPosition = pos;
		}
		else if( obj == bottom )
		{
			var pos = top.transform.localPosition;
			pos.x = obj.transform.localPosition.x;
			top.transform.localPosition = pos;
		}
	}


  // centerpiece
  public override Bounds bounds()
  {
    var center = ( top.transform.position + bottom.transform.position ) / 2.0f;
    var size = top.transform.position - bottom.transform.position;
    return new Bounds( center, size );
  }


	public override void calculateScalesAndPositions()
	{
		float distance = 0f;
		var scaleY = 1f;

		var topSize = sizeOfGameObject( top );
		var bottomSize = sizeOfGameObject( bottom );

		// cache our outer points
		var bottomPos = bottom.transform.localPosition;
		var topPos = top.transform.localPosition;

		// now adjust all the points and use those for scale and placement calculations
		bottomPos.y += bottomSize.y;
		topPos.y -= topSize.y;

		// FILL
		var tempPos = ( topPos + bottomPos ) * 0.5f;
		fill.transform.localPosition = tempPos;
		if( gameObjectHasRenderer( fill ) )
		{
			// Top minus bottom is positive when top is above bottom; no Abs is applied here, so an
			// inverted pair gives a negative scale that flips the fill.
			distance = topPos.y - bottomPos.y;
			scaleY = distance / sizeOfGameObject( fill ).y;

			var scale = fill.transform.localScale;
			scale.y = scaleY;
			fill.transform.localScale = scale;
		}

		base.calculateScalesAndPositions();
	}
}
