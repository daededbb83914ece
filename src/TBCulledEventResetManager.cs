/*
 * In each physics step, finds Collider2Ds on culledLayer within the orthographic camera's view
 * rectangle, widened by padding. It calls resetCulledActions on the TBCulledEvent of each
 * collider's attached Rigidbody2D, so those objects can fire again once they leave view.
 */
using UnityEngine;

public class TBCulledEventResetManager : MonoBehaviour
{
	public Camera cullingCamera;
	public Vector2 padding;
	[Layer]
	public int culledLayer;

	/// <summary>
	/// Fixed buffer: at most 800 overlaps are handled per step, and OverlapAreaNonAlloc drops the
	/// rest.
	/// </summary>
	private Collider2D[] _results = new Collider2D[800];

	void FixedUpdate ()
	{
		//reset everything on the culled layer that is inside the camera view
		Vector2 extents = new Vector2 ();
		Vector2 center = cullingCamera.transform.position;
		extents.y = cullingCamera.orthographicSize;
		// Half-extents of the view; for example, orthographicSize 5 at aspect 16/9 gives about
		// 8.89 by 5.
		extents.x = cullingCamera.aspect * extents.y;

		// 1 << culledLayer turns the layer index into a single-bit mask.
		int count = Physics2D.OverlapAreaNonAlloc(center - extents - padding, center + extents + padding, _results, 1 << culledLayer);
		for (int i = 0; i < count; i++)
		{
			Rigidbody2D body = _results[i].attachedRigidbody;
			if (body == null)
				continue;
			TBCulledEvent culledEvent = body.GetComponent<TBCulledEvent>();
			if (culledEvent != null)
				culledEvent.resetCulledActions();
		}
	}
}
