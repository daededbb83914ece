/*
 * Non-cancellable walk toward a world X that destroys the person on arrival, or as soon as a check
 * made about once a second finds them outside the main camera's horizontal viewport.
 */
using DG.Tweening;
using UnityEngine;

public class MoveOffscreenAndDiePersonAction : MoveToPersonAction
{
    private float _lastTimeChecked = 0;

    public MoveOffscreenAndDiePersonAction(Person person, float offscreenPosX) : base(person, offscreenPosX, false)
    {
        this.isCancellable = false;
    }

    public override bool cancel()
    {
        return false;
    }

    public override void incrementTime(float dt)
    {
        base.incrementTime(dt);

        // A check runs only after more than one second of action time has passed since the last
        // one.
        if (_timePassed - _lastTimeChecked > 1)
        {
            _lastTimeChecked = _timePassed;
            checkIsOffscreenAndKill();
        }
    }

    void checkIsOffscreenAndKill()
    {
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(_person.transform.position);
        float viewportPosX = viewportPos.x;

        // A viewport x below 0 or above 1 means the person is off the left or right of the screen.
        if (viewportPosX < 0 || viewportPosX > 1)
            selfDestroy();
    }
    
    void selfDestroy()
    {
        _tween.Kill();
        _person.selfDestroy();
    }

    public override void arrivedToDestination()
    {
        selfDestroy();
    }
}
