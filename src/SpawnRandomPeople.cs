/*
 * While the interaction state matches TargetStateIndex, spawns people at the left screen edge on
 * the first floor at randomized intervals, up to a cap per entry into that state. Each person is
 * parented to the first floor. Each is queued to call and ride an elevator, then wander away from
 * elevator banks, then idle briefly.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class SpawnRandomPeople : MonoBehaviour
{
    [StateUUID]
    public int                  TargetStateIndex;
    public Person               personPrefab;
    public float                spawnInterval = 1.0f;
    public float                spawnAdditionalRandomInterval = 1.0f;
    public int                  maximumSpawnCountPerStateChange = 20;

    float                       _intervalTimer;
    SingleFloor                 _firstFloor;
    bool                        _canSpawnPeople = false;
    Camera                      _mainCamera;
    int                         _spawnCounter;
    int                         _debugStartWithCountInQueue;
    bool                        _debugging = false;

    public void OnEnable()
    {
        StateBehaviorManager.StateChanged += HandleInteractionStateChanged;
    }

    public void OnDisable()
    {
        StateBehaviorManager.StateChanged -= HandleInteractionStateChanged;
    }

    void Start() {
        _mainCamera = Camera.main;
        _firstFloor = BuildingGenerator.sharedInstance.firstFloor();

        if (_debugging)
        {
            for(int i = 0; i < _debugStartWithCountInQueue; i++)
            {
                spawnPerson();
            }
        }
    }

    void HandleInteractionStateChanged(int newState, int oldState)
    {
        if (newState == this.TargetStateIndex)
        {
            // Entering the target state re-arms spawning and resets the per-entry count. Leaving
            // it stops spawning but keeps the timer's leftover value.
            _canSpawnPeople = true;
            this._spawnCounter = 0;
        }

        if (oldState == this.TargetStateIndex)
        {
            _canSpawnPeople = false;
        }
    }




    void spawnPerson()
    {
        Vector3 spawnLocation;
        if (_debugging == true)
        {
            spawnLocation = new Vector3(-1.5f, 0, 0);
        }
        else
        {
            // Viewport (0,0) is the bottom-left corner, but only its x is kept below.
            spawnLocation = _mainCamera.ViewportToWorldPoint(Vector3.zero);
        }

        // The person's feet sit on the first floor's bottom edge, and depth is taken from the
        // prefab.
        spawnLocation = new Vector3(spawnLocation.x, _firstFloor.floorBoundsWorld.min.y, personPrefab.transform.position.z);

        Person person = Instantiate<Person>(personPrefab);
        person.transform.position = spawnLocation;

        person.transform.parent = _firstFloor.transform;

        // first call an elevator
        person.manifest.appendAction(new CallAndRideElevatorPersonAction(person, -1), 
            PersonActionManifest.AppendBehavior.AppendToEnd);

        person.manifest.appendAction(PersonActionFactory.randomMovePersonOnFloorAwayFromElevatorBanks(person),
            PersonActionManifest.AppendBehavior.AppendToEnd);

        person.manifest.appendAction(new IdlePersonAction(person, 0.5f),
            PersonActionManifest.AppendBehavior.AppendToEnd);

        _spawnCounter++;
    }

    void Update()
    {
        if (_canSpawnPeople && _spawnCounter < maximumSpawnCountPerStateChange)
        {
            // The timer starts at 0, so on the first entry a person appears on the first frame in
            // the target state.
            _intervalTimer -= Time.deltaTime;

            if (_intervalTimer < 0)
            {
                spawnPerson();
                // Float Random.Range includes both ends: an interval of 1 and an extra of 1 give a
                // wait of 1 to 2 seconds.
                _intervalTimer = UnityEngine.Random.Range(spawnInterval, spawnInterval + spawnAdditionalRandomInterval);
            }
        }
    }
}
