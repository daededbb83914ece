/*
 * Runs a timed water hazard. Start calls startHazard, waits, then calls spreadHazard, which looks
 * within spreadRadius first for a utility or basement floor (a pump break) and otherwise for a
 * room (a pipe break), raising the matching static event. After hazardDuration, stopHazard runs
 * and the object is destroyed two seconds later. hazardType and hazardFloor are set during the
 * spread and decide what stopHazard does. killHazard is a separate exit that clears the child
 * hazard signs and destroys the object after one second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class WaterBreakHazard : Hazard
{
	/// <summary>
	/// Records which branch of spreadHazard succeeded, and stays none if neither search finds
	/// anything.
	/// </summary>
	public enum waterHazardType
	{
		roomHazard = 0,
		waterPumpHazard,
		none
	};

	/// <summary>
	/// The events are static, so a listener subscribes once for all hazard instances; each event is
	/// null-checked before raising because it may have no listeners.
	/// </summary>
	public delegate void WaterPipeBreakEvent (Vector3 hazardPosition, float spreadRadius);
	public static event WaterPipeBreakEvent WaterPipeBreakGlobal;

	public delegate void WaterPumpBreakEvent (int utilityFloorNumber);
	public static event WaterPumpBreakEvent WaterPumpBreakGlobal;

	public delegate void WaterPumpRepairEvent (int utilityFloorNumber);
	public static event WaterPumpRepairEvent WaterPumpRepairGlobal;

	/// <summary>
	/// Passed to WaterPumpBreakGlobal in place of a floor number when the hit is a BasementFloor
	/// rather than a SingleFloor.
	/// </summary>
	private const int basementFloorNumber = -1;

	[Range(0, 5)]
	public float secondsBeforeSpreadOrEffect;

	[Range(0, 5)]
	public float spreadRadius = 2;

	[Header("For Raycast")]
	public LayerMask roomLayer;

	[Header("For Raycast")]
	public LayerMask floorLayer;

	[Range(1, 20)]
	public float hazardDuration = 1;

	[ReadOnly]
	public waterHazardType hazardType = waterHazardType.none;

	public GameObject pipeBrokenSign;

	[ReadOnly]
	public SingleFloor hazardFloor;

	/// <summary>
	/// Preallocated buffers for the NonAlloc overlap queries: 80 room results and 20 floor results,
	/// and overlaps beyond those sizes are not returned.
	/// </summary>
	Collider2D[] _raycastCache = new Collider2D[80];
	List<SingleRoom> _roomsCache = new List<SingleRoom>();

	Collider2D[] _raycastCacheFloors = new Collider2D[20];
	List<SingleFloor> _floorsCache = new List<SingleFloor>();

	/// <summary>
	/// The order of steps matters. The spread waits secondsBeforeSpreadOrEffect, the stop waits a
	/// further hazardDuration, and destruction waits two more seconds; with 0 and 1, the spread
	/// runs at 0s, the stop at 1s and destruction at 3s.
	/// </summary>
	IEnumerator Start()
	{
		startHazard();
		yield return new WaitForSeconds(secondsBeforeSpreadOrEffect);
		spreadHazard();

		yield return new WaitForSeconds(hazardDuration);
		stopHazard();
		yield return new WaitForSeconds(2);
		Destroy(gameObject);

	}

	public override bool canStart ()
	{
		return true;
	}
	public override void startHazard ()
	{
		base.startHazard();
	}

	public override void spreadHazard ()
	{
		base.spreadHazard();

		// The pump search runs first, and rooms are searched and their pipes broken only when no
		// utility or basement floor overlaps.
		bool foundUtilityFloor = raycastToWaterPumps();
		if (!foundUtilityFloor)
		{
			raycastToRooms();
		}
		
	}

	public override void stopHazard ()
	{
		base.stopHazard();

		// Only a room break whose floor was resolved is repaired here; pump breaks are left alone
		// by stopHazard.
		if (hazardType == waterHazardType.roomHazard && hazardFloor != null)
		{
			hazardFloor.floorCreator.repairWaterPipe();

			if (WaterPumpRepairGlobal != null)
			{
				WaterPumpRepairGlobal(0);
			}
		}
	}

	public void killHazard ()
	{
		UtilityHazardSign[] signs = GetComponentsInChildren<UtilityHazardSign>();
		for (int i = 0; i < signs.Length; i++)
		{
			signs[i].removeHazard();
		}
		StartCoroutine(selfDestroy());
	}

	IEnumerator selfDestroy ()
	{
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}

	/// <summary>
	/// Returns true on the first collider that is a Utility SingleFloor or a BasementFloor; a
	/// SingleFloor of another type is skipped without checking it for a BasementFloor.
	/// </summary>
	bool raycastToWaterPumps ()
	{
		int cacheCount = Physics2D.OverlapCircleNonAlloc(transform.position, spreadRadius, _raycastCacheFloors, floorLayer);
		if (cacheCount > 0)
		{
			if (cacheCount > _raycastCacheFloors.Length)
			{
				cacheCount = _raycastCacheFloors.Length;
			}
			_floorsCache.Clear();
			for (int i = 0; i < cacheCount; i++)
			{
				SingleFloor floor = _raycastCacheFloors[i].gameObject.GetComponent<SingleFloor>();
				if (floor != null)
				{
					if (floor.floorType == BuildingEnums.FloorType.Utility)
					{
						hazardType = waterHazardType.waterPumpHazard;
						if (WaterPumpBreakGlobal != null)
						{
							WaterPumpBreakGlobal(floor.floorNumber);
						}
						hazardFloor = floor;
						return true;
					}
				}
				else
				{
					BasementFloor basementFloor = _raycastCacheFloors[i].gameObject.GetComponent<BasementFloor>();
					if (basementFloor != null)
					{
						hazardType = waterHazardType.waterPumpHazard;
						if (WaterPumpBreakGlobal != null)
						{
							WaterPumpBreakGlobal(basementFloorNumber);
						}

						hazardFloor = null;
						return true;
					}

				}
			}
		}

		return false;
	}

	/// <summary>
	/// Breaks only the first SingleRoom found, because the loop stops after one. It parents the
	/// optional sign to this object so killHazard can find it, then resolves that room's floor.
	/// </summary>
	void raycastToRooms ()
	{
		SingleRoom firstBroken = null;

		int cacheCount = Physics2D.OverlapCircleNonAlloc(transform.position, spreadRadius, _raycastCache, roomLayer);
		if (cacheCount > 0)
		{
			if (cacheCount > _raycastCache.Length)
			{
				cacheCount = _raycastCache.Length;
			}
			_roomsCache.Clear();
			for (int i = 0; i < cacheCount; i++)
			{
				SingleRoom room = _raycastCache[i].gameObject.GetComponent<SingleRoom>();
				if (room != null)
				{
					room.markWaterPipeAsBroken();
					hazardType = waterHazardType.roomHazard;

					if (pipeBrokenSign != null)
					{
						GameObject signInstance = Instantiate(pipeBrokenSign, room.gameObject.transform.position, Quaternion.identity) as GameObject;
						signInstance.transform.parent = transform;
					}

					_roomsCache.Add(room);
					firstBroken = room;
					break;
				}
			}
		}

		if (firstBroken != null)
		{
			SingleFloor foundFloor = BuildingGenerator.sharedInstance.floorAtWorldPosition(firstBroken.transform.position, 0.005f, null);		
			if (foundFloor != null)
			{
				hazardFloor = foundFloor;
				if (WaterPipeBreakGlobal != null)
				{
					// The event reports a point half a unit left of the room's position, with a
					// radius of three times spreadRadius; for example, a radius of 2 gives 6.
					Vector3 breakPos = firstBroken.transform.position + new Vector3(-0.5f, 0, 0);
					WaterPipeBreakGlobal(breakPos, spreadRadius * 3);
				}
				foundFloor.updateWaterPipeBreakOnFloor();
			}

		}
	}
}
