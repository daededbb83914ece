/*
 * Spins the transform every frame about the axis picked by Style. BackAndForth scales the rate by
 * a sine of time, so the spin slows, stops and reverses.
 */
using UnityEngine;
using System;

public class SCR_AutoRotation : MonoBehaviour
{
    public AutoRotationType Type;
    [Range(-720, 720)]
    public float DegreesPerSecond = -1;

    public AutoRotationStyle Style = AutoRotationStyle.ZAxis;

    [HideUnlessAttributeEnum("Type", "BackAndForth")]
    public float BackAndForthDuration = 2;

	public void Start()
	{
		
	}	
    
	public void Update()
	{
		// The 3.6 factor makes the real rate 3.6 times DegreesPerSecond: a value of 100 turns 360
		// degrees per second.
		var rotation = DegreesPerSecond * 3.6f * Time.smoothDeltaTime;

		var vector = Vector3.zero;

		var scalar = Type;
		switch(scalar)
		{				
            case AutoRotationType.BackAndForth:
                // The sine's argument reaches pi/2 after BackAndForthDuration seconds, so a full
                // back-and-forth cycle takes four times that duration.
                rotation *= Mathf.Sin(Time.timeSinceLevelLoad / BackAndForthDuration * Mathf.PI / 2);
                break;
		}

		switch (Style)
		{
			case AutoRotationStyle.XAxis:
				vector = new Vector3(rotation, 0, 0);
				break;
			case AutoRotationStyle.YAxis:
				vector = new Vector3(0, rotation, 0);
				break;
			case AutoRotationStyle.ZAxis:
				vector = new Vector3(0, 0, rotation);
				break;
		}

        transform.Rotate(vector);
    }
}
