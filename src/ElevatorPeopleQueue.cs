/*
 * Keeps a line of people waiting for an elevator on one floor, placing each slot at posX plus
 * direction times slot index times personSpacing. add and recalculatePeoplePositions tween people
 * into their slots and idle them on arrival only if their call is still queued. fillQueue spawns
 * new people, who then join through their own elevator-call action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ElevatorPeopleQueue : MonoBehaviour {	
	private static int _nameItr = 0;
	
	public int direction = -1;
	public float posX;
	public float personSpacing = 0.2f;
	public int sizeOfQueue = 10;
	public bool autoFillQueue;
	public int startWithCountInQueue = 0;

	public Person personPrefab;
	public SingleFloor floor;

    public List<ElevatorCall> callsQueue = new List<ElevatorCall>();


	public int count() {
		return callsQueue.Count;
	}

	//THIS LOGIC IS SHARED BETWEEN THIS FUNCTION AND fillQueue
	//UPDATE THE OTHER WHEN YOU MAKE CHANGES
	public Sequence add(ElevatorCall call) {
		callsQueue.Add(call);

		Person person = call.caller.person;
		// With posX 5, direction -1 and spacing 0.2, the third call (slot 2) walks to 5 - 0.4 =
		// 4.6.
		float xPos = posX + direction * ((callsQueue.Count-1) * personSpacing);

		Sequence s = person.movePerson(xPos,false,1.0f,tweenIdForPerson(person));		
		return s.OnComplete(() => personArrivedToLastPositionInQueue(call,person)  );		
	}
	private void personArrivedToLastPositionInQueue(ElevatorCall call, Person person) {
		// A call that is removed or popped while its person is still walking is no longer listed,
		// so that person is not set idle here.
		if(callsQueue.Contains(call)) {
			person.idlePerson();
		}
	}

	public void remove(ElevatorCall call, bool recalculate = true) {
		// Slots are reflowed only when the call was actually in the list.
		if(callsQueue.Remove(call) && recalculate) {
			recalculatePeoplePositions();
		}
	}

	public ElevatorCall pop() {
		if(callsQueue.Count > 0) {
			ElevatorCall first = callsQueue[0];
			remove(first);
			return first;
		}
		return null;
	}

	public void recalculatePeoplePositions() {
		int i = 0;
		// The slot counter advances only for calls that move someone, so the remaining people
		// close any gap a removed call leaves. currentCall gives each callback its own copy of the
		// loop's call.
		foreach(ElevatorCall call in callsQueue) {	
			Person person = call.caller.person;
			ElevatorCall currentCall = call;
			if(call != null && call.caller.person != null) {
				Sequence s = person.movePerson(posX + direction * (i++ * personSpacing),false,1.0f,tweenIdForPerson(person));			
				s.OnComplete(() => personAdvancedInQueue(currentCall,person));
			}
		}	
	}

	private void personAdvancedInQueue(ElevatorCall call, Person person) {
		if(callsQueue.Contains(call)) {
			person.idlePerson();
		}
	}

	public bool isFirstInQueue(Person person) {
		if(callsQueue.Count == 0) {
			return false;
		}
		return (callsQueue[0].caller.person == person);
	}
	public string tweenIdForPerson(Person person) {
		if(person != null) {
			return "Moving to Queue:" + person.name + person.GetHashCode();
		}
		return null;
	}

    public void fillQueue(bool initialize = false) {
		Camera cam = Camera.main;
		// dx is the distance from this queue to the camera's left edge. For example, camera x 0,
		// orthographic size 5 and aspect 1.5 put the edge at -7.5, so a queue at x 2 gives dx 9.5.
		float dx = Mathf.Abs(transform.position.x - (cam.transform.position.x - cam.orthographicSize*Camera.main.aspect));
		Vector3 deltaXpos = Vector3.left * dx;

		int fillCount = 0;
		if(initialize) {
			fillCount = startWithCountInQueue - callsQueue.Count;
		}
		else {
			fillCount = sizeOfQueue - callsQueue.Count;
		}
		
		// A count at or below zero spawns nobody. People spawned outside initialization start dx
		// to the left of their slot x, and slots count from 0 regardless of who is already queued.
		for(int i = 0; i < fillCount; i++) {
			Vector3 pos;
			pos.x = posX + direction * (i * personSpacing);

			pos.y = floor.floorBoundsWorld.min.y;

			pos.z = floor.transform.position.z;
			Person person = null;
			if(initialize) {
				person = Instantiate(personPrefab,pos,Quaternion.identity) as Person;
			}
			else {
				person = Instantiate(personPrefab,pos+deltaXpos,Quaternion.identity) as Person;
			}

			person.name = "Person " + (++(ElevatorPeopleQueue._nameItr));
			person.transform.parent = floor.transform;
			person.FloorIndex = floor.indexOfFloor;
						
			person.manifest.appendActions(PersonActionFactory.callElevatorAndGoToRandomFloor(person),PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
		}
    }
}
