/*
 * A cancellable, fixed-length person action. It puts the person into the earthquake state on start
 * and takes them out once elapsed time exceeds the duration, or on cancel.
 */
using UnityEngine;

public class EarthquakePersonAction : AbstractFixedDurationPersonAction {
	public EarthquakePersonAction (Person person, float duration) : base (person, duration) {
        isCancellable = true;
    }

    public override bool start () {
        _person.triggerEarthquake ();
		return true;
	}

    public override bool isFinished () {
        bool finished = _timePassed > duration;

        if (finished) {
            _person.exitEarthquake ();
        }
        return finished;
	}



    public override void setNeedSatisfied(string needIdentifier) {
    }

    public override bool cancel() {
        _person.exitEarthquake ();

        return isCancellable;
    }
}
