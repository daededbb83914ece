/*
 * While enabled, sets the global 2D solver iteration counts and the fixed time step to this
 * component's values. The previous values are saved in OnEnable and restored in OnDisable when
 * returnToOriginalSettingOnExit is set.
 */
using UnityEngine;

public class PhysicsSimulationSettings : MonoBehaviour
{
	public int velocityIterations = 8;
	public int positionIterations = 3;
	public float fixedTimeStep = 0.02f;
	
	public bool returnToOriginalSettingOnExit = true;
	
	
	private int _oldVelocityIterations;
	private int _oldPositionIterations;
	private float _oldFixedTimeStep;
	
	
	/// <summary>
	/// The values are saved on every enable, so a restore returns the settings as they were just
	/// before the most recent enable.
	/// </summary>
	private void OnEnable()
	{
		_oldVelocityIterations 	= Physics2D.velocityIterations;
		_oldPositionIterations 	= Physics2D.positionIterations;
		_oldFixedTimeStep 		= Time.fixedDeltaTime;

		Physics2D.velocityIterations 	= velocityIterations;
		Physics2D.positionIterations 	= positionIterations;
		Time.fixedDeltaTime 			= fixedTimeStep;
	}
	
	private void OnDisable()
	{
		if (returnToOriginalSettingOnExit)
		{
			Physics2D.velocityIterations 	= _oldVelocityIterations;
			Physics2D.positionIterations 	= _oldPositionIterations;
			Time.fixedDeltaTime 			= _oldFixedTimeStep;
		}
	}
}
