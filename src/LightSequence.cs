/*
 * Animates the tint colors of grouped VertexColorPaint meshes through named light patterns on
 * request. Awake can set every mesh to offColor first. triggerLightPatternOnce starts coroutines
 * for the chosen pattern. These are fades toward one color, on-then-off pulses, alternating even
 * and odd groups, or a sequence that lights one mesh after another. The on color is either onColor
 * or one value picked from onColors per trigger. Nothing stops earlier coroutines, so patterns
 * triggered close together run at the same time on the same meshes.
 */
using UnityEngine;
using System.Collections;

public class LightSequence : MonoBehaviour {
	
	
	public enum LightPattern {
		Off,
		Alternate,
		Sequencial,
		AllOn,
		AllBlink
	}
	
	public GridColorPattern.MeshGroup[] targets;
	public bool useRandomOnColors;
	public Color onColor;
	[HideUnlessAttribute("useRandomOnColors", false)]
	public Color[] onColors;
	/// <summary>
	/// The default off color is white with zero alpha.
	/// </summary>
	public Color offColor = new Color(1f,1f,1f,0f);
	public float blinkDuration = 0.5f;
	public bool startOff = true;
	
	public void Awake() {
		if (startOff) {
			for (int i=0; i< targets.Length; i++) {
				for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
					targets [i].meshesInGroup [j].tintColor = offColor;
				}
			}
		}
	}
	
	#region Light pattern handling
	public void triggerLightPatternOnce (LightPattern pattern) {
		// Unity does not allow starting coroutines on an inactive object, so the request is
		// dropped instead.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		switch (pattern) {
		case LightPattern.Off:
			for (int i=0; i<targets.Length; i++) {
				for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
					// Every mesh fades toward offColor over blinkDuration, each in its own
					// coroutine running in parallel.
					StartCoroutine (AnimateTintColor (targets [i].meshesInGroup [j], offColor, blinkDuration));
				}
			}
			
			break;
		case LightPattern.Alternate:
			StartCoroutine (AlternateBlink (2));
			break;
		case LightPattern.AllOn:
			// One color is picked per trigger and shared by every mesh, so all lights match.
			Color colorToUseForAllOn = useRandomOnColors ? onColors.RandomlySelectValue () : onColor;
			for (int i=0; i<targets.Length; i++) {
				for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
					StartCoroutine (AnimateTintColor (targets [i].meshesInGroup [j], colorToUseForAllOn, blinkDuration));
				}
			}
			break;
		case LightPattern.Sequencial:
			StartCoroutine (SequencialBlink ());
			break;
		case LightPattern.AllBlink:
			Color colorToUseForAllBlink = useRandomOnColors ? onColors.RandomlySelectValue () : onColor;
			for (int i=0; i<targets.Length; i++) {
				for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
					// Each mesh pulses twice, and each half-pulse lasts blinkDuration, so with the
					// default 0.5 the blink takes about 2 seconds.
					StartCoroutine (AnimateTintColorOnThenOff (targets [i].meshesInGroup [j], colorToUseForAllBlink, offColor, blinkDuration, 2));
				}
			}
			break;
		// Reached only by an int cast to LightPattern outside the five named values; each mesh
		// then pulses once.
		default:
			Color colorToUseForDefault = useRandomOnColors ? onColors.RandomlySelectValue () : onColor;
			for (int i=0; i<targets.Length; i++) {
				for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
					StartCoroutine (AnimateTintColorOnThenOff (targets [i].meshesInGroup [j], colorToUseForDefault, offColor, blinkDuration));
				}
			}
			
			break;
		}
	}
	
	private IEnumerator AnimateTintColor (VertexColorPaint mesh, Color targetColor, float duration = 0.5f) {
		if (!gameObject.activeInHierarchy) {
			yield return null;
		}
		float t = 0f;
		while (t < duration) {
			t += Time.deltaTime;
			// Lerping from the mesh's current color instead of a fixed start makes the change ease
			// out, landing on the target as the fraction reaches 1.
			float lerp = t.Remap (0f, duration, 0f, 1f);
			Color c = Color.Lerp(mesh.tintColor, targetColor, lerp);
			mesh.tintColor = c;
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator AlternateBlink (int numTimes = 1) {
		if (!gameObject.activeInHierarchy) {
			yield return null;
		}
		Color colorToUse = useRandomOnColors ? onColors.RandomlySelectValue () : onColor;
		
		for (int n=0; n<numTimes; n++) {
			// on
			for (int i=0; i<targets.Length; i++) {
				// Even-index groups light while odd ones go dark for 0.5 seconds, then the roles
				// swap for 0.2 seconds. With numTimes 2 this takes 1.4 seconds before the final
				// fade.
				if (i % 2 == 0) {
					for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
						targets [i].meshesInGroup [j].tintColor = colorToUse;
					}
				} else {
					for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
						targets [i].meshesInGroup [j].tintColor = offColor;
					}
				}
			}
			
			yield return new WaitForSeconds (0.5f);
			
			// off
			for (int i=0; i<targets.Length; i++) {
				if (i % 2 != 0) {
					for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
						targets [i].meshesInGroup [j].tintColor = colorToUse;
					}
				} else {
					for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
						targets [i].meshesInGroup [j].tintColor = offColor;
					}
				}
			}
			yield return new WaitForSeconds (0.2f);
		}
		
		
		// Ends the pattern by fading every mesh to offColor, so no group is left lit.
		for (int i=0; i<targets.Length; i++) {
			for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
				StartCoroutine (AnimateTintColor (targets [i].meshesInGroup [j], offColor, blinkDuration));
			}
		}
		
	}
	
	private IEnumerator SequencialBlink () {
		
		if (!gameObject.activeInHierarchy) {
			yield return null;
		}
		Color colorToUse = useRandomOnColors ? onColors.RandomlySelectValue () : onColor;
		
		
		for (int i=0; i<targets.Length; i++) {
			for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
				// Yielding on the nested coroutine waits for each pulse to finish, so the meshes
				// light strictly in order. Each mesh takes about 0.08 seconds: 0.04 seconds on and
				// 0.04 seconds off.
				yield return StartCoroutine (AnimateTintColorOnThenOff (targets [i].meshesInGroup [j], colorToUse, offColor, 0.04f, 1));
			}
		}
		
		// After this pause the same ordered sweep runs a second time.
		yield return new WaitForSeconds (blinkDuration);
		for (int i=0; i<targets.Length; i++) {
			for (int j=0; j<targets[i].meshesInGroup.Length; j++) {
				yield return StartCoroutine (AnimateTintColorOnThenOff (targets [i].meshesInGroup [j], colorToUse, offColor, 0.04f, 1));
			}
		}
		
		
	}
	
	/// <summary>
	/// The onColor and offColor parameters hide the fields of the same names, so only the passed
	/// colors are used.
	/// </summary>
	private IEnumerator AnimateTintColorOnThenOff (VertexColorPaint mesh, Color onColor, Color offColor, float duration = 0.5f, int numTimes = 1) {
		if (!gameObject.activeInHierarchy) {
			yield return null;
		}
		for (int i=0; i<numTimes; i++) {
			float t = 0f;
			while (t < duration) {
				t += Time.deltaTime;
				// Each pulse lasts two durations, one fading toward onColor and one fading back
				// toward offColor, repeated numTimes.
				float lerp = t.Remap (0f, duration, 0f, 1f);
				Color c = Color.Lerp(mesh.tintColor, onColor, lerp);
				mesh.tintColor = c;
				yield return new WaitForEndOfFrame();
			}
			
			float p = 0f;
			while (p < duration) {
				p += Time.deltaTime;
				float lerp = p.Remap (0f, duration, 0f, 1f);
				Color c = Color.Lerp(mesh.tintColor, offColor, lerp);
				mesh.tintColor = c;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion
	
}
