/*
 * Plays a one-time intro. After startDelay the panel container slides from its inspector start
 * position back to its scene position, and a coroutine then slides the icons container up and
 * brings each icon in turn back from a staggered offset. Start captures the scene positions before
 * overwriting them. The intro reruns on re-enable until it has finished once, and disabling stops
 * the coroutine and snaps everything to the final layout.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class CONTENT_AnimateIcons : MonoBehaviour {
	private Vector3 _endLocalPosIconsContainer;
	private Vector3 _endLocalPosPanelContainer;
	private Vector3[] _endIconsPos;
	private bool _hasDoneAnimatingIn;
	private bool _hasBeenEnabledAtLeastOnce;
	private IEnumerator _animateCoroutine;
	
	public GameObject panelSlideInContainer;
	public GameObject iconsSlideUpContainer;

	[Header("Start Pos Before Animating In")]
	public Vector3 startLocalPosPanelContainer;
	[Header("Start Pos Before Animating In")]
	public Vector3 startLocalPosIconsContainer;
	public GameObject[] icons;

	private const float iconOffsetXPerLevel = 1f;
	private const float iconAnimateDuration = 0.1f;
	private const float containerMoveDuration = 1f;
	public float startDelay;

	private void Awake()
	{
		// Created here because animateIn starts this same enumerator; OnEnable replaces it with a
		// fresh one before restarting.
		_animateCoroutine = animateIcons();
	}
	// Use this for initialization
	public void Start () {
		saveOriginalPos();
		setUpForAnimation();
		_hasBeenEnabledAtLeastOnce = true;
		Invoke("animateIn",startDelay);
	}

	private void saveOriginalPos()
	{
		_endLocalPosIconsContainer = iconsSlideUpContainer.transform.localPosition;
		_endLocalPosPanelContainer = panelSlideInContainer.transform.localPosition;
		_endIconsPos = new Vector3[icons.Length];
		for (int i = 0; i<icons.Length;i++)
		{
			Vector3 pos = icons[i].transform.localPosition;
			_endIconsPos[i] = pos;
		}
	}

	private void setUpForAnimation()
	{
		iconsSlideUpContainer.transform.localPosition = startLocalPosIconsContainer;
		panelSlideInContainer.transform.localPosition = startLocalPosPanelContainer;

		for (int i = 0; i < icons.Length; i++)
		{
			Vector3 pos = _endIconsPos[i];
			// Icons start spread out to the right: icon i sits at x = (i+1), so the third icon
			// starts at x = 3, keeping its final y and a z of 0.
			icons[i].transform.localPosition = new Vector3((i+1)*iconOffsetXPerLevel,pos.y,0);
		}
	}
	
	private void animateIn()
	{
		panelSlideInContainer.transform.DOLocalMove(_endLocalPosPanelContainer, containerMoveDuration).SetEase(Ease.OutQuad);
		StartCoroutine(_animateCoroutine);
	}

	private IEnumerator animateIcons()
	{
		yield return new WaitForSeconds(0.25f);
		iconsSlideUpContainer.transform.DOLocalMove(_endLocalPosIconsContainer, containerMoveDuration).SetEase(Ease.OutQuad);
		for (int i = 0; i < icons.Length; i++)
		{
			// Each icon waits 0.1 s before its 0.1 s move, so three icons begin moving at 0.35,
			// 0.45 and 0.55 s after the coroutine starts.
			yield return new WaitForSeconds(iconAnimateDuration);
			icons[i].transform.DOLocalMove(_endIconsPos[i], iconAnimateDuration).SetEase(Ease.OutQuad);
		}
		_hasDoneAnimatingIn = true;
	}

	private void OnEnable()
	{
		// Skipped on the first enable, which runs before Start has saved the positions.
		if (_hasBeenEnabledAtLeastOnce && !_hasDoneAnimatingIn)
		{
			setUpForAnimation();
			panelSlideInContainer.transform.DOLocalMove(_endLocalPosPanelContainer, containerMoveDuration).SetEase(Ease.OutQuad);
			_animateCoroutine = animateIcons();
			StartCoroutine(_animateCoroutine);
		}
	}

	private void OnDisable()
	{
		if (_hasBeenEnabledAtLeastOnce)
		{
			if (_animateCoroutine != null)
			{
				StopCoroutine(_animateCoroutine);
			}
			iconsSlideUpContainer.transform.localPosition = _endLocalPosIconsContainer;
			panelSlideInContainer.transform.localPosition = _endLocalPosPanelContainer;
			for (int i = 0; i < icons.Length; i++)
			{
				icons[i].transform.localPosition = _endIconsPos[i];
			}
		}
	}
}
