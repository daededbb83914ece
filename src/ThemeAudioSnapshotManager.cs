/*
 * Moves the audio mixer to the snapshot paired with each new theme, blending over
 * transitionDuration seconds; themes without a pair leave the mix as it is. It subscribes in Awake
 * and unsubscribes in OnDestroy, so it still responds while disabled.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class ThemeAudioSnapshotManager : MonoBehaviour
{
	[System.Serializable] public class ThemeAndSnapshot
	{
		public Theme theme;
		public AudioMixerSnapshot snapshot;
	}
	
	public ThemeAndSnapshot[] themedSnapshots;
	public float transitionDuration = 0.5f;
	
	private Dictionary<Theme, AudioMixerSnapshot> _lookup = new Dictionary<Theme, AudioMixerSnapshot> ();
	
	void Awake ()
	{
		ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
		
		for (int i = 0; i < themedSnapshots.Length; i++) {
			_lookup.Add (themedSnapshots[i].theme, themedSnapshots[i].snapshot);
		}
	}
	
	void OnDestroy ()
	{
		ThemeManager.ThemeChanged -= ThemeManager_ThemeChanged;
	}
	
	void ThemeManager_ThemeChanged (Theme theme)
	{
		AudioMixerSnapshot snapshot;

		if (_lookup.TryGetValue (theme, out snapshot)) {
			snapshot.TransitionTo (transitionDuration);
		}
	}
}
