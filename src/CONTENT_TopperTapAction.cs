/*
 * Runs tap actions on a building top: each OnTap plays one of topperActions, picked by
 * RandomlySelectValue or cycled in order, and counts taps to fire a rare action from
 * specialActions at set tap counts. When enabled in the scene named by the constant with
 * triggerAnActionOnEnable set, one start action is scheduled after delayStartAction seconds. The
 * static analytics event is raised from OnTap for whoever subscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CONTENT_TopperTapAction : MonoBehaviour {

	private const string sceneNameToActivateActionOnEnable="Skyscraper";

	public TopperTapAction[] topperActions;
	public TriggerType triggerType;

	[Header("Actions that are rare")]
	[Space(5)]
	public TopperTapAction[] specialActions;

	[Range(2,50)]
	public int numTapsFirstTriggerRareAction=5;
	[Range(2,50)]
	public int numTapsTriggerRareAction=5;

	[Space(5)]
	public bool triggerAnActionOnEnable;
	[HideUnless("triggerAnActionOnEnable",false)]
	public TopperTapAction[] startActionsOptions;
	[HideUnless("triggerAnActionOnEnable",false)]
	public float delayStartAction=1f;

	int _index;

	int _numTaps;
	bool _hasTriggeredSpecialAction;
	bool _animationHasFinished;

	public delegate void TapBuildingTopFirstTimeAnalyticsEvent();
	public static event TapBuildingTopFirstTimeAnalyticsEvent TapBuildingTopFirstTimeAnalytics;

	public void OnTap(TouchScript.Gestures.TapGesture tap){
		if (topperActions.Length > 0) {
			if (TapBuildingTopFirstTimeAnalytics != null) {
				TapBuildingTopFirstTimeAnalytics ();
			}

			if (triggerType == TriggerType.Random) {
				TopperTapAction action = topperActions.RandomlySelectValue ();
				action.actionOnTap ();
			} else if (triggerType == TriggerType.InOrder) {
				// Wrapping before use keeps the index in range; with three actions, taps use 0, 1,
				// 2, then 3 wraps back to 0.
				_index = _index % topperActions.Length;

				TopperTapAction action = (topperActions [_index]);
				action.actionOnTap ();

				_index++;
			}

		}

		if(specialActions.Length>0){
			// Taps are counted only while specialActions has entries.
			_numTaps++;

			if (TapBuildingTopFirstTimeAnalytics != null) {
				TapBuildingTopFirstTimeAnalytics ();
			}
		
			// With first threshold 3 and repeat 5, rare actions fire on taps 3, 5, 10, 15; the
			// Range minimum of 2 keeps the modulus from being zero.
			if (!_hasTriggeredSpecialAction) {
				if (_numTaps == numTapsFirstTriggerRareAction) {
					TopperTapAction action = specialActions.RandomlySelectValue ();
					action.actionOnTap ();

					_hasTriggeredSpecialAction = true;
				}
			} else if (_numTaps % numTapsTriggerRareAction == 0) {
				TopperTapAction action = specialActions.RandomlySelectValue ();
				action.actionOnTap ();
			}
		}
	}

	public void OnEnable(){
		if (triggerAnActionOnEnable && SceneManager.GetActiveScene ().name == sceneNameToActivateActionOnEnable && startActionsOptions.Length>0) {
			// Invoke finds the method by name, so renaming triggerRandomStartAction silently stops
			// this call.
			Invoke ("triggerRandomStartAction",delayStartAction);
		}
	}

	void triggerRandomStartAction(){
		TopperTapAction action = startActionsOptions.RandomlySelectValue ();
		action.actionOnTap ();
	}
}
