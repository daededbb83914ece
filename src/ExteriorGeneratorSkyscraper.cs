/*
 * Keeps the facade in step with the floors held by BuildingGenerator.sharedInstance. When floors
 * move, or the navigation controller reports that generation has finished, it copies each floor's
 * world position into _floors and reruns the base matching, which grows or shrinks the middle
 * pieces and places every piece. Subscriptions follow enable and disable, so the handlers only run
 * while the component is active.
 */
using UnityEngine;

public class ExteriorGeneratorSkyscraper : ExteriorGeneratorAbstract
{
	protected override void Start()
	{
		base.Start();
	}

	// It's impractical to rely on receiving a final delegate event
	// so we listen to both events flying around
	private void OnEnable()
	{
		BuildingGenerator.BuildingGeneratorFloorsMoved += BuildingGenerator_BuildingGeneratorFloorsMoved;
		
		if(navigationController)
		{
			navigationController.BuildingFloorsFinishedGenerating += NavigationController_BuildingFloorsFinishedGenerating;
			// The facade is built once right away on enable, not only when the next event arrives.
			updateFloors();
			base.matchFacadeToBuilding();
		}
	}
	
	private void OnDisable()
	{
		BuildingGenerator.BuildingGeneratorFloorsMoved -= BuildingGenerator_BuildingGeneratorFloorsMoved;
		
		if(navigationController)
		{
			navigationController.BuildingFloorsFinishedGenerating -= NavigationController_BuildingFloorsFinishedGenerating;
		}
	}
	
	private void NavigationController_BuildingFloorsFinishedGenerating(NavigationController navigationController)
	{
		updateFloors();
		base.matchFacadeToBuilding();
	}
	
	private void BuildingGenerator_BuildingGeneratorFloorsMoved(BuildingGenerator buildingGenerator)
	{
		updateFloors();
		base.matchFacadeToBuilding();
	}
	
	private void updateFloors()
	{
		// Without a shared generator, _floorCount and _floors keep their previous values, so the
		// following match reuses the last layout.
		if(BuildingGenerator.sharedInstance != null)
		{
			_floorCount = BuildingGenerator.sharedInstance.floorCount;
			_floors.Clear();
			
			for(int i=0; i<_floorCount; ++i)
			{
				_floors.Add(BuildingGenerator.sharedInstance.getFloor(i).transform.position);
			}
		}
	}
}
