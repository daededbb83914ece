/*
 * Resizes a Slice9 wall layout to fill an orthographic camera's view. While enabled, it recomputes
 * the layout whenever an orientation change or camera change notification fires.
 */
using UnityEngine;
using Daltevio;

public class MatchWallBoundsToCamera : MonoBehaviour {
	public	Camera		cameraToMatch			=	null;
	[Header("Slice9 script handles the walls layout")]
	public	Slice9		walls					=	null;
	[Header("Subtract/Add space to sides")]
	public	Vector4		inset;

	private	void Awake () {
	
	}
	
	private	void Start () {
		
	}

	private	void OnEnable() {
		TBOrientationChangeNotifier.OrientationChanged	+=	HandleOrientationChanged;
		TBCameraChangeNotifier.CameraChangedGlobal		+=	HandleCameraChanged;
	}

	private	void OnDisable() {
		TBOrientationChangeNotifier.OrientationChanged	-=	HandleOrientationChanged;
		TBCameraChangeNotifier.CameraChangedGlobal		-=	HandleCameraChanged;
	}

	private	void HandleCameraChanged(TBCameraChangeNotifier notifier) {
		match();
	}

	private	void HandleOrientationChanged(TBOrientationChangeNotifier notifier) {
		match();
	}

	public	Bounds	wallBounds() {
		return walls.bounds();
	}

	public	Bounds	cameraBounds() {
		// An orthographic camera with size 5 and aspect 16:9 sees an area 10 high by about 17.8
		// wide, centred on the camera.
		float	h		=	cameraToMatch.orthographicSize * 2.0f;
		float	w		=	h * cameraToMatch.aspect;
		Vector3	size	=	new Vector3(w, h, 0);
		return	new Bounds(cameraToMatch.transform.position, size);
	}

	public	void	match() {
		Bounds	cb	=	cameraBounds();
		Vector3	min	=	cb.min;
		Vector3	max	=	cb.max;
		// x and y are added to the minimum and z and w to the maximum, so a positive x shrinks the
		// left side while a positive z extends the right; depth is flattened to zero.
		min.x	+=	inset.x;
		min.y	+=	inset.y;
		min.z	=	0;
		max.x	+=	inset.z;
		max.y	+=	inset.w;
		max.z	=	0;
		cb.SetMinMax(min, max);
		walls.setBounds(cb);
	}
}
