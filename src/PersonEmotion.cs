/*
 * Tracks one named emotion level for a person. Other code queues changes with addEmotion. Each
 * FixedUpdate drifts the level toward restingValue, applies the queued amount, clamps the level to
 * minValue and maxValue, checks thresholds and copies the level to the animator float named by
 * emotionName.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Person))]
public class PersonEmotion : MonoBehaviour {

	public string emotionName;
	
	public float emotionLevel {
		get {
			return _emotionLevel;
		}
	}
	public Animator animator { get; set; }
	[ReadOnly]
	public float _emotionLevel;

	[Header("Whether or not we need animation")]
	public bool hasAnimation;

	[Header ("Resting Value Options")]
	public float restingValue = 0.5f;
	public float towardsRestingRate = 0.05f;

	[Header ("Thresholds Values")]
	public float minValue;
	public float maxValue = 1.0f;

	public List<EmotionThreshold> thresholds = new List<EmotionThreshold>();

	// Intenal private props

	private Person _person;
	private int _animatorFloatId;
	private float _add;

	void Awake() {
		_emotionLevel = restingValue;
		_animatorFloatId = Animator.StringToHash (emotionName);
		_person = GetComponent<Person> ();
	}

	public void addEmotion(float add) {
		_add += add;
	}

	public void resetToResting() {
		// Replaces pending additions so the next step lands on restingValue plus that step's small
		// drift.
		_add = -_emotionLevel;
		_add += restingValue;
	}

	void FixedUpdate() {
		float restDifference = restingValue - _emotionLevel;
		float prevEmotionLevel = _emotionLevel;
		// Drift is capped at towardsRestingRate per second. Example: resting 0.5, level 0.9, rate
		// 0.05 and dt 0.02 give 0.899.
		_emotionLevel += Mathf.Clamp(restDifference, -towardsRestingRate, towardsRestingRate) * Time.fixedDeltaTime;
		_emotionLevel += _add;
		_emotionLevel = Mathf.Clamp(_emotionLevel, minValue, maxValue);
		_add = 0;

		foreach (var threshold in thresholds) {
			threshold.evaluateValue(_person, _emotionLevel, prevEmotionLevel);
		}

		if (animator != null && animator.isInitialized) {
			animator.SetFloat(_animatorFloatId, _emotionLevel);
		}
	}
}
