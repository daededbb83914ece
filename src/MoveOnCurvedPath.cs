/*
 * Each moveOnce call spawns a prefab at startPos and moves it along the path's curve over several
 * frames. The coroutine advances t from 0 to 1 at speed per second. On each frame it places the
 * object at the curve point mapped to world space and turns it to the curve velocity's angle. The
 * object is destroyed one frame after it arrives. The path's scale follows the last scale reported
 * by InverseScaleByCamera.
 */
using UnityEngine;
using System.Collections;

public class MoveOnCurvedPath : MonoBehaviour
{
	public SCR_Path path;
	public GameObject prefab;
	public float speed;
	public Transform startPos;
    public InverseScaleByCamera inverseScale;
    private Vector3 _refScale;

    public void OnEnable()
    {
        inverseScale.TransformChanged += HandleInverseScaleTransformChanged;
    }
    public void OnDisable()
    {
        inverseScale.TransformChanged -= HandleInverseScaleTransformChanged;
    }
    void HandleInverseScaleTransformChanged(Vector3 newScale, Vector3 newPosition)
    {
        _refScale = newScale;
    }

	public void moveOnce()
	{
		StartCoroutine(moveSequence());
	}
	private IEnumerator moveSequence()
	{
        // The curve is mapped through the path's localToWorldMatrix, so the reported scale must be
        // applied before sampling.
        if (_refScale != path.gameObject.transform.localScale)
            path.gameObject.transform.localScale = _refScale;

		GameObject p = Instantiate(prefab, startPos.position, Quaternion.identity) as GameObject;
        TrailRenderer renderer = p.GetComponent<TrailRenderer>();
        if (renderer != null)
        {
            // Draws the trail on the Foreground layer at a high sorting order, so it stays above
            // other sprites on that layer.
            renderer.sortingLayerName = "Foreground";
            renderer.sortingOrder = 2000;
        }

		float t = 0f;
		while(t < 1f)
		{
			// With speed 0.5 the trip lasts about 2 seconds; the clamp makes the last sample land
			// exactly at t = 1.
			t += Time.deltaTime * speed;
			t = Mathf.Clamp01 (t);
			p.transform.position = path.transform.localToWorldMatrix.MultiplyPoint(path.Curve.Interpolate(t));
			p.transform.eulerAngles = new Vector3(0, 0, path.Curve.Velocity(t).Angle());
			yield return new WaitForEndOfFrame();
		}
        // Waits one more frame so the final position at t = 1 is rendered before the object is
        // destroyed.
        yield return new WaitForEndOfFrame();
		Destroy(p.gameObject);
	}
}
