/*
 * Slides a tray horizontally between offsetClosed and offsetOpen by changing the x of
 * positioning.offset and recomputing positioning after each change. Pans drag it directly, with
 * rubber-band resistance past either end, and on release it snaps to the nearer end; taps toggle
 * it. placeAt kills any running tween, scales the duration by the distance left, fires TrayMoved,
 * plays the matching audio pulse and triggers a long or short key spin. bump nudges a closed tray
 * slightly open and bounces it back.
 */
using UnityEngine;
using DG.Tweening;
using TouchScript.Gestures.Simple;
using TouchScript.Gestures;
using Daltevio;

public class TBTraySlideAndToggle : MonoBehaviour, IAudioVariable
{
	public delegate void TBTrayBarMovedEvent (TBTraySlideAndToggle logic, bool open, float duration);

	public event TBTrayBarMovedEvent TrayMoved;

	public string longAnimationTrigger = "Spin";
	public string shortAnimationTrigger = "ShortSpin";

	[Header ("Mandatory Components")]
	public TBRelativePositioning positioning;

	[Header ("Key Animation")]
	public Animator key;

	[Header ("Parameters")]
	public float moveDuration = 0.5f;
	public float offsetClosed;
	public float offsetOpen;

	[Header ("Bounce")]
	public float bouncePast = 1f;
	public float multiplyDurationOnBounce = 1f;


	/// <summary>
	/// Holds the running move or bump tween. It is cleared on completion and killed before any new
	/// one starts, so two tweens never drive the offset at once.
	/// </summary>
	private Tween _tweener;
	private int _longAnimTrigger;
	private int _shortAnimTrigger;
	
	private AudioVariableInfo _trayOpenAudio;
	private AudioVariableInfo _trayCloseAudio;

	public bool isOpen
	{
		get
		{
			//check if which offset it is closest to
			float closedDist = Mathf.Abs(positioning.offset.x-offsetClosed);
			float openDist = Mathf.Abs(positioning.offset.x-offsetOpen);
			// Ties count as closed; the tray counts as open once it is past the midpoint toward
			// offsetOpen.
			return (openDist < closedDist);
		}
	}

	void Awake ()
	{
		// Trigger names are hashed once, so changing the strings after Awake has no effect.
		_longAnimTrigger = Animator.StringToHash (longAnimationTrigger);
		_shortAnimTrigger = Animator.StringToHash (shortAnimationTrigger);
	}

	void OnPan(SimplePanGesture gesture){
		//get translation for gesture
		Vector3 worldDelta = gesture.WorldDeltaPosition;
		Vector2 p = positioning.offset;

		//ensure left < right
		float l = offsetClosed;
		float r = offsetOpen;
		if(l > r){
			float h = l;
			l = r;
			r = h;
		}

		//if going passed right/left we bounce back
		if(p.x + worldDelta.x> r){
			// Resistance falls linearly with overshoot: with bouncePast 1, a move ending 0.25 past
			// the end is scaled by 0.75, and at 1 or more it stops. The result is also clamped to
			// bouncePast beyond each end.
			float inverseLerp = 1 - Mathf.Clamp01(Mathf.Abs(p.x + worldDelta.x - r)/bouncePast);
			worldDelta *= inverseLerp;
		}
		else if(p.x + worldDelta.x < l){
			float inverseLerp = 1 - Mathf.Clamp01(Mathf.Abs(p.x + worldDelta.x - l)/bouncePast);
			worldDelta *= inverseLerp;
		}

		//apply the translation
		p.x = Mathf.Clamp(p.x + worldDelta.x, l - bouncePast, r + bouncePast);

		positioning.offset = p;
		positioning.updateCalculations();
	}

	void OnPanComplete(SimplePanGesture gesture){
		// Snaps with bounce, so the move uses OutBounce and multiplyDurationOnBounce.
		gotoBestPlacement(true);
	}

	public void registerAudioVariables(AudioVariableMasterList master){
		master.registerAudioVariable ("Drawer Open", ref _trayOpenAudio);
		master.registerAudioVariable ("Drawer Close", ref _trayCloseAudio);
	}

	void OnTap(TapGesture gesture)
	{
		toggle ();
	}

