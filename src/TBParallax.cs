using UnityEngine;
using Daltevio;

// Add to a transform that you want to be controlled by another transform's movement.

public class TBParallax : MonoBehaviour {
	public Transform	parallaxTransform;		// Which transform to control.
	public Transform	inRelationTo;			// Which transform to control it in relation to.

	public Vector2	ratio;

	public bool	ignoreX = false;
	public bool	ignoreY = false;

	Vector2 _relationStart;		// Position the relation started at.
	Vector2 _startPos;			// Starting position of the transform.

	// Use this for initialization
	void Start () {
		// If no transform specified, use this one!
		if (parallaxTransform == null) {
			parallaxTransform = transform;
		}

		// Get the initial positions.
		_relationStart = inRelationTo.position;
		_startPos = parallaxTransform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Get the displacement.
		Vector2 displacement = (Vector2)inRelationTo.position - _relationStart;
		Vector3 newPos = parallaxTransform.position;

		Vector2 target = _startPos + TBMath.multiplyComponents(displacement, ratio);

		if (!ignoreX) {
			newPos.x = target.x;
		}

		if (!ignoreY) {
			newPos.y = target.y;
		}

		parallaxTransform.position = newPos;
	}
}
