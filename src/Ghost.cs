/*
 * Sends the ghost along a random smoothed path over random floors and then offscreen, deactivating
 * it at the end. Each enable starts a fresh path from its first point. Audio is pulsed once per
 * path if a variable was registered.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class Ghost : MonoBehaviour, IAudioVariable {

    private AudioVariableInfo _ghostAudio;


    /// <summary>
    /// Speed in world units per second; the path duration is the total straight-line length divided
    /// by it.
    /// </summary>
    public float rate = 0.3f;

    public int visitMinimumNumberOfFloors = 3;
    public int visitMaximumNumberOfFloors = 5;

    public int minimumNumberOfPointsOnFloor = 2;
    public int maximumNumberOfPointsOnFloor = 4;
	
    private void Start ()
    {
    }

    private void OnEnable ()
    {
        determinePath (true);
    }

    public void registerAudioVariables (AudioVariableMasterList master){
        master.registerAudioVariable("Ghost Announce", ref _ghostAudio, 0);
    }

    public void animateBounceScale ()
    {
        Sequence bounceSequence = DOTween.Sequence ();
        bounceSequence.Append (transform.DOScale (Vector3.one * 1.5f, 0.25f).SetEase (Ease.InOutSine));
        bounceSequence.Append (transform.DOScale (Vector3.one, 0.25f).SetEase (Ease.InOutSine));
    }

    public void determinePath (bool resetStartPos)
    {
        BuildingGenerator bg = BuildingGenerator.sharedInstance;

        // The int form of Range excludes its maximum, so the +1 makes the maximum reachable; the
        // defaults give 3 to 5 floors with 2 to 4 points each.
        int visitInFloorRandom = Random.Range (visitMinimumNumberOfFloors, visitMaximumNumberOfFloors + 1);

        float currentTime = 0f;

        List<Vector3> points = new List<Vector3> ();

        for (int i=0; i < visitInFloorRandom; i++) {
            // The same floor may be picked more than once.
            int randomFloornumber = Random.Range (0, bg.floorCount);
            SingleFloor sf = bg.getFloor (randomFloornumber);
            Rect floorBounds = sf.floorBoundsWorld;

            float safeZone = sf.floorCreator.roomWidth * 0.75f;

            int numPointsInThisFloor = Random.Range (minimumNumberOfPointsOnFloor, maximumNumberOfPointsOnFloor + 1);

            for (int p=0; p < numPointsInThisFloor; p++) {
                Vector3 newPoint = Vector3.zero;
                // Points stay at least three quarters of a room width in from each floor edge, at
                // the floor's bottom, and slightly in front at z 0.15.
                newPoint.x = Random.Range (floorBounds.min.x + safeZone, floorBounds.max.x - safeZone);
                newPoint.y = floorBounds.min.y;
                newPoint.z = 0.15f;

                points.Add (newPoint);
            }
        }

        if (resetStartPos) {
            transform.position = points [0];
        }

        // The exit point is at x -40 or 40, with y from -30 to 39.
        int offscreenXPos = Random.Range (0, 2) == 0 ? -40 : 40;

        points.Add (new Vector3 (offscreenXPos,Random.Range(-30, 40), 0));

        for (int i=1; i < points.Count; i++) {
            // Example: two points 3 units apart at rate 0.3 add 10 seconds.
            currentTime += (points [i] - points [i - 1]).magnitude / rate;
        }

        // Any running tween is killed, so a repeated call restarts the path.
        transform.DOKill ();

        transform.DOPath (points.ToArray (), currentTime, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete (() => {
            gameObject.SetActive(false);
        });

        if (_ghostAudio != null) {
            _ghostAudio.pulseValue (1f);
        }

    }





}
