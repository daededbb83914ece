/*
 * Base for hazards. Each of startHazard, spreadHazard and stopHazard raises a matching static
 * event carrying the hazard. Overrides must call base to keep those events firing.
 */
using UnityEngine;

public abstract class Hazard : MonoBehaviour {

	public delegate void HazardEvent (Hazard hazard);
	public static event HazardEvent HazardStartedGlobal;
	public static event HazardEvent HazardSpreadGlobal;
	public static event HazardEvent HazardStoppedGlobal;
	
	public abstract bool canStart ();
	
	public virtual void startHazard() {
		if (HazardStartedGlobal != null) {
			HazardStartedGlobal (this);
		}
	}
	
	public virtual void spreadHazard() {
		if (HazardSpreadGlobal != null) {
			HazardSpreadGlobal (this);
		}
	}
	
	public virtual void stopHazard() {
		if (HazardStoppedGlobal != null) {
			HazardStoppedGlobal(this);
		}
	}
}
