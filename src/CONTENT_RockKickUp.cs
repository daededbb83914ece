/*
 * While enabled, listens to the building's static floor events. An added floor replays the
 * particles at the container position captured on enable. A removed floor moves the container to
 * the height of the floor now at that index before playing them, then shakes the camera.
 */
using UnityEngine;
using DG.Tweening;

public class CONTENT_RockKickUp : MonoBehaviour
{
	public ParticleSystem[] allParticles;
    public GameObject container;
	public CameraShake cameraShake;

    private Vector3 startPos;

    public void playParticles()
    {
        for (int i = 0; i < allParticles.Length; i ++)
        {
            allParticles[i].Play();
        }
    }

    public void OnEnable()
    {
        BuildingGenerator.BuildingGeneratorFloorAdded += BuildingGenerator_BuildingGeneratorFloorAdded;
        BuildingGenerator.BuildingGeneratorFloorRemoved += BuildingGenerator_BuildingGeneratorFloorRemoved;

		// Without an assigned container, the component's own GameObject is the one moved.
		if (container == null)
		{
			container = this.gameObject;
		}
        startPos = container.transform.position;
    }

    void BuildingGenerator_BuildingGeneratorFloorRemoved(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
    {
        int indexOfFloor = singleFloor.indexOfFloor;
        // If getFloor returns nothing for that index, the particles are skipped but the camera
        // shake still runs.
        SingleFloor floor = buildingGenerator.getFloor(indexOfFloor);

        if (floor != null)
        {
            float floorVertPos = floor.gameObject.transform.position.y;
            container.transform.position = new Vector3(container.transform.position.x, floorVertPos, container.transform.position.z);
            playParticles();
        }
		if (cameraShake != null)
		{
			cameraShake.OnShake();
		}
    }

    void BuildingGenerator_BuildingGeneratorFloorAdded(BuildingGenerator buildingGenerator, SingleFloor singleFloor)
    {
        container.transform.position = startPos;
        playParticles();
    }

    public void OnDisable()
    {
        BuildingGenerator.BuildingGeneratorFloorAdded -= BuildingGenerator_BuildingGeneratorFloorAdded;
        BuildingGenerator.BuildingGeneratorFloorRemoved -= BuildingGenerator_BuildingGeneratorFloorRemoved;
    }
}
