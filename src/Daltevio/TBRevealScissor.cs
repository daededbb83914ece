/*
 * Confines a second camera to a vertical strip of the screen and shifts it so the strip shows the
 * same world area the master camera shows there. The two-argument overload clamps and pixel-snaps
 * the edges before the parameterless one applies them and raises a static change event.
 */
using UnityEngine;
using Daltevio;

namespace Daltevio
{
	[RequireComponent (typeof(Camera))]
	public class TBRevealScissor : MonoBehaviour
	{
		public delegate void RevealScissorChangedEvent (TBRevealScissor scissor);
		public static event RevealScissorChangedEvent RevealScissorChanged;

		[Header ("Cameras")]
		public Camera masterCamera;
		public Camera slaveCamera;

		[Header ("Units are in percent of screen")]
		public float scissorLeft = 0;
		public float scissorRight = 1;

		public float screenLeft {
			get { return masterCamera.transform.position.x - masterCamera.orthographicSize * masterCamera.aspect; }
		}

		public float screenRight {
			get { return masterCamera.transform.position.x + masterCamera.orthographicSize * masterCamera.aspect; }
		}

		public void setScissor (float left, float right)
		{
			scissorLeft = Mathf.Clamp (left, 0, 1);
			// Right never ends up left of left, and both edges snap to whole pixels; e.g. 0.2504
			// on a 1000-pixel screen becomes 0.25.
			scissorRight = Mathf.Max (scissorLeft, Mathf.Clamp (right, 0, 1));
			scissorLeft = (float)Mathf.RoundToInt (scissorLeft * Screen.width) / (float)Screen.width;
			scissorRight = (float)Mathf.RoundToInt (scissorRight * Screen.width) / (float)Screen.width;
			setScissor ();
		}

		public void setScissor ()
		{
			slaveCamera.rect = new Rect (scissorLeft, 0, scissorRight - scissorLeft, 1);
			slaveCamera.orthographicSize = masterCamera.orthographicSize;
			Vector3 pos = masterCamera.transform.position;
			float orthoHalfW = masterCamera.orthographicSize * masterCamera.aspect;
			float widthFromRight = (1 - scissorRight) * orthoHalfW;
			float widthFromLeft = scissorLeft * orthoHalfW;
			// Net shift is half-width × (left + right − 1), the strip's centre; e.g. left 0, right
			// 0.5, half-width 8 moves 4 left.
			pos.x -= widthFromRight;
			pos.x += widthFromLeft;
			slaveCamera.transform.position = pos;
			if (RevealScissorChanged != null) {
				RevealScissorChanged (this);
			}
		}
	}
}
