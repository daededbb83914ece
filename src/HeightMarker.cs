/*
 * Draws a vertical height gauge: two lines and a top piece run from the origin up to markerHeight
 * and totalHeight, hash marks are spaced along it, and a four-digit counter slides toward the
 * marker and shows its height in meters or feet. calculate places the parts, either at once or by
 * tweens, and at runtime rebuilds the hash marks. Update eases the counter each frame and
 * refreshes its digits through updateText. A tap switches the unit, and a pan replaces the
 * counter's target while it lasts.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using DG.Tweening;
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class HeightMarker : MonoBehaviour , IAudioVariable {
	public	const 	float	METERS_TO_FEET					=	3.28084f;
					
	[Header("Heights")]
	public	float									metersPerHashMark				=	1;
	public	float									totalHeight						=	0;
	public	float									markerHeight					=	0;
	public	float									speed							=	5;
	public	float									speedWhenPanning				=	8;
	[Header("Hash Marks")]
	public	HeightMarkerHashMark					hashMarkPrefab					=	null;
	[Header("Counter")]
	public	TextMesh								counterTextOnes					=	null;
	public	TextMesh								counterTextTens					=	null;
	public	TextMesh								counterTextHundreds				=	null;
	public	TextMesh								counterTextThousands			=	null;
	public	TextMesh								counterTextType					=	null;
	public	Transform								counterTransform				=	null;
	public	Transform								counterScaleBounceTransform		=	null;
	public	Transform								counterTextContainerTransform	=	null;
	[Header("Display Options")]
	public	bool									displayInFeet					=	false;
	public	Camera									stayInViewOfCamera				=	null;
	public	float									stayInViewOfCameraPadding		=	0;
	[FormerlySerializedAs("displayHeightMultiple")]
	public	float									metersPerWorldUnit				=	1;
	[Header("Lines & Top")]
	public	float									animationDuration				=	0.5f;
	public	SimpleLine								lowerLine						=	null;
	public	SimpleLine								upperLine						=	null;
	public	Transform								top								=	null;
	/// <summary>
	/// Last whole number written to the digits; -1 makes the next updateText rewrite them.
	/// </summary>
	private	int										_lastDisplayHeight				=	-1;
	private	List<HeightMarkerHashMark>				_hashMarks						=	new List<HeightMarkerHashMark>();
	private	bool									_panning						=	false;
	private	float									_panningHeight					=	0;
	private	AudioVariableInfo						_tapMarkerAudio;
	private	bool									_flipped						=	false;
	/// <summary>
	/// Turning the marker rotates both the counter and its text container 180 degrees about Y;
	/// setting the current value again does nothing.
	/// </summary>
	public	bool									flipped								{	
		get{
					return									_flipped;
					}
		set	{
			if (_flipped != value) {
				_flipped = value;
				if (_flipped) {
					counterTransform.SetLocalRotationEulerY(180f);
					counterTextContainerTransform.SetLocalRotationEulerY(180f);
				} else {
					counterTransform.SetLocalRotationEulerY(0f);
					counterTextContainerTransform.SetLocalRotationEulerY(0f);
				}
			}
		}
	}

	public	void registerAudioVariables(AudioVariableMasterList master)	{
		master.registerAudioVariable("Tap Height Marker", ref _tapMarkerAudio);
	}

	public	void calculate(bool animated = false) {
		Vector3	markerLocalPosition			=	Vector3.up * markerHeight;
		Vector3	topLocalPosition			=	Vector3.up * totalHeight;
		lowerLine.pointA.localPosition		=	Vector3.zero;
		if (animated) {
			// The animated path tweens the upper line's ends and the top, and redraws the lines on
			// every tween update instead of setting them once.
			upperLine.pointA.DOLocalMove(markerLocalPosition, animationDuration).OnUpdate(()		=> {
																									lowerLine.calculate();
																									upperLine.calculate();
																								});
			upperLine.pointB.DOLocalMove(topLocalPosition, animationDuration).OnUpdate(()			=>	{
																									upperLine.calculate();
																								});
			top.DOLocalMove(topLocalPosition, animationDuration);
		} else {
			lowerLine.pointB.localPosition		=	markerLocalPosition;
			lowerLine.calculate();
			upperLine.pointA.localPosition		=	markerLocalPosition;
			upperLine.pointB.localPosition		=	topLocalPosition;
			upperLine.calculate();
			top.localPosition					=	topLocalPosition;
		}
		//Only instantiate and delete hash marks on runtime
		if (Application.isPlaying) {
			calculateHashMarks(animated);
		}
	}

	private	void calculateHashMarks(bool animated) {
		// Counts whole marks that fit in the height in meters, e.g. totalHeight 10,
		// metersPerWorldUnit 2 and metersPerHashMark 5 give floor(20 / 5) = 4.
		int	hashMarkCount	=	Mathf.FloorToInt((totalHeight * metersPerWorldUnit) / metersPerHashMark);
		int	hashMarkDiff	=	hashMarkCount - _hashMarks.Count;
		// Adds marks while there are too few; each starts unpassed and, when animated, grows from
		// a tiny scale over a time that lengthens by half a second per added mark.
		for (int i = 0; i < hashMarkDiff; ++i) {
			HeightMarkerHashMark hashMark = Instantiate<HeightMarkerHashMark>(hashMarkPrefab);
			hashMark.transform.parent		=	transform;
			hashMark.setPassed(false);
			if (animated) {
				hashMark.transform.localScale	=	Vector3.one * 0.005f;
				hashMark.transform.DOScale(Vector3.one, 0.5f * i).SetEase(Ease.OutElastic);
			}
			_hashMarks.Add(hashMark);
		}
		// Removes surplus marks from the end of the list, which is the top; when animated each is
		// destroyed only after its shrink tween completes.
		hashMarkDiff	=	_hashMarks.Count - hashMarkCount;
		for (int i = 0; i < hashMarkDiff; ++i) {
			HeightMarkerHashMark hashMark	=	_hashMarks[_hashMarks.Count - 1];
			_hashMarks.RemoveAt(_hashMarks.Count - 1);
			if (animated) {
				hashMark.transform.DOScale(Vector3.one * 0.005f, 0.5f * i).SetEase(Ease.OutElastic).OnComplete(()	=> {
																												Destroy(hashMark.gameObject);
																											});
			} else {
				Destroy(hashMark.gameObject);
			}
		}
		// Marks sit one spacing apart, starting one spacing above the origin; with the numbers
		// above the spacing is 5 / 2 = 2.5, so marks land at 2.5, 5, 7.5 and 10.
		float	heightOfHashMarkInWorldUnits	=	metersPerHashMark / metersPerWorldUnit;
		for (int i = 0; i < _hashMarks.Count; ++i) {
			HeightMarkerHashMark	hashMark			=	_hashMarks[i];
			Vector3					hashMarkPosition	=	Vector3.up;
			hashMarkPosition.y							=	(i + 1) * heightOfHashMarkInWorldUnits;
			hashMark.setPassed(hashMarkPosition.y <= markerHeight);
			hashMark.transform.localPosition			=	hashMarkPosition;
		}
	}

	private	void Update() {
		Vector3	counterPosition	=	counterTransform.localPosition;
		float	heightTarget	=	markerHeight;
		float	s				=	speed;
		if (_panning) {
			heightTarget	=	_panningHeight;
			s				=	speedWhenPanning;
		}
		if (counterPosition.y != heightTarget) {
			// Moves a fraction of the remaining gap each frame, capped at the whole gap: speed 5
			// at 0.02 s per frame closes 10 percent, and tiny steps snap to the target.
			float	d	=	(heightTarget - counterPosition.y) * Mathf.Min(1, s * Time.deltaTime);
			if (Mathf.Abs(d) < 0.0005f) {
				counterPosition.y	=	heightTarget;
			} else {
				counterPosition.y	+=	d;
			}
			
			counterTransform.localPosition	=	counterPosition;
			updateText(counterPosition.y);
		}
	}

	public	void updateText() {
		updateText(counterTransform.localPosition.y);
	}

	private	void updateText(float counterHeight) {
		//Meters is * 1
		//Feet is x 3.28084
		float	ah		=	counterHeight * metersPerWorldUnit;
		if (displayInFeet) {
			ah	*=	METERS_TO_FEET;
		}	

		// Digits change only when the rounded value changes, e.g. 3.7 units at one meter per unit
		// shown in feet is 12.14, which rounds to 12.
		int		nextDisplayHeight	=	Mathf.RoundToInt(ah);
		if (nextDisplayHeight != _lastDisplayHeight) {
			string	displayHeight	=	nextDisplayHeight.ToString();
			// The string is cut to four characters and left-padded with zeros, so 12 becomes 0012,
			// and each character goes to its own text mesh.
			if (displayHeight.Length > 4) {
				displayHeight	=	displayHeight.Substring(0, 4);
			}
			for (int i = displayHeight.Length; i < 4; ++i) {
				displayHeight	=	"0" + displayHeight;
			}
			counterTextOnes.text		=	displayHeight.Substring(3, 1);
			counterTextTens.text		=	displayHeight.Substring(2, 1);
			counterTextHundreds.text	=	displayHeight.Substring(1, 1);
			counterTextThousands.text	=	displayHeight.Substring(0, 1);
			counterTextType.text		=	displayInFeet ? " ft" : " m";
			_lastDisplayHeight			=	nextDisplayHeight;
		}
	}

	private	void OnTap(TapGesture gesture) {
		displayInFeet	=	!displayInFeet;
		// Clearing the cache makes the digits and unit suffix update even if the rounded number is
		// unchanged.
		_lastDisplayHeight	=	-1;
		updateText();
		Sequence	s	=	DOTween.Sequence();
		s.Append(counterScaleBounceTransform.DOScale(Vector3.one * 1.5f, 0.25f).SetEase(Ease.InOutSine));
		s.Append(counterScaleBounceTransform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutSine));
		if (_tapMarkerAudio != null) {
			_tapMarkerAudio.pulseValue(1);
		}
	}

	private	void OnPanStart(SimplePanGesture gesture) {
		_panning	=	true;
		// Sets the pan height at once so the counter doesn't chase a value left over from an
		// earlier pan.
		OnPan(gesture);
	}
	
	private	void OnPan(SimplePanGesture gesture) {
		// Pan height is the gesture centre's world Y above this object's position, never below
		// zero.
		_panningHeight	=	Mathf.Max(0, gesture.WorldTransformCenter.y - transform.position.y);
	}
	
	private	void OnPanComplete(SimplePanGesture gesture) {
		_panning	=	false;
	}
}
