/*
 * Periodically triggers a hazard while the building layer whose index equals targetActiveLayer is
 * enabled. Each interval is drawn at random from intervalRange, scaled by hazardIntervalScalar
 * evaluated at floorCount / maxFloorCount. Update adds frame time until the interval is reached,
 * then calls triggerHazard and draws a new interval. timeTillNextHazard exposes the seconds
 * remaining. Subclasses supply the actual hazard by overriding triggerHazard.
 */
using UnityEngine;

public class HazardController : MonoBehaviour {

	[StateUUIDAttribute]
	public int targetActiveLayer;
	[Header("Scalar applied on intervals in relation to floor count")]
	public AnimationCurve hazardIntervalScalar;

	public Vector2 intervalRange = new Vector2 (40f, 100f);
	/// <summary>
	/// Both bounds start at 60, so until calculateInterval has run, the first interval drawn in
	/// Start is exactly 60 seconds.
	/// </summary>
	private float minIntervalInSeconds = 60f;
	private float maxIntervalInSeconds = 60f;
	[HideInInspector]
	public float timeTillNextHazard;

	protected bool _isControllerEnabled = false; // bool to toggle if tower observer
	private float _timer = 0f;									// timer
	private float _currentInterval;
	private bool _hasTriggeredHazard = false;
	private int _currentFloorCount = 0;

	#region event registration
	public virtual void OnEnable() {
		BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
	}

	void BuildingGenerator_BuildingGeneratorFloorRemoved (BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		calculateInterval (buildingGenerator.floorCount);
	}

	void BuildingGenerator_BuildingGeneratorFloorAdded (BuildingGenerator buildingGenerator, SingleFloor singleFloor)
	{
		calculateInterval (buildingGenerator.floorCount);
	}

	public virtual void OnDisable() {
		BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
	}
	#endregion

	void calculateInterval (int floorCount)
	{
		// Example: 10 floors of a 40-floor maximum gives 0.25; if the curve returns 0.5 there, the
		// default range 40..100 becomes 20..50 seconds.
		float floorNumber01 = (float)floorCount / (float)BuildingGenerator.sharedInstance.maxFloorCount;
		float scalar = hazardIntervalScalar.Evaluate (floorNumber01);
		minIntervalInSeconds = intervalRange.x * scalar;
		maxIntervalInSeconds = intervalRange.y * scalar;
		_currentInterval = Random.Range (minIntervalInSeconds, maxIntervalInSeconds);
		// Stored so resetTimer can redraw the interval without reading the floor count again.
		_currentFloorCount = floorCount;
	}


	/// <summary>
	/// Resets the timer to half a second before calling calculateInterval AFTER new floor is added. Notice floorCount not recalculated
	/// </summary>
	public void resetTimer() {
		_timer = 0.5f;
		calculateInterval (_currentFloorCount);
	}

	#region Layer handling
	protected virtual void HandleLayerEnabled (int stateIndex)
	{
		// Switching to another layer stops counting but keeps _timer, so counting resumes from the
		// same point when this layer returns.
		_isControllerEnabled = stateIndex == targetActiveLayer ? true : false; // if this layer is active...allow custom click handling
		if (stateIndex == targetActiveLayer) {
			calculateInterval (BuildingGenerator.sharedInstance.floorCount);
		}
	}
	#endregion

	public virtual void Update()
	{
		if (_isControllerEnabled) {
			if (_timer < _currentInterval) {
				_timer += Time.deltaTime;
				_hasTriggeredHazard = false;
			} else {
			
				// Resetting to zero means the next frame counts again and clears the flag, so
				// triggerHazard runs once per elapsed interval.
				_timer = 0;
				if (!_hasTriggeredHazard) {
					triggerHazard ();
					calculateInterval (BuildingGenerator.sharedInstance.floorCount);
					_hasTriggeredHazard = true;
				}
			}

			timeTillNextHazard = _currentInterval - _timer;
		}
	}

	// override how this hazard should be triggered. Defaults to not actually trigger a hazard
	protected virtual void triggerHazard() {

	}

	#region Override
	/// <summary>
	/// If HandleLayerEnabled ran before Start, this draw replaces the floor-scaled interval with
	/// one drawn from the current bounds.
	/// </summary>
	public virtual void Start () {
		_currentInterval = Random.Range (minIntervalInSeconds, maxIntervalInSeconds);
	}
	#endregion
}
