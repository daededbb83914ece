/*
 * Decides whether a person's value has crossed a set level and, when it has, notifies both code
 * subscribers and the Inspector-wired UnityEvent. In repeat-once mode it fires only on the sample
 * where the value moves from at-or-inside the level to beyond it. In repeat-always mode it fires
 * on every evaluation while the value stays beyond it.
 */
using UnityEngine;

[System.Serializable]
public class EmotionThreshold {

	public enum ThresholdType {
		kGreaterThan,
		kLessThan
	}

	public enum ThresholdRepeatType {
		kRepeatOnce,
		kRepeatAlways
	}

	public delegate void ThresholdActivateEvent (EmotionThreshold threshold, Person person, float value);
	public event ThresholdActivateEvent OnActivated;

	public ThresholdType type;
	public float thresholdValue;
	public ThresholdRepeatType repeatType;
	public ThresholdEvent activateEvent;

	[System.Serializable]
	public class ThresholdEvent : UnityEngine.Events.UnityEvent <EmotionThreshold, Person, float>
	{
	}

	public EmotionThreshold (float value, ThresholdType type, ThresholdRepeatType repeatType = ThresholdRepeatType.kRepeatOnce)
	{
		thresholdValue = value;
		this.type = type;
		this.repeatType = repeatType;
	}

	public virtual bool evaluateValue (Person person, float val, float previousVal)
	{
		bool passedThreshold = false;

		if (repeatType == ThresholdRepeatType.kRepeatOnce) {
			if (type == ThresholdType.kGreaterThan) {
				// Example: level 0.5, previous 0.4, value 0.6 fires; the next call with previous
				// 0.6 and value 0.7 does not. A value exactly at the level never counts as past
				// it.
				if (val > thresholdValue && previousVal <= thresholdValue) {
					passedThreshold = true;
				}
			}
			else {
				if (val < thresholdValue && previousVal >= thresholdValue) {
					passedThreshold = true;
				}
			}
		}
		else if (repeatType == ThresholdRepeatType.kRepeatAlways) {
			if (type == ThresholdType.kGreaterThan) {
				if (val > thresholdValue) {
					passedThreshold = true;
				}
			}
			else {
				if (val < thresholdValue) {
					passedThreshold = true;
				}
			}
		}

		if (passedThreshold) {
			activateThreshold (person, val);
		}

		return passedThreshold;
	}

	public virtual void activateThreshold (Person person, float useValue)
	{
		if (OnActivated != null) {
			OnActivated (this, person, useValue);
		}

		if (activateEvent != null) {
			activateEvent.Invoke (this, person, useValue);
		}
	}
}
