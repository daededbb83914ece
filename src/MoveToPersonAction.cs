/*
 * Moves the person to an X position through the tween from Person.movePerson and finishes when
 * that tween is gone or inactive; subclasses react to arrival through arrivedToDestination.
 */
using UnityEngine;
using DG.Tweening;

public class MoveToPersonAction : AbstractFixedDurationPersonAction
{
    protected Tween _tween = null;
    protected float _posX;
    protected bool _useLocalCordinates;

    public MoveToPersonAction(Person person, float posX, bool useLocalCordinates = true) : base(person)
    {
        _person = person;
        _posX = posX;
        _useLocalCordinates = useLocalCordinates;
        this.isCancellable = true;
    }

    public override bool start()
    {
        // A restart kills the earlier tween first.
        if (_tween != null)
            _tween.Kill();

        _tween = _person.movePerson(_posX, _useLocalCordinates).OnComplete(arrivedToDestination);
        return true;
    }

    public virtual void arrivedToDestination()
    {
    }

    public override bool cancel()
    {
        if (base.cancel())
        {
            // Stops the walk where it is and clears the tween, so isFinished then returns true.
            _tween.Kill ();
            _tween = null;
            return true;
        }
        return false;
    }

    public override bool isFinished()
    {
        // Before start the tween is null, so the action already reports finished.
        return _tween == null || !_tween.IsActive ();
    }

    public override void destroy()
    {
        base.destroy();
        _tween = null;
        _person = null;
    }
}