	void gotoBestPlacement (bool bounce = false)
	{
		placeAt(isOpen, bounce);
	}

	public void bump() {
		if (!isOpen) {
			if (_tweener != null) _tweener.Kill(false);

			// The bump target is 10% of the way from closed toward open; closed 0 and open 4 give
			// 0.4.
			float normalOffset = Mathf.Lerp(offsetClosed, offsetOpen, 0.1f);

			Sequence s = DOTween.Sequence ();

			float out_d = 0.35f;
			float back_d = 0.5f;

			// The first leg moves out linearly over 0.35 s, and the second falls back to
			// offsetClosed with OutBounce over 0.5 s.
			s.Append (DOTween
				.To ((x) => {
					Vector2 r = positioning.offset;
					r.x = x;
					positioning.offset = r;
					positioning.updateCalculations();
				}, positioning.offset.x, normalOffset, out_d)
				.SetEase (Ease.Linear));

			s.Append(DOTween
				.To ((x) => {
					Vector2 r = positioning.offset;
					r.x = x;
					positioning.offset = r;
					positioning.updateCalculations();
				}, normalOffset, offsetClosed, back_d)
				.SetEase (Ease.OutBounce));


			_tweener = s;
			
			// A value of 1 is above the 0.5 threshold, so bump always triggers the long spin.
			animateKey(1);

			_tweener.OnComplete (() => {
				_tweener = null;
			});
		}
	}

	public void toggle (bool bounce = false)
	{
		placeAt(!isOpen, bounce);
	}

	public void open (bool animate = true)
	{
		if (animate)
		{
			placeAt(true);
		}
		else
		{
			Vector2 p = positioning.offset;
			p.x = offsetOpen;
			positioning.offset = p;
			positioning.updateCalculations();
			// Jumps straight to the end and reports a move of zero duration.
			if (TrayMoved != null) TrayMoved(this, true, 0);
		}
	}

	public void close (bool animate = true)
	{
		if (animate)
		{
			placeAt(false);
		}
		else
		{
			Vector2 p = positioning.offset;
			p.x = offsetClosed;
			positioning.offset = p;
			positioning.updateCalculations();
			if (TrayMoved != null) TrayMoved(this, false, 0);
		}
	}

	void placeAt (bool slideToOpen, bool bounce = false)
	{
		if (_tweener != null) _tweener.Kill(false);

		//figure out a good duration to tween
		float endVal;
		float li = moveDuration;
		if (bounce) li *= multiplyDurationOnBounce;
		// Example: moveDuration 0.5, closed 0, open 4, current 1, heading open: 3 of 4 units
		// remain, giving 0.375.
		float fullRange = Mathf.Abs(offsetClosed - offsetOpen);
		if (slideToOpen) endVal = offsetOpen;
		else endVal = offsetClosed;
		float currentToEnd = Mathf.Abs(positioning.offset.x - endVal);
		float percentToGo = currentToEnd / fullRange;
		float duration = li * percentToGo;

		_tweener = DOTween
			.To((x) => {
				Vector2 p = positioning.offset;
				p.x = x;
				positioning.offset = p;
				positioning.updateCalculations();}
			, positioning.offset.x, endVal, duration);

		// The key spin depends on distance left, not direction; more than half the range triggers
		// the long spin.
		animateKey (percentToGo);
		if (bounce)
			_tweener.SetEase(Ease.OutBounce);
		else
			_tweener.SetEase (Ease.OutSine);

		_tweener.OnComplete (() => {
			_tweener = null;
		});

		// TrayMoved fires when the move starts, carrying the target state and the computed
		// duration.
		if (TrayMoved != null) TrayMoved(this, slideToOpen, duration);
		
		if (slideToOpen && _trayOpenAudio != null)
		{
			_trayOpenAudio.pulseValue(1);
		}
		if (!slideToOpen && _trayCloseAudio != null)
		{
			_trayCloseAudio.pulseValue(1);
		}
	}

	void animateKey (float percent)
	{
		if (percent > 0.5f)
		{
			key.SetTrigger(_longAnimTrigger);
		}
		else
		{
			key.SetTrigger(_shortAnimTrigger);
		}
	}
}
