/*
 * Keeps a header label centred in the part of the view not covered by an edit tray, and shrinks it
 * to fit. positionLogic sets the horizontal percentage on a relative-positioning component, and
 * scaleLogic sets a uniform scale. A tray slide runs both with animation. A language change reruns
 * position, and each retranslation reruns scale, both instantly. Widths come from the orthographic
 * camera's view in world units.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Daltevio;

public class TBLabelAdjustHeader : MonoBehaviour {

	public Camera        onCamera;
	public TBLabelItem   label;
	public TBTrayEdit    tray;
	public TBRelativePositioning positioning;
	public float         widthMargin = 0.5f;
	public float         animationDuration = 0.35f;

	/// <summary>
	/// Kept so that a new tray slide can kill a position tween still running.
	/// </summary>
	Tweener _tween;

	

	void OnEnable() {
		TBSettingsManager.LanguagedChanged += TBSettingsManager_LanguagedChanged;
		label.LabelItemTranslated += Label_LabelItemTranslated;
		tray.traySlideAndToggle.TrayMoved += Tray_traySlideAndToggle_TrayMoved;
	}

	

	void OnDisable() {
		TBSettingsManager.LanguagedChanged -= TBSettingsManager_LanguagedChanged;
		label.LabelItemTranslated -= Label_LabelItemTranslated;
		tray.traySlideAndToggle.TrayMoved -= Tray_traySlideAndToggle_TrayMoved;
	}

	void Tray_traySlideAndToggle_TrayMoved (TBTraySlideAndToggle logic, bool open, float duration) {
		positionLogic(open, true);
		scaleLogic(open, true);
	}

	void TBSettingsManager_LanguagedChanged (TBSettingsManager manager, string language, bool byUser) {
		positionLogic(tray.traySlideAndToggle.isOpen, false);
	}

	void Label_LabelItemTranslated (TBLabelItem item) {
		scaleLogic(tray.traySlideAndToggle.isOpen, false);
	}

	void positionLogic(bool trayOpen, bool animate=false) {
		Vector2 target;
		if (trayOpen) {
			float worldWidth = onCamera.orthographicSize * onCamera.aspect * 2;
			float spacePercentage = tray.trayWidth / worldWidth;
			target = positioning.percent;
			// Shifts the centre by half the tray's share of the view: size 5 and aspect 1.6 give
			// width 16, and tray width 4 gives 0.25, so x becomes 0.625.
			target.x = 0.5f + (spacePercentage / 2f);
		}
		else {
			target = positioning.percent;
			target.x = 0.5f; 
		}

		if (animate) {
			if (_tween != null) _tween.Kill(false);
			// Only x is driven; y is re-read from positioning.percent on each step so it is
			// preserved, and calculations are refreshed on every step.
			_tween = DOTween.To(delegate(float x) {
				Vector2 current = positioning.percent;
				current.x = x;
				positioning.percent = current;
				positioning.updateCalculations();
			}, positioning.percent.x, target.x, animationDuration);
		} else {
			positioning.percent = target;
			positioning.updateCalculations();
		}
	}

	void scaleLogic(bool trayOpen, bool animate=false) {
		// find out how much space we have
		float worldWidth = onCamera.orthographicSize * onCamera.aspect * 2;
		float available = worldWidth - widthMargin*2f - Mathf.Abs(positioning.offset.x);
		if (trayOpen) available -= tray.trayWidth;

		// get the current width of the label
		Vector3 currentScale = label.transform.localScale;
		// The scale is reset to one to measure the natural text width, then restored before
		// animating so the tween starts from the visible scale.
		label.transform.localScale = Vector3.one;
		Bounds b = label.textMesh.GetComponent<Renderer>().bounds;
		float width = b.size.x * label.transform.localScale.x;

		// then scale it so that it fits the available space... but only if it's too large
		float percent = Mathf.Clamp(available / width, 0.2f, 1);

		if (animate) {
			label.transform.DOKill(false);
			label.transform.localScale = currentScale;
			label.transform.DOScale(Vector3.one * percent, animationDuration);
		} else {
			label.transform.localScale = Vector3.one * percent;
		}
	}
}
