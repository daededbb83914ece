/*
 * Reloads the current color each time the navigation controller reports that the building floors
 * have finished generating; it listens only while enabled.
 */
using UnityEngine;

public class SkyscrapersSettingsManager : TBSettingsManager
{

	public NavigationController navigationController;

	protected override void OnEnable()
	{
		base.OnEnable();
		navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;

	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;

	}
	
	void NavigationController_BuildingFloorsFinishedGenerating (NavigationController navigationController)
	{
		loadCurrentColor();
	
	}
}
