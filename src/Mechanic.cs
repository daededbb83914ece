/*
 * Person that, every few seconds, plays the fix animation if the floor index above its own is a
 * utility floor.
 */
using UnityEngine;

public class Mechanic : Person
{
    [Header ("Fix things interval")]
    public float fixThingsAtInterval = 5f;
    public float fixThingsAtIntervalAddRandom = 1f;
    private float _timer = 3f;

    protected override void FixedUpdate ()
    {
        base.FixedUpdate();

        _timer -= Time.fixedDeltaTime;

        if (_timer < 0f) {

            if (FloorCreation.CheckIfThisIsUtilityFloor (FloorIndex+1,true)) {
                _personAnimation.fix ();
            }
            // The defaults give 5 to 6 seconds between checks; the first wait is 3.
            _timer = fixThingsAtInterval + Random.Range (0, fixThingsAtIntervalAddRandom);
        }
    }
}
