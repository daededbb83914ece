/*
 * Transfers value between stocks: evaluate multiplies the rate by dt, takes that amount from the
 * source stock and adds it to the target stock.
 */
namespace Daltevio
{
	public class TBSDFlow : TBSDAbstractEntity
	{
        public TBSDStock intoStock;
        public TBSDStock outOfStock;

		public TBSDFlow(string name, float value, TBSDEngine engine = null) : base(name, value)
		{
			if (engine) {
				engine.flows.Add(this);
			}
		}

		virtual public bool connectIntoStock(TBSDStock intoStock)
		{
			this.intoStock = intoStock;

			return true;
		}

		virtual public bool connectOutOfStock(TBSDStock outOfStock)
		{
			this.outOfStock = outOfStock;

			return true;
		}

		virtual public void evaluate(float dt)
		{
			float amount = value * dt;

			if (outOfStock != null) {
				// The source returns what it actually gave up, so a nonnegative stock that runs
				// dry limits the amount deposited.
				amount = outOfStock.subtractValue(amount);
			}

			if (intoStock != null) {
				intoStock.addValue(amount);
			}
		}
	}
}
