/*
 * Sizes the sibling collection view's viewBounds to a fraction of the camera view whenever an
 * orientation or camera change is reported. The height is twice orthographicSize and the width is
 * aspect times height, plus offset; each axis that isn't ignored becomes that size times percent
 * over originalSize. For example, size 5 and aspect 1.5 give 15 by 10.
 */
using UnityEngine;
using Daltevio;

[RequireComponent(typeof(TBCollectionView))]
public class TBCollectionViewRelativeSize : TBRelativeSizing {
	TBCollectionView _collectionView;

	#region implemented abstract members of TBRelativeSizing
	public override void updateOrientationChangedCalculations (TBOrientationChangeNotifier notifier) {
		updateCalculations();
	}
	public override void updateCameraChangedCalculations (TBCameraChangeNotifier notifier) {
		updateCalculations();
	}
	#endregion

	public void updateCalculations () {
		if (_collectionView == null) {
			_collectionView = GetComponent<TBCollectionView>();
		}

		Vector2 normalizedScreenSize;
		Rect viewBounds = _collectionView.viewBounds;
		Vector2 size = viewBounds.size;

		normalizedScreenSize.y = onCamera.orthographicSize*2;
		normalizedScreenSize.x = onCamera.aspect * normalizedScreenSize.y;

		normalizedScreenSize += offset;

		if (!ignoreWidth) {
			size.x = normalizedScreenSize.x * percent.x / originalSize.x;
		}
		if (!ignoreHeight) {
			size.y = normalizedScreenSize.y * percent.y / originalSize.y;
		}
		// Rect is a struct, so the edited copy has to be assigned back.
		viewBounds.size = size;
		_collectionView.viewBounds = viewBounds;

		sizeChange();
	}
}
