using UnityEngine;

public class ExteriorGeneratorSkyline : ExteriorGeneratorAbstract
{
	public int floorCount;
	
	private Bounds _buildingBounds;
	
	protected override void Start()
	{		
		_floorCount = floorCount;
		removeColliders = true;

		// Generate facade
		// Use the parent bounds as reference because the Facade becomes based on the collider
		_buildingBounds = transform.parent.gameObject.GetComponentInChildren<Collider2D>().bounds;

		updateFloors();
		matchFacadeToBuilding();
	}

	private void updateFloors()
	{
		_floors.Clear();
		float bot = _buildingBounds.min.y;
		float top = _buildingBounds.max.y;
		float diff = top - bot;
		float floorHeight = diff / _floorCount;
		Vector3 center = _buildingBounds.center;
		
		for(int i=0; i<_floorCount; ++i)
		{
			float height = i * floorHeight + bot;
			_floors.Add(new Vector3(center.x, height, center.z));
		}	
	}
}
