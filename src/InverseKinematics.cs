/*
 * Makes a chain follow target each Update. Bone 0 turns to face target, and the point one cached
 * length back along that heading becomes bone 1's aim, and so on down the chain. Then, from the
 * last bone down to bone 1, bones[i-1] is placed at bones[i]'s position plus _cachedLengths[i-1]
 * along bones[i]'s heading.
 */
using UnityEngine;
using Daltevio;

public class InverseKinematics : MonoBehaviour 
{
	public GameObject[] bones;
	public Transform target;
	
	private float[] _cachedLengths;

	void Start() 
	{
		_cachedLengths = new float[bones.Length];

		for(int i = 0; i < bones.Length; ++i)
		{
			if (i == bones.Length - 1)
			{
				// The last bone has no next bone to measure to, so it gets length 1.
				_cachedLengths[i] = 1.0f;
			}
			else
				_cachedLengths[i] = (bones[i].transform.position - bones[i+1].transform.position).magnitude;
		}
	}
	
	void Update() 
	{
		Vector2 point = reachSegment(0, target.position);

		for (int i = 1; i < bones.Length; ++i) 
		{
			point = reachSegment(i, point);
		}
		
		for (int i = bones.Length - 1; i >= 1; --i) 
		{
			positionSegment(i, i - 1);
		}
	}
	
	private void positionSegment(int a, int b) 
	{
		Vector2 apos = bones[a].transform.position;
		float rad = bones[a].transform.rotation.eulerAngles.z * Mathf.Deg2Rad;

		apos.x += Mathf.Cos(rad) * _cachedLengths[b];
		apos.y += Mathf.Sin(rad) * _cachedLengths[b];
		
		bones[b].transform.position = apos;
	}
	
	private Vector2 reachSegment(int i, Vector2 pt) 
	{
		Vector2 apos = bones[i].transform.position;

		float diffx = pt.x - apos.x;
		float diffy = pt.y - apos.y;
		float rad = Mathf.Atan2(diffy, diffx);

		bones[i].transform.rotation = Quaternion.Euler(0.0f, 0.0f, rad * Mathf.Rad2Deg);
		
		// The returned point is one length back along the new heading: a bone at (0,0), a point at
		// (3,4) and length 1 give (2.4, 3.2).
		pt.x -= Mathf.Cos(rad) * _cachedLengths[i];
		pt.y -= Mathf.Sin(rad) * _cachedLengths[i];
		return pt;
	}
}
