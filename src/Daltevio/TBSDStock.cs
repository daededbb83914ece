/*
 * Holds a stock value that is kept within limits. setValue checks every threshold against the
 * proposed value and the current value, then stores the value clamped to zero (when nonNegative)
 * and to capacity. subtractValue and addValue both go through setValue.
 */
namespace Daltevio
{
	using System.Collections.Generic;

	public class TBSDStock : TBSDAbstractEntity
	{
		private float _tempValue;

		public List<TBSDThreshold> thresholds = new List<TBSDThreshold>();
		public bool nonNegative = true;
		public float capacity = float.PositiveInfinity;

		public TBSDStock(string name, float value) : base(name, value)
		{
			
		}

		virtual public float setValue(float value)
		{
			_tempValue = value;

			foreach (TBSDThreshold threshold in thresholds) {
				threshold.evaluateValue(_tempValue, this.value);
			}

			if (nonNegative && _tempValue < 0) {
				this.value = 0;
			} else if (_tempValue > capacity) {
				this.value = capacity;
			} else {
				this.value = _tempValue;
			}

			return this.value;
		}

		virtual public float subtractValue(float value)
		{
			float startingValue = this.value;
			if (startingValue == 0) {
				return 0f;
			}
		
			startingValue -= value;

			if (nonNegative && startingValue < 0) {
				// Example: with value 3, subtracting 5 leaves -2, so the amount given drops to 3
				// and the stock ends empty.
				value += startingValue;
				startingValue = 0;
			}
	
			setValue(startingValue);

			return value;
		}

		virtual public float addValue(float value)
		{
			float startingValue = this.value;
			startingValue += value;

			setValue(startingValue);

			return value;
		}

		/// <summary>
		/// Skips both the threshold checks and the clamping.
		/// </summary>
		public void resetValue(float value)
		{
			this.value = value;
			this._tempValue = value;
		}
	}
}
