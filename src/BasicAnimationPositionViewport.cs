/*
 * Moves the listed transforms to a point given in the camera's viewport space, where (0,0) is the
 * bottom-left and (1,1) the top-right. Without a camera nothing moves and 0 is returned.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// An animation script that can modify the position of transforms based on the screen/viewport
/// </summary>
public class BasicAnimationPositionViewport : BasicAnimationAbstract
{
	[Header("Camera to use")]
	public Camera viewportCamera;

	[Header("Values")]
	public Vector2 position;

	[Header("Affected Transforms")]
	[Tooltip("Transforms whose positions are modified")]
	public List<Transform> transforms = new List<Transform>();

	public override float performAnimation(float duration)
	{
		float returnVal = 0f;

		if (viewportCamera != null)
		{
			// Storing the result in a Vector2 drops the world z, so every transform is moved to z
			// 0.
			Vector2 worldPos = viewportCamera.ViewportToWorldPoint(position);

			foreach (Transform transform in transforms)
			{
				returnVal = Mathf.Max(returnVal, addTweener(transform.DOMove((Vector3)worldPos, duration)).Duration());
			}
		}

		return returnVal;
	}
}
