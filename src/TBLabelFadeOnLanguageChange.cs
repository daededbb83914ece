/*
 * Flashes a text and its background after a language change: fade in, hold, fade out, then hide
 * both. Awake records the original colours and starts both objects transparent and inactive, so
 * each flash fades from nothing up to those colours.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Daltevio;

public class TBLabelFadeOnLanguageChange : MonoBehaviour {

	public SysFontText  text;
	public VertexColorPaint background;
	/// <summary>
	/// When true, only changes flagged byUser trigger the flash.
	/// </summary>
	public bool onlyActivateOnUserAction = true;
	[Header("Durations")]
	public float fadeIn = 0.5f;
	public float sustain = 2f;
	public float fadeOut = 0.5f;

	Sequence   _tween1;
	Sequence   _tween2;
	Color      _originalTextColor;
	Color      _originalBackgroundColor;
	Color      _fadeOutTextColor;
	Color      _fadeOutBackgroundColor;

	void Awake() {

		_originalTextColor = text.FontColor;
		_originalBackgroundColor = background.color;
		_fadeOutTextColor = _originalTextColor;
		_fadeOutTextColor.a = 0f;
		_fadeOutBackgroundColor = _originalBackgroundColor;
		_fadeOutBackgroundColor.a = 0f;

		text.FontColor = _fadeOutTextColor;
		background.tintColor = _fadeOutBackgroundColor;

		text.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
	}

	void OnEnable() {
		TBSettingsManager.LanguagedChanged += TBSettingsManager_LanguagedChanged;
	}

	void OnDisable() {
		TBSettingsManager.LanguagedChanged -= TBSettingsManager_LanguagedChanged;
	}

	void TBSettingsManager_LanguagedChanged (TBSettingsManager manager, string language, bool byUser) {
		if (byUser || !onlyActivateOnUserAction) {
			// Killing without completing lets a new change restart the flash; each fade reads the
			// live colour as its start, so there is no jump.
			if (_tween1 != null) _tween1.Kill(false);
			if (_tween2 != null) _tween2.Kill(false);

			_tween1 = DOTween.Sequence();
			_tween2 = DOTween.Sequence();

			text.gameObject.SetActive(true);
			background.gameObject.SetActive(true);

			_tween1.Append(DOTween.To(delegate () {
				return text.FontColor;
			}, delegate(Color x) {
				text.FontColor = x;
			}, _originalTextColor, fadeIn));
			_tween1.AppendInterval(sustain);
			_tween1.Append(DOTween.To(delegate () {
				return text.FontColor;
			}, delegate(Color x) {
				text.FontColor = x;
			}, _fadeOutTextColor, fadeOut));

			if (background != null) {
				_tween2.Append(DOTween.To(delegate () {
					return background.tintColor;
				}, delegate(Color x) {
					background.tintColor = x;
				}, _originalBackgroundColor, fadeIn));
				_tween2.AppendInterval(sustain);
				_tween2.Append(DOTween.To(delegate () {
					return background.tintColor;
				}, delegate(Color x) {
					background.tintColor = x;
				}, _fadeOutBackgroundColor, fadeOut));
			}

			// Deactivation hangs on the text sequence alone; both sequences last fadeIn plus
			// sustain plus fadeOut, so they end together.
			_tween1.AppendCallback(delegate {
				text.gameObject.SetActive(false);
				background.gameObject.SetActive(false);
			});
		}
	}
}
