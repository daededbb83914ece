/*
 * Displays translated label text and sizes an optional collider and background to it. translate
 * runs on Awake, on enable, on a language change and on setKey. Each time it swaps in the text for
 * the stored key, resizes, and raises LabelItemTranslated. Resizing waits two end-of-frame points
 * so the text mesh bounds reflect the new text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TBLabelItem : MonoBehaviour {
	public delegate void TBLabelItemTranslatedEvent(TBLabelItem item);

	public event TBLabelItemTranslatedEvent LabelItemTranslated;

	public SysFontText         textMesh;                        // shows text
	[Header("Collider Info (Optional)")]
	public BoxCollider2D  boxCollider;
	public Vector2        padding;								 // if collider should be larger than text size
	[Header("Background Info (Optional)")]
	public Transform      background;
	public Vector2        backgroundPadding;				     // in addition to padding

	MeshRenderer        _renderer;
	Rigidbody2D         _rigidbody2D;
	/// <summary>
	/// The untranslated key, taken from the text in Awake before the first translation overwrites
	/// it.
	/// </summary>
	string              _textKey;
	
	public TBLabel      label { get;set; }						// the label connected to this item

	public Rigidbody2D  body {
		get {
			if (_rigidbody2D == null) {
				_rigidbody2D = GetComponent<Rigidbody2D>();
			}
			return _rigidbody2D;
		}
	}

	//
	// Unity
	//
	void Awake() {
		if (textMesh != null) _textKey = textMesh.Text;
		translate();
	}

	void OnEnable() {
		TBSettingsManager.LanguagedChanged += TBSettingsManager_LanguagedChanged;
		translate();
	}

	void OnDisable() {
		TBSettingsManager.LanguagedChanged -= TBSettingsManager_LanguagedChanged;
	}

	void TBSettingsManager_LanguagedChanged (TBSettingsManager manager, string language, bool byUser) {
		translate();
	}

	//
	// public
	//
	public void setKey(string key) {
		_textKey = key;
		translate();
	}

	public void translate() {
		// With no settings manager nothing happens, not even the resize or the event.
		if (TBSettingsManager.sharedInstance != null) {
			if (textMesh != null) {
				textMesh.SetLanguage(TBSettingsManager.sharedInstance.language());
				textMesh.Text = RTLSupport.makeTranslation(_textKey, TBSettingsManager.sharedInstance.language());
			}

			conformColliderToText();
			if (LabelItemTranslated != null) LabelItemTranslated(this);
		}
	}

	public void conformColliderToText() {
		if (_renderer == null && textMesh != null) _renderer = textMesh.GetComponent<MeshRenderer>();
		
		// Coroutines cannot start on inactive objects, so the resize is skipped here; the
		// translate in OnEnable resizes it later.
		if (gameObject.activeInHierarchy) StartCoroutine(colliderToTextAsync());
	}
	
	IEnumerator colliderToTextAsync() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// get size from MeshRenderer bounds
		Vector3 min = transform.InverseTransformPoint(_renderer.bounds.min);
		Vector3 max = transform.InverseTransformPoint(_renderer.bounds.max);

		Vector2 rawSize = max - min;
		// Bounds supply only the centre; the size comes from text pixels times the parent's scale,
		// so 200 px at 0.005 gives 1 unit.
		rawSize.x = textMesh.TextWidthPixels * textMesh.transform.parent.localScale.x;
		rawSize.y = textMesh.TextHeightPixels * textMesh.transform.parent.localScale.y;

		Vector3 offset = (max + min) / 2f;
		
		// adjust collider if we have one
		if (boxCollider != null) {
			boxCollider.offset = offset;
			boxCollider.size = rawSize + padding;
		}

		// adjust background too if we have one
		if (background != null) {
			background.localPosition = offset;
			// The background uses the raw text size plus backgroundPadding only.
			background.localScale = new Vector3(rawSize.x + backgroundPadding.x, rawSize.y + backgroundPadding.y, 1);
		}
	}
}
