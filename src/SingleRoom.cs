/*
 * Controls one room of a building: it swaps room lighting materials, counts appliances to choose a
 * light intensity, plays sprinkler particles, sends spark and water particles sideways, runs
 * blackout flicker sequences and tracks a broken water pipe. Awake builds the appliance list and
 * sprinkler instances and then raises RoomAdded, so InitAppliance only works after Awake.
 * OnDestroy removes the appliance listeners and raises RoomRemoved. The lightEnabled state is
 * shared by ToggleLighting, Blackout and InitAppliance. The flicker coroutine handle is shared by
 * the animation starters, BlackoutWithDelay and CancelBlackout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SingleRoom : MonoBehaviour {

	/// <summary>
	/// World distance each spark or water particle tweens sideways over sparkDuration.
	/// </summary>
	private const float movementX = 2.0f;
	private const int maxRoomIndexOnFloor = 5;
	private const float sparkDuration = 1.0f;
	private const float electricWireLocalOffsetY = 0.35f;
	/// <summary>
	/// Also serves as the wait between water particle bursts in multipleWaterParticles.
	/// </summary>
	private const float sprinklerParticlesOffset = 0.15f;
	private const float waterPipeLocalOffsetY = 0.1f;
	/// <summary>
	/// Child transforms carrying this tag mark sprinkler spawn points in Utility rooms.
	/// </summary>
	private const string sprinklerTag = "sprinkler";

	public MeshRenderer backgroundMesh;

	[Header("Enable/Disable lighting")]
    public Material lightOnMaterial;
    public Material lightOffMaterial;
    [Header("Parent of meshes affected by room lights (set up manually)")]
    public GameObject[] litObjectsParents;
    [Header("Meshes affected by room lights (find them using button below)")]
	public MeshRenderer[] litObjects;
	[HideInInspector]
	public int indexOnFloor;
	[HideInInspector]
	public int floorNumber;

	[Header("Type set during FloorCreation")]
	public BuildingEnums.RoomType roomType;

	public GameObject sparkParticlesPrefab;
	public GameObject waterParticlesPrefab;
	public GameObject sprinklerParticlePrefab;
	public BoxCollider2D roomCollider;
	[Header("Special item disabled on top floor")]
	public GameObject[] itemsToDisableOnTopFloor;

	/// <summary>
	/// Found among children in Awake and may be null; the pipe methods check it before use.
	/// </summary>
	private WaterFlowPerRoom waterFlowInRoom;
	private Vector3 elecSparkPos;
	private Vector3 waterSparkPos;
	/// <summary>
	/// Utility rooms only: one sprinkler instance per tagged spawn point, played instead of
	/// sprinklerParticles.
	/// </summary>
	private List<GameObject> utilityRoomSprinklers = new List<GameObject>();
 
	public bool lightEnabled { get; set; }

	public List<ElectricalAppliance> interactiveAppliances { get; private set; }
	public int roomAppliancesCount { get; private set; }
	/// <summary>
	/// Counts appliances that started on (only when lights were enabled at init), plus TurnedOn
	/// events and minus TurnedOff events.
	/// </summary>
	public int roomAppliancesTurnedOnCount { get; private set; }

	public bool isWaterPipeBroken { get; private set; }
	 
	private GameObject sprinklerParticles;
	/// <summary>
	/// Holds only the most recently started flicker, so starting a second one overwrites the handle
	/// that BlackoutWithDelay and CancelBlackout can stop.
	/// </summary>
	private Coroutine flickerAnimCoroutine;
	public RoomPartsVisibility[] roomPartsVisibilityComponents;
	public ElectricalApplianceSpawner[] appliances;

	[Header("button 'Calculate room width' will calculate this value")]
	public float roomWidth = 1.0f;

	/// <summary>
	/// Room added event that is triggered whenever a room is created
	/// </summary>
	public static event RoomEvent RoomAdded = (room) => { };
    /// <summary>
    /// Room removed event that is triggered whenever a room is destroyed
    /// </summary>
    public static event RoomEvent RoomRemoved = (room) => { };
	/// <summary>
	/// Room lights toggled event that is triggered whenever a room's lights are switched
	/// </summary>
	public static event RoomEvent RoomLightsToggled = (room) => { };

    /// <summary>
    /// The events default to empty lambdas, so Awake, OnDestroy and the lighting methods raise them
    /// without null checks.
    /// </summary>
    public delegate void RoomEvent(SingleRoom room);

	/// <summary>
	/// RoomAdded is raised last, after every field is set, so handlers receive an initialized room.
	/// </summary>
	void Awake() {
		 
		interactiveAppliances = new List<ElectricalAppliance>();

		for (int i = 0; i < roomPartsVisibilityComponents.Length; i++) {
			DetermineRoomPartsVisibility(roomPartsVisibilityComponents[i]);
		}

		elecSparkPos = new Vector3(0, electricWireLocalOffsetY, 0);
		waterSparkPos = new Vector3(0, waterPipeLocalOffsetY, 0);

		if (sprinklerParticlePrefab != null) {
			// Created at the origin, then parented, given the prefab's local rotation and placed
			// sprinklerParticlesOffset above the room pivot.
			sprinklerParticles = (GameObject)Instantiate(sprinklerParticlePrefab, Vector3.zero, Quaternion.identity);
			sprinklerParticles.transform.parent = transform;
			sprinklerParticles.transform.localRotation = sprinklerParticlePrefab.transform.localRotation;
			sprinklerParticles.transform.localPosition = new Vector3(0, sprinklerParticlesOffset, 0);
		}

		if (roomType == BuildingEnums.RoomType.Utility) {
			// Includes the room's own transform and only active children.
			Transform[] spawnPointTransformComponents = GetComponentsInChildren<Transform>();
			for (int i = 0; i < spawnPointTransformComponents.Length; i++) {
				GameObject spawnPoint = spawnPointTransformComponents[i].gameObject;
				if (spawnPoint.CompareTag(sprinklerTag)) {
					GameObject spr = (GameObject)Instantiate(sprinklerParticlePrefab, spawnPoint.transform.position, Quaternion.identity);
					spr.transform.parent = spawnPoint.transform;
					spr.transform.localRotation = sprinklerParticlePrefab.transform.localRotation;
					spr.transform.localPosition = new Vector3(0, sprinklerParticlesOffset, 0);
					utilityRoomSprinklers.Add(spr);
				}
			}
		}
		 
        // Rooms start lit; InitAppliance reads this to decide appliance start states.
        lightEnabled = true;

		if (BuildingGenerator.sharedInstance != null && BuildingGenerator.sharedInstance.shouldDisableRoomColliders) {
			if (roomCollider != null) {
				roomCollider.enabled = false;
			}
		}

		waterFlowInRoom = GetComponentInChildren<WaterFlowPerRoom>();

		RoomAdded(this);
	}

	/// <summary>
	/// Tests only the room pivot in viewport space (0 to 1), with a 0.01 margin vertically and 0.2
	/// horizontally; for example x = 1.15 counts as visible and x = 1.25 does not.
	/// </summary>
	public bool IsApproximatelyVisible () {
		Vector3 roomPos = UnityEngine.Camera.main.WorldToViewportPoint(transform.position);

		// no need to use exact value -0.00 and 1.00
		bool isVisible = (roomPos.y > -0.01f && roomPos.y < 1.01f			// check top and bottom visible 
						&& roomPos.x >= -0.20f && roomPos.x <= 1.20f);      // check left and right visible

		return isVisible;
    }

	/// <summary>
	/// Active only if the active scene's name appears in scenesIsVisible; for ["A","B"] in scene B
	/// the part is first deactivated, then activated. An empty array leaves the part as it was.
	/// </summary>
	private void DetermineRoomPartsVisibility(RoomPartsVisibility roomPartsVisibility) {
		string currScene = SceneManager.GetActiveScene().name;
		for (int i = 0; i < roomPartsVisibility.scenesIsVisible.Length; i++) {
			if (roomPartsVisibility.scenesIsVisible[i] == currScene) {
				roomPartsVisibility.gameObject.SetActive(true);
				return;
			} else {
				roomPartsVisibility.gameObject.SetActive(false);
			}
		}
	}

	public void EnableSprinkler(bool toEnable) {
		// With no sprinkler prefab, nothing plays, not even in Utility rooms.
		if (sprinklerParticles != null) {
			if (toEnable) {
				if (roomType == BuildingEnums.RoomType.Utility) {
					if (utilityRoomSprinklers.Count > 0) {
						for (int i = 0; i < utilityRoomSprinklers.Count; i++) {
							utilityRoomSprinklers[i].GetComponent<ParticleSystem>().Play();
						}
					}
				} else {
					sprinklerParticles.GetComponent<ParticleSystem>().Play();
				}
			} else {
				if (roomType == BuildingEnums.RoomType.Utility) {
					if (utilityRoomSprinklers.Count > 0) {
						for (int i = 0; i < utilityRoomSprinklers.Count; i++) {
							utilityRoomSprinklers[i].GetComponent<ParticleSystem>().Stop();
						}
					}
				} else {
					sprinklerParticles.GetComponent<ParticleSystem>().Stop();
				}
			}
		}
	}

	/// <summary>
	/// Flips the state, applies it with audio and raises RoomLightsToggled; a spark plays only when
	/// lights come back on.
	/// </summary>
	public void ToggleLighting() {
		lightEnabled = !lightEnabled;
        UpdateLightingOnOff(lightEnabled, true);
        RoomLightsToggled(this);

		if (lightEnabled) {
			TriggerSparkle();
		}
    }

	/// <summary>
	/// Changes visuals and, when user-triggered, sends a sound message to the parent, but never
	/// changes lightEnabled; the flicker coroutines rely on that to animate without altering state.
	/// </summary>
	public void UpdateLightingOnOff(bool isOn, bool isUerTriggered = false) {
		if (isUerTriggered) {
			GameObject roomManager = transform.parent.gameObject;
			if (isOn) {
				if (roomManager != null) {
					roomManager.SendMessage("playLightsOnAudio", SendMessageOptions.DontRequireReceiver); // sound
				}
			} else {
				if (roomManager != null) {
					roomManager.SendMessage("playLightsOffAudio", SendMessageOptions.DontRequireReceiver); // sound
				}
			}
		}
		// on or off
        for (int i = 0; i < litObjects.Length; i++) {
            if (litObjects[i] != null) {
                if (isOn) {
                    litObjects[i].material = lightOnMaterial;
                } else {
                    litObjects[i].material = lightOffMaterial;
                }
            }
        }
    }
 
	/// <summary>
	/// When room lights are off, the appliance starts off whatever startsTurnedOn says and is not
	/// counted as on. Its visualOn and visualOff renderers join litObjects so later lighting
	/// changes reach them.
	/// </summary>
	public void InitAppliance(ElectricalAppliance newAppliance, bool startsTurnedOn) {
		interactiveAppliances.Add(newAppliance);
		roomAppliancesCount++;
		if (lightEnabled) {
			if (startsTurnedOn) {
				roomAppliancesTurnedOnCount++;
				newAppliance.SetInitialStatus(true);
			} else {
				newAppliance.SetInitialStatus(false);
			}
		} else {
            // turn everything off!
            newAppliance.SetInitialStatus(false);
        }

		newAppliance.TurnedOn += ApplianceTurnedOn;
		newAppliance.TurnedOff += ApplianceTurnedOff;

		// manage visual lighting inside room
		MeshRenderer rendererOn = newAppliance.visualOn.GetComponent<MeshRenderer>();
		MeshRenderer rendererOff = newAppliance.visualOff.GetComponent<MeshRenderer>();
		// Arrays have a fixed size, so the list is rebuilt and copied back.
		List<MeshRenderer> tempList = new List<MeshRenderer>();
		tempList.AddRange(litObjects);

        if (rendererOn) {
			tempList.Add(rendererOn);
		}

		if (rendererOff) {
			tempList.Add(rendererOff);
		}

		litObjects = tempList.ToArray();
	}

	void ApplianceTurnedOn(ElectricalAppliance appliance) {
        roomAppliancesTurnedOnCount++;
        
        UpdateLightIntensityInElectricityCloseUp();
    }

	void ApplianceTurnedOff(ElectricalAppliance appliance) {
        roomAppliancesTurnedOnCount--;
        UpdateLightIntensityInElectricityCloseUp();
    }

	/// <summary>
	/// Maps the fraction of appliances turned on to an index into lightIntensities; with 3 of 4 on
	/// and 5 intensities, floor(0.75 × 4) = 3. With no appliances the fraction is 1, the last
	/// entry.
	/// </summary>
	public void UpdateLightIntensityInElectricityCloseUp() {
        float percent;
        if (roomAppliancesCount == 0) {
            percent = 1;
        } else {
            percent = roomAppliancesTurnedOnCount / (float)roomAppliancesCount;
        }
		int ind = Mathf.FloorToInt(percent * (ElectricityCloseupSetup.sharedInstance.lightIntensities.Length - 1));

        for (int i = 0; i < litObjects.Length; i++) {
            if (litObjects[i] != null) {
                litObjects[i].material = ElectricityCloseupSetup.sharedInstance.lightIntensities[ind];
            }
        }
    }

	public void BlackoutAnimationEnds(){
		if (roomCollider) {
			roomCollider.enabled = true;
		}
	}

	public void BlackoutAnimationStarts() {
		if (roomCollider) {
			roomCollider.enabled = false;
		}
	}

	/// <summary>
	/// Ends by calling Blackout itself, so the visual flicker finishes with the state set to off.
	/// </summary>
	public void AnimateLightsFlickerBeforeBlackout() {
		flickerAnimCoroutine = StartCoroutine(FlickerBlackoutAnimation());
	}

	public void AnimateOnboardingLightsFlicker() {
		flickerAnimCoroutine = StartCoroutine(FlickerOnboardingAnimation());
	}

	/// <summary>
	/// Blackout is scheduled by name, so the string must match the private method below.
	/// </summary>
	public void BlackoutWithDelay(float delay) {
		if (flickerAnimCoroutine != null) {
			StopCoroutine(flickerAnimCoroutine);
		}
		Invoke("Blackout", delay);
	}

	/// <summary>
	/// Stops both the flicker and any pending Blackout, and re-enables the collider that
	/// BlackoutAnimationStarts disabled.
	/// </summary>
	public void CancelBlackout() {
		if (flickerAnimCoroutine != null) {
			StopCoroutine(flickerAnimCoroutine);
		}
		CancelInvoke("Blackout");

		if (roomCollider) {
			roomCollider.enabled = true;
		}
	}

	/// <summary>
	/// Acts only while lit, so repeated calls raise RoomLightsToggled once; unlike ToggleLighting
	/// it plays no audio and no sparkle.
	/// </summary>
	private void Blackout() {
		if (lightEnabled) {
			lightEnabled = false;
            UpdateLightingOnOff(false, false);
            RoomLightsToggled(this);
        }
	}

	/// <summary>
	/// Waits 0.08 s or 1 s with equal chance, then blinks on and off twice, ending dark without
	/// touching lightEnabled.
	/// </summary>
	private IEnumerator FlickerOnboardingAnimation() {
		float firstInterval = 0.08f;
		float rnd = UnityEngine.Random.value;
		if (rnd < 0.5f) {
			firstInterval = 1;
		}
		yield return new WaitForSeconds(firstInterval);

		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.08f);
		
		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Runs about 2.28 s in total: a 0.8 s pause, two bursts of off/on blinks each followed by 0.5
	/// s, then off and Blackout.
	/// </summary>
	private IEnumerator FlickerBlackoutAnimation() {
		float firstInterval = 0.8f;
		yield return new WaitForSeconds(firstInterval);

		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.08f);
		
		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.5f);

		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(false, false);
		yield return new WaitForSeconds(0.08f);

		UpdateLightingOnOff(true, false);
		yield return new WaitForSeconds(0.5f);

		UpdateLightingOnOff(false, false);

		Blackout();
	}

	public void TriggerSparkle() {
        triggerParticlesSpread(BuildingEnums.UtilityType.Electricity);

        GameObject roomManager = transform.parent.gameObject;
        if (roomManager != null) {
            roomManager.SendMessage("playElectricSparkAudio", SendMessageOptions.DontRequireReceiver); // sound
        }
    }

    public void TriggerWaterParticles() {
        StartCoroutine(multipleWaterParticles());

        GameObject roomManager = transform.parent.gameObject;
        if (roomManager != null) {
            roomManager.SendMessage("playTapWaterPipeAudio", SendMessageOptions.DontRequireReceiver); // sound
        }
    }

    /// <summary>
    /// Three water bursts, 0.15 s apart.
    /// </summary>
    private IEnumerator multipleWaterParticles() {
        for (int i = 0; i < 3; i++) {
			triggerParticlesSpread(BuildingEnums.UtilityType.Water);
            yield return new WaitForSeconds(sprinklerParticlesOffset);
        }
    }

    /// <summary>
    /// Index 0 and 1 send a particle right only, 2 and 3 send both ways, and 4 or above send left
    /// only. Each particle moves 2 units in world X over 1 s and then destroys itself.
    /// </summary>
    private void triggerParticlesSpread(BuildingEnums.UtilityType utilityType) {
        GameObject sparkPrefab = utilityType == BuildingEnums.UtilityType.Electricity ? sparkParticlesPrefab : waterParticlesPrefab;
		Vector3 particlesSpawnPosition = utilityType == BuildingEnums.UtilityType.Electricity ? elecSparkPos : waterSparkPos;

        if (indexOnFloor < 4) {
            GameObject sparkRight;
            sparkRight = (GameObject)Instantiate(sparkPrefab, transform.position, Quaternion.identity);

            sparkRight.transform.parent = transform;
            sparkRight.transform.localPosition = particlesSpawnPosition;
            float xPos = sparkRight.transform.position.x + movementX;
            sparkRight.transform.DOMoveX(xPos, sparkDuration).OnComplete(() => Destroy(sparkRight.gameObject));
        }

        if (indexOnFloor > 1) {
            GameObject sparkLeft;
            sparkLeft = (GameObject)Instantiate(sparkPrefab, transform.position, Quaternion.identity);

            sparkLeft.transform.parent = transform;
            sparkLeft.transform.localPosition = particlesSpawnPosition;
            float xPos = sparkLeft.transform.position.x - movementX;
            sparkLeft.transform.DOMoveX(xPos, sparkDuration).OnComplete(() => Destroy(sparkLeft.gameObject));
        }
    }

    /// <summary>
    /// Unsubscribing keeps appliances that outlive the room from calling back into it.
    /// </summary>
    void OnDestroy() {

		// remove listeners for added appliances..
		int len = interactiveAppliances.Count;
        for (int i = 0; i < len; i++) {
            interactiveAppliances[i].TurnedOn -= ApplianceTurnedOn;
            interactiveAppliances[i].TurnedOff -= ApplianceTurnedOff;
        }

		RoomRemoved(this);
	}

	/// <summary>
	/// Listed items are active on every floor except the top one.
	/// </summary>
	public void actionOnTopFloor(bool isTopFloor){
		if (itemsToDisableOnTopFloor.Length > 0) {
			for (int i = 0; i < itemsToDisableOnTopFloor.Length; i++) {
				itemsToDisableOnTopFloor[i].SetActive(!isTopFloor);
			}
		}
	}

	/// <summary>
	/// Breaks or repairs the water pipe.
	/// </summary>
	/// <param name="toBreak">If set to <c>true</c> to break, else to repair.</param>
	public void breakOrRepairWaterPipe(bool toBreak, bool setWaterFillOrEmpty = true) {
		// Does nothing at all, not even set isWaterPipeBroken, when there is no WaterFlowPerRoom.
		// Breaking empties the water and repairing fills it, unless setWaterFillOrEmpty is false.
		if (waterFlowInRoom != null) {
			if (toBreak) {
				if (waterFlowInRoom != null) {
					waterFlowInRoom.isPipeBroken = toBreak;

                    if (setWaterFillOrEmpty)
                    waterFlowInRoom.clearToEmpty();
				}
				isWaterPipeBroken = true;
			} else {
				if (waterFlowInRoom != null) {
					waterFlowInRoom.isPipeBroken = toBreak;

                    if (setWaterFillOrEmpty)
                    waterFlowInRoom.setFilledDirectly();
				}
				isWaterPipeBroken = false;
			}

		}
	}

	/// <summary> mark the room as broken even if there is no flow in the water room particle placement in the scene </summary>
	public void markWaterPipeAsBroken() {
		// Unlike breakOrRepairWaterPipe, this sets the flag without a WaterFlowPerRoom and never
		// changes the water level.
		isWaterPipeBroken = true;
		if (waterFlowInRoom != null) {
			waterFlowInRoom.isPipeBroken = true;
		}
	}
	 
}
