/*
 * Sets up a magnifier loupe. It can render a camera into a new square render texture that a
 * renderer displays, and it can make the object drift in looping sways. OnDestroy detaches the
 * texture and frees it.
 */
using UnityEngine;
using DG.Tweening;
using Daltevio;

public class InitializeLoupe : MonoBehaviour {
	public	Camera		loupeCamera			=	null;
	public	MeshRenderer	loupeRenderer		=	null;
	public	bool		createRenderTexture	=	true;
	[HideUnless("createRenderTexture")]
	public	int			textureResolution	=	256;
	public	bool		animate				=	true;
	[HideUnless("animate")]
	public	float		radius				=	0.2f;
	[HideUnless("animate")]
	public	float		duration			=	0.4f;
	[HideUnless("animate")]
	public	float		kilterVertical		=	0.9f;

	private	RenderTexture	rt					=	null;

	private	void OnDestroy() {
		if (rt != null) {
			if (loupeCamera != null && loupeCamera.targetTexture == rt) {
				loupeCamera.targetTexture	=	null;
			}
			rt.Release();
			Destroy(rt);
			rt	=	null;
		}
	}
	
	private	void Awake() {
		if (createRenderTexture) {
			rt = new RenderTexture(textureResolution, textureResolution, 24);
			loupeCamera.targetTexture	=	rt;
			loupeRenderer.material.SetTexture("_MainTex", rt);
		}
		if (animate) {
			// Shifting up and right by half the radius centres the left-right and up-down swings
			// on the starting point.
			transform.localPosition += Vector3.one * radius / 2f;
			Sequence s = DOTween.Sequence();
			s.Append(transform.DOBlendableLocalMoveBy(Vector3.left * radius, duration).SetEase(Ease.InOutSine));
			s.Append(transform.DOBlendableLocalMoveBy(Vector3.right * radius, duration).SetEase(Ease.InOutSine));
			s.SetLoops(-1);

			s = DOTween.Sequence();
			// The vertical loop runs at kilterVertical times the horizontal duration, e.g. 0.36 s
			// against 0.4 s, so the two blended loops drift out of step.
			s.Append(transform.DOBlendableLocalMoveBy(Vector3.down * radius, duration * kilterVertical).SetEase(Ease.InOutSine));
			s.Append(transform.DOBlendableLocalMoveBy(Vector3.up * radius, duration * kilterVertical).SetEase(Ease.InOutSine));
			s.SetLoops(-1);			
		}

	}
}
