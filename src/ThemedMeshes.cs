/*
 * Swaps the shared meshes of listed mesh filters to the variants recorded for a theme. Outside the
 * scene named Skyline it follows the global theme events and applies the current theme on enable.
 * Inside that scene, Start applies the theme of the parent MinatureBuilding once. Records are
 * grouped by theme on first use, and a theme equal to the last one applied is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThemedMeshes : MonoBehaviour
{
	[System.Serializable] public class ThemedMeshRecord
	{
		public MeshFilter meshFilter;
		public Mesh mesh;
		public Theme theme;

		public ThemedMeshRecord (MeshFilter meshFilter, Mesh mesh, Theme theme)
		{
			this.meshFilter = meshFilter;
			this.mesh = mesh;
			this.theme = theme;
		}
	}
	
	public ThemedMeshRecord[] themedMeshRecords;
	
	/// <summary>
	/// Starts as AllThemes so the first real theme passes the repeat check.
	/// </summary>
	private Theme _theme = Theme.AllThemes;
	private Dictionary<Theme, List<ThemedMeshRecord>> _lookup;
	
	void lazyInit ()
	{
		if (_lookup == null) {
			_lookup = new Dictionary<Theme, List<ThemedMeshRecord>> ();
			
			for (int i = 0; i < themedMeshRecords.Length; i++) {
				ThemedMeshRecord themedMeshRecord = themedMeshRecords[i];
				
				List<ThemedMeshRecord> themedRecords;
				
				if (!_lookup.TryGetValue (themedMeshRecord.theme, out themedRecords)) {
					themedRecords = new List<ThemedMeshRecord> ();
					_lookup.Add (themedMeshRecord.theme, themedRecords);
				}
				
				themedRecords.Add (themedMeshRecord);
			}
		}
	}
	
	void OnEnable ()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "Skyline") {
			ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
			
			// ThemeManager maps AllThemes to Gray, so AllThemes here only means no theme has been
			// set yet; nothing is applied until the first change event.
			if (ThemeManager.currentTheme != Theme.AllThemes) {
				ThemeManager_ThemeChanged (ThemeManager.currentTheme);
			}
		}
	}
	
	void OnDisable ()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "Skyline") {
			ThemeManager.ThemeChanged -= ThemeManager_ThemeChanged;
		}
	}
	void Start () {
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Skyline") {
			MinatureBuilding building = GetComponentInParent<MinatureBuilding>();
			if (building != null) {
				setTheme (building.theme);
			}
		}
	}

	public void setTheme (Theme theme)
	{
		ThemeManager_ThemeChanged (theme);
	}
	
	void ThemeManager_ThemeChanged (Theme theme)
	{
		if (_theme != theme) {
			_theme = theme;
			
			lazyInit ();
			
			List<ThemedMeshRecord> recordsForTheme;
			
			if (_lookup.TryGetValue (theme, out recordsForTheme)) {
				for (int i = 0; i < recordsForTheme.Count; i++) {
					ThemedMeshRecord record = recordsForTheme [i];
					
					// Filters with no record for the new theme keep whatever mesh they had.
					record.meshFilter.sharedMesh = record.mesh;
				}
			}
		}
	}
}
