using UnityEngine;

/// <summary>
/// Attached to the control points on a generated object.
/// Shared with the parent script, that holds a pointer to its
/// control points. The parent script also has a pointer
/// into itsself. This is used when receiving velocity from another
/// neighbour
/// </summary>
public class GeneratedMorphControlPoint : MonoBehaviour {

	public float Power = 100f;
	internal Vector2 Velocity;

	public float VelocityDamping = 0.96f;
	public float MaxVelocity = 0.1f;

	public float MinAbsLocalX = 0.5f;
	public float MaxAbsLocalX = 2;

	public bool ShouldInteract = true;

	[HideInInspector]
	public bool IsLeftSide = true;
	private float minLocalX;
	private float maxLocalX;

	[HideInInspector]
	public int Index;
	[HideInInspector]
	public int TotalMaxIndex;
	[HideInInspector]
	public CONTENT_PropogateExtrude Propogate;
	[HideInInspector]
	public CONTENT_MirrorTransforms MirrorTransforms; 

	public void Awake()
	{
	
	}

	public void Start()
	{
		if (IsLeftSide)
		{
			minLocalX = MaxAbsLocalX * -1;
			maxLocalX = MinAbsLocalX;
		}
		else
		{
			minLocalX = MinAbsLocalX * -1;
			maxLocalX = MaxAbsLocalX;
		}

	}

	public void Update()
	{
		if (ShouldInteract)
		{
		}
	}

	private void UpdateNeighbourPoints(Vector3 velocity)
	{
		if (Propogate == null)
			return;

		Propogate.PropogateVelocity(Index, velocity);
		
	}

	public void ExternalReceiveVelocity(Vector3 velocity)
	{
		Velocity = velocity;
		MovePoints();
	}

	private void OnPan(TouchScript.Gestures.Simple.SimplePanGesture gesture)
	{
		Velocity = (Vector2)gesture.WorldDeltaPosition * 0.001f * Power;

		MovePoints();
		UpdateNeighbourPoints(Velocity);
	}

	private void MovePoints()
	{
		float xLocalPos = transform.localPosition.x + Velocity.x;
		
		if (xLocalPos <= minLocalX)
		{
			xLocalPos = minLocalX;
		}
		else if (xLocalPos >= maxLocalX)
		{
			xLocalPos = maxLocalX;
		}

		transform.localPosition = new Vector3(xLocalPos, 0, 0);
	}

	private void OnPanComplete(TouchScript.Gestures.Simple.SimplePanGesture gesture)
	{
		if (MirrorTransforms != null)
		{
			MirrorTransforms.Mirror();
		}
	}
}
