/*
 * Calls the linked AdvancedInverseKinematics2D's Update with a fixed dt on every editor update
 * while the app is not playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdvancedIKRunInEditMode : MonoBehaviour
{
	[Header("Place self on the TARGET of the IK! Point aik to the actual IK script")]
	public AdvancedInverseKinematics2D aik;
	
	void Update() 
	{
		if (aik != null && !Application.isPlaying)
			aik.Update(0.016666668f);
	}
}
