using DG.Tweening;
using UnityEngine;
using System;


/// <summary>
/// Makes clock in scene point to current time.
/// </summary>
public class ClockHands : MonoBehaviour
{
    /// <summary>
    /// A transform defining the position of the hour hand of the clock.
    /// </summary>
    public Transform hourHand;

    /// <summary>
    /// A transform defining the position of the minute hand of the clock.
    /// </summary>
    public Transform minuteHand;

    private int _lastMinute = -1;

    #region Unity Methods

    void Awake()
    {
        updateTime(false);
    }


    void FixedUpdate()
    {
        updateTime();
    }

    #endregion

    #region Time

    private void updateTime(bool animate = true)
    {
        var now = DateTime.Now;
        var minute = now.Minute;

        if(minute == _lastMinute)
            return;

        var hour = now.Hour;

        // angle calibration
        // 90 degrees = 12 o'clock
        var hourAngle = 90f;
        var minuteAngle = 90f;

        // turn minutes counter-clock wise
        minuteAngle -= minute * 6;

        // turn hours counter-clock wise
        // hours + (minutes / 60) * 30 -- moves hour hand towards next hour based on minute
        hourAngle -= (hour + (minute / 60f)) * 30;

        if(animate) {
            minuteHand.DOLocalRotate(Vector3.forward * minuteAngle, 0.3f);
            hourHand.DOLocalRotate(Vector3.forward * hourAngle, 0.3f);
        }
        else {
            minuteHand.SetLocalRotationEulerZ(minuteAngle);
            hourHand.SetLocalRotationEulerZ(hourAngle);
        }

        _lastMinute = minute;
    }

    #endregion
}
