/*
 * Keeps an object's local scale, and optionally its position, proportional to an orthographic
 * camera's size relative to baseCameraSize. Awake records the starting transform as the base, so
 * each recalculation multiplies from it instead of compounding. It recalculates when enabled and
 * whenever the global camera-change notification names the same camera. After each recalculation
 * it raises TransformChanged and scaleChanged.
 */
using UnityEngine;
using UnityEngine.Events;


using Daltevio;

/// <summary>
/// Script that scales and positions object using the camera's scale.
/// </summary>
public class InverseScaleByCamera : MonoBehaviour
{
	public delegate void InverseScaleTransformChanged(Vector3 newScale, Vector3 newPosition);

	public Camera onCamera;
	public float baseCameraSize = 8;
	public bool invertInversion;

	[Header("Affect scale")]
	public bool scaleX = true;
	public bool scaleY = true;
	public bool scaleZ = true;

	[Header("Affect positioning")]
	public bool posX;
	public bool posY;
	public bool posZ;

	[Header("Event")]
	public UnityEvent scaleChanged;

	/// <summary>
	/// Ratio of the camera size to baseCameraSize, or its reciprocal when invertInversion is set;
	/// it is 1 until the first calculation.
	/// </summary>
	private float _invertedScale;
	/// <summary>
	/// World-scale inverted from camera position/orientation
	/// </summary>
	public float invertedScale {
		get {
			return _invertedScale;
		}
	}

	private Vector3 _baseScale;
	private Vector3 _basePosition;

	public InverseScaleTransformChanged TransformChanged;

	void Awake()
	{
		_baseScale = transform.localScale;
		_basePosition = transform.localPosition;

		_invertedScale = 1;
		if (onCamera == null) {
			onCamera = Camera.main;
		}
	}
 
 	void OnEnable()
 	{
		TBCameraChangeNotifier.CameraChangedGlobal += TBCameraChangeNotifier_CameraChangedGlobal;
		calculateTransform();
	}

	void OnDisable()
	{
 		TBCameraChangeNotifier.CameraChangedGlobal -= TBCameraChangeNotifier_CameraChangedGlobal;
	}

	void TBCameraChangeNotifier_CameraChangedGlobal (TBCameraChangeNotifier notifier)
	{
		if (onCamera == notifier.onCamera) {
			calculateTransform();
		}
	}

	private void calculateTransform()
	{
		if (invertInversion) {
			_invertedScale = (baseCameraSize / onCamera.orthographicSize);
		} else {
			// Example: an orthographicSize of 16 with a base of 8 gives 2, which doubles the base
			// scale.
			_invertedScale = (onCamera.orthographicSize / baseCameraSize); // Inverse: so we know how much to adjust by.
		}

		Vector3 v = _baseScale * _invertedScale;

		if (scaleX) {
			transform.SetLocalScaleX(v.x);
		}

		if (scaleY) {
			transform.SetLocalScaleY(v.y);
		}

		if (scaleZ) {
			transform.SetLocalScaleZ(v.z);
		}
		
		// Position scales from the base position, so an offset from the parent origin grows or
		// shrinks with the camera.
		Vector3 posV = _basePosition * _invertedScale;

		if (posX) {
			transform.SetLocalPositionX(posV.x);
		}

		if (posY) {
			transform.SetLocalPositionY(posV.y);
		}

		if (posZ) {
			transform.SetLocalPositionZ(posV.z);
		}
	
		if (TransformChanged != null) {
			TransformChanged(transform.localScale, transform.localPosition);
		}

		if (scaleChanged != null) {
			scaleChanged.Invoke();
		}
	}
}
