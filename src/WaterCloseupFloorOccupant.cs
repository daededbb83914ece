/*
 * Lets the player drag this object's parent with a pan gesture. While panning, the collider and
 * physics are off and Update eases the parent toward a point above the finger. On release, a
 * parent within .1 of the pipes' x is pushed .11 further to the side it was on, then physics
 * resumes.
 */
using UnityEngine;
using TouchScript.Gestures.Simple;

public class WaterCloseupFloorOccupant : MonoBehaviour
{
	private const float PanSpeed = 20f;
	
	public Rigidbody2D body;
	public Collider2D collider;
	
	private Vector3 _lastPanPos;
	private bool _panning;
	private Vector3 _offsetAboveFinger = Vector3.zero;
	private float _pipesXPos = -2.107f;
	
	void Awake()
	{
		_offsetAboveFinger = new Vector3(0, Camera.main.orthographicSize / 10, 0);
	}
	
	public void OnPanStart(SimplePanGesture gesture)
	{
		_panning = true;
		collider.enabled = false;
		body.isKinematic = true;
	}
	
	public void OnPanComplete(SimplePanGesture gesture)
	{
		var diffX = transform.parent.position.x - _pipesXPos;
		
		if (Mathf.Abs(diffX) < .1f)
		{
			transform.parent.position = transform.parent.position.SetX(transform.parent.position.x + Mathf.Sign(diffX) * .11f);
		}
		
		_panning = false;
		collider.enabled = true;
		body.isKinematic = false;
	}
	
	public void OnPan(SimplePanGesture gesture)
	{
		_lastPanPos = gesture.WorldTransformCenter;
	}
	
	void Update()
	{
		if (_panning)
		{
			// The lerp factor is 20 × deltaTime, about .33 per frame at 60 fps.
			transform.parent.position = Vector3.Lerp(transform.parent.position, _lastPanPos + _offsetAboveFinger, PanSpeed * Time.deltaTime);
		}
	}
}
