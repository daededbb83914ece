/*
 * Drives the mass-damper ball. It stays inert until enableSwayMotion(true), which swaps in the
 * sway material, shows the form layer and reparents the ball under the mass chamber. While sway is
 * on, Update rotates swayParent in a sine wave that uses AddWind's global frequency and offset.
 * Pans are accepted only while swaying, and only when the horizontal step is larger than 10
 * pixels. RemoveSelf notifies the wind controller, hides the visuals and tweens the ball to the
 * helicopter for 2 seconds. Two seconds after that, the ball is reparented to the helicopter,
 * disabled and shown again, and MassDamper is re-armed.
 */
using DG.Tweening;
using TouchScript.Gestures;
using UnityEngine;

public class PendulumSway : FriendlyToFullScreenPannableObject
{
	public GameObject swayParent;
	private float Frequency;
	private float Phase;
	[ReadOnly]
	public float amplitude;
    public GameObject visualParent;
    public Material nonSwayMaterial;
    public Material swayMaterial;
    public GameObject massChamberContainer;
    public PlaneObject helicopterContainer;
    public MassChamber chamberControl;
    public MassDamper massDamperLogicControl;
    public AddWind windController;
    public GameObject visualFormLayer;

    private bool isSwayEnabled;
    private Vector2 localOffsetWithHelicopter;

    private MeshRenderer[] children;

    [ReadOnly]
    public bool isSwayMotionEnabled;

    public override void Awake()
    {
		base.Awake ();
		// Takes its frequency from AddWind's shared value, so the ball swings at the same rate as
		// the building sway.
		Frequency = AddWind.globalSwayFrequency;
		Phase = AddWind.globalSwayOffset + Mathf.PI /2f;	// PI/2f added to make it start swaying from uncenter
        children = swayParent.GetComponentsInChildren<MeshRenderer>();
        // Saved at Awake relative to the parent at that moment; resetMassDamperBall puts it back
        // after reparenting to helicopterContainer.
        localOffsetWithHelicopter = transform.localPosition;
        // Starts disabled: non-sway materials and a hidden form layer. The parent stays as it is,
        // because reparenting only happens when sway is enabled.
        enableSwayMotion(false);
    }

    public void enableSwayMotion(bool toEnable)
    {
        isSwayEnabled = toEnable;

		visualFormLayer.SetActive (toEnable);
        for (int i = 0; i < children.Length; i++)
        {
			if(!toEnable)
			{
            	children[i].material = nonSwayMaterial;
			} else {
				children[i].material = swayMaterial;
			}
        }
		if(toEnable)
			transform.parent = massChamberContainer.transform;
    }
    public void Update()
    {
        if (isSwayEnabled)
        {           
			// With amplitude 10 and a sine of 1, swayParent tilts 10 degrees around z.
			var sway = amplitude * Mathf.Sin(Time.timeSinceLevelLoad * Frequency + Phase);
			swayParent.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, sway));
        }
    }

    public override bool ShouldBegin(Gesture gesture)
    {
        if (!isSwayEnabled)
        {
            return false;
        }
        else
        {
            Vector2 deltaPan = gesture.ScreenPosition - gesture.PreviousScreenPosition;

            // A step of (4, 30) pixels is cancelled, while (15, 0) begins the pan and records
            // localPosBeforePan for the base class.
            var willPanAlongSlightXDirection = Mathf.Abs(deltaPan.x) <= 10f;

            if(willPanAlongSlightXDirection)
            {
                gesture.Cancel(false, true);
            } else {
                localPosBeforePan = transform.localPosition;
            }

            return !willPanAlongSlightXDirection;
        }
    }

    protected override void RemoveSelf()
    {
        windController.massDamperRemovedEvent();
        visualParent.SetActive(false);

        // The tween takes 2 seconds and is followed by a 2-second Invoke. The Invoke looks up the
        // method by its string name, so renaming resetMassDamperBall silently stops the reset.
        transform.DOMove(helicopterContainer.transform.position, 2f).OnComplete(() =>
            {
                Invoke("resetMassDamperBall",2f);
            });
    }

    void resetMassDamperBall()
    {
        transform.parent = helicopterContainer.transform;
        transform.localPosition = localOffsetWithHelicopter;
        enableSwayMotion(false);

        visualParent.SetActive(true);
        // Clears MassDamper's latch so that the helicopter can be triggered again.
        massDamperLogicControl.resetMassDamperInteraction();
    }

    public void removeMassDamperBall()
    {
        // Public entry point to the protected RemoveSelf.
        RemoveSelf();
    }
}
