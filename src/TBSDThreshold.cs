/// <summary>
/// Watches a stock's value and raises OnActivated when a condition holds. evaluateValue receives
/// the new value and the previous value. In kRepeatOnce mode the crossed-action variant fires each
/// time the value crosses the threshold. In kRepeatAlways mode it fires on every evaluation where
/// the value is past the threshold, and it passes the new value to listeners.
/// </summary>
public abstract class TBSDThreshold
{
    public delegate void ThresholdActivateEvent(TBSDThreshold threshold, float value);
    public event ThresholdActivateEvent OnActivated;

	abstract public bool evaluateValue(float val, float previousVal);

	virtual public void activateThreshold(float useValue) {
		if (OnActivated != null) {
			OnActivated(this, useValue);
		}
	}
}

public class TBSDThresholdCrossedAction : TBSDThreshold
{
	public enum ThresholdType
	{
		kGreaterThan,
		kLessThan
	}
	public enum ThresholdRepeatType
	{
		kRepeatOnce,
		kRepeatAlways
	}

	public ThresholdType type;
	public float thresholdValue;
	public ThresholdRepeatType repeatType;

	public TBSDThresholdCrossedAction(float value, ThresholdType type, ThresholdRepeatType repeatType = ThresholdRepeatType.kRepeatOnce) : base()
	{
		this.thresholdValue = value;
		this.type = type;
		this.repeatType = repeatType;
	}

	override public bool evaluateValue(float val, float previousVal)
	{
		bool success = false;
		
		if(repeatType == ThresholdRepeatType.kRepeatOnce) {
			if (type == ThresholdType.kGreaterThan) {
				// A crossing needs the previous value at or below the threshold: with a threshold
				// of 10, going from 8 to 12 fires, but going from 12 to 15 does not.
				if (val > thresholdValue && previousVal <= thresholdValue) {
					success = true;
				}
			} else {
				if (val < thresholdValue && previousVal >= thresholdValue) {
					success = true;
				}
			}
			
		} else if (repeatType == ThresholdRepeatType.kRepeatAlways) {
			if (type == ThresholdType.kGreaterThan) {
				if (val > thresholdValue) {
					success = true;
				}
			} else {
				if (val < thresholdValue) {
					success = true;
				}
			}
		}

		if (success) {
			activateThreshold(val);
		}

		return success;
	}
}
