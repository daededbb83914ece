/*
 * Recomputes the inherited relative scale whenever the linked camera-size component raises its
 * change event. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using Daltevio;

namespace Daltevio
{
	public class TBRelativeSizingAfterCameraResize : TBRelativeSizing
	{
		public TBRelativeCameraOrthoSizeRelativeWidth cameraRelativeSize;

		protected override void Awake ()
		{
			base.Awake ();
			cameraRelativeSize.CameraSizeChanged += HandleCameraSizeChangedEvent;
		}

		void HandleCameraSizeChangedEvent ()
		{
			updateCalculations ();
		}

		void OnDestroy ()
		{
			cameraRelativeSize.CameraSizeChanged -= HandleCameraSizeChangedEvent;
		}

		protected override Vector3 CalculateScale ()
		{
			Vector2 size = new Vector2 ();
			Vector3 scale = transform.localScale;
			size.y = onCamera.orthographicSize * 2;
			// Width comes from the screen's pixel ratio rather than the camera's aspect; e.g.
			// ortho size 5 on 1920×1080 gives 10 high and about 17.78 wide.
			size.x = (float)Screen.width / (float)Screen.height * size.y;
			if (!ignoreWidth) {
				scale.x = size.x * percent.x / originalSize.x;
			}
			if (!ignoreHeight) {
				scale.y = size.y * percent.y / originalSize.y;
			}
			scale += (Vector3)offset;
			return scale;
		}
	}
}
