/*
 * Resizes a TBTray's viewBounds relative to the camera whenever the orientation or camera changes.
 * It grows the tray's content bounds to at least that size and sets the branded line's row count
 * to cover the new height.
 */
using UnityEngine;
using Daltevio;

[RequireComponent(typeof(TBTray))]
public class TBTrayRelativeSize : TBRelativeSizing
{
	public PositionGrid brandedLine;

	private TBTray _tray;
	
	public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier)
	{
		updateCalculations();
	}
	
	public override void updateCameraChangedCalculations (TBCameraChangeNotifier notifier)
	{
		updateCalculations();
	}
	
	public override void updateCalculations ()
	{
		//get tray
		if (_tray == null)
			_tray = GetComponent<TBTray> ();

		//get camera extents
		Vector2 camExtents = new Vector2 ();
		// Full visible height and width; orthographicSize is half the height.
		camExtents.y = onCamera.orthographicSize * 2f;
		camExtents.x = onCamera.aspect * camExtents.y;

		//calculate tray new size based on camera extents
		Rect r = _tray.viewBounds;
		Vector2 size = r.size;
		if (!ignoreWidth)
		{
			// For example, a camera width of 10 with percent.x 0.5 and originalSize.x 2 gives 2.5;
			// offset is added afterward.
			size.x = (camExtents.x * percent.x) / originalSize.x;
		}
		if (!ignoreHeight)
		{
			size.y = (camExtents.y * percent.y) / originalSize.y;
		}

		//apply offset
		size += offset;

		//set
		r.size = size;
		_tray.viewBounds = r;

		Rect br = _tray.bounds;
		// Here bounds only grow to fit the view and are never shrunk.
		if (r.width > br.width)
			br.width = r.width;
		if (r.height > br.height)
			br.height = r.height;
		_tray.bounds = br;

		calculateBrandedLineSize ();
		sizeChange ();
	}

	private void calculateBrandedLineSize ()
	{
		if (brandedLine != null)
		{
			float height = _tray.viewBounds.size.y;
			Vector3 halfSize = TBMeasuring.worldBoundsOfRenderers (brandedLine.prefab).size;
			// One row more than needed to cover the height; a height of 10 with rows 3 tall gives
			// ceil(3.33) + 1 = 5.
			int rowCount = Mathf.CeilToInt(height / halfSize.y) + 1;
			brandedLine.setRowCount(rowCount);
		}
	}
}
