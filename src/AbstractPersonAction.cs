/*
 * Shared state for person actions: the person they act on, the elapsed time advanced through
 * incrementTime, and an optional emotion threshold whose activation calls cancel. Subclasses
 * define start, the finish condition and how needs are handled.
 */
using UnityEngine;

public abstract class AbstractPersonAction
{
    protected Person _person;
    protected float _timePassed;
    private EmotionThreshold _thresholdToCancel;

    public abstract bool start();

    public abstract bool isFinished();
    public abstract void setNeedSatisfied(string needIdentifier);
    
    public AbstractPersonAction(Person person)
    {
        _person = person;
    }

    public bool dependentOnPreviousAction { get; set; }

    public float timePassed
    {
        get { return _timePassed; }
    }

    public bool isCancellable { get; set; }

    public EmotionThreshold thresholdToCancel
    {
        get { return _thresholdToCancel; }
        set
        {
            // The old threshold is unsubscribed before it is replaced, so it can no longer cancel
            // this action; assigning null just detaches.
            if (_thresholdToCancel != null)
            {
                _thresholdToCancel.OnActivated -= thresholdToCancelOnActivated;
            }

            _thresholdToCancel = value;
            
            if(_thresholdToCancel != null)
                _thresholdToCancel.OnActivated += thresholdToCancelOnActivated;
        }
    }
    
    protected virtual void thresholdToCancelOnActivated(EmotionThreshold threshold, Person person, float value)
    {
        cancel();
    }

    public virtual void incrementTime(float dt)
    {
        _timePassed += dt;
    }

    public virtual bool cancel()
    {
        // The base only reports cancellability; subclasses that return true must stop their own
        // work.
        return isCancellable;
    }

    public virtual void destroy()
    {
        // Detaches from the threshold event and drops the person, while the threshold reference
        // itself stays set.
        if (_thresholdToCancel != null)
            _thresholdToCancel.OnActivated -= thresholdToCancelOnActivated;
        _person = null;
    }
}
