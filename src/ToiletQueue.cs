/*
 * Keeps an ordered line of people outside a toilet, placing index i at posMarker's x plus i times
 * .2. Joining walks the person to the last slot. On arrival, anyone at index MAX_QUEUE_LENGTH or
 * beyond is removed, and their manifest is replaced with frustration followed by a move to x 0.
 * pop takes the front person and walks everyone else one slot forward.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ToiletQueue : MonoBehaviour
{
	public static int MAX_QUEUE_LENGTH = 2;
	
	public int Count
	{
		get {
			return _queue.Count;
		}
	}
	
	public Transform posMarker;
	
	int _direction = 1;
	float _personSpacing = .2f;
	
	List<Person> _queue = new List<Person>();
	
	// add a person to this queue
	public Tween add(Person person)
	{
		_queue.Add(person);
		
		// move him into place; tell him he's in the last place
		return person.movePerson(posMarker.position.x + _direction * (_queue.Count -1) * _personSpacing).OnComplete(()=>personArrivedToLastPositionInQueue(person));
	}

	void personArrivedToLastPositionInQueue(Person person)
	{
		// With the limit of 2, a third person at index 2 arrives to find Count 3 and is turned
		// away.
		if (_queue.Count > MAX_QUEUE_LENGTH && _queue.IndexOf(person) >= MAX_QUEUE_LENGTH)
		{
			// queue is too long and this person was trying to join; time to be frustrated!
			remove (person);
			person.manifest.bailCurrentAction();
			person.manifest.clear();
			person.manifest.appendAction(new ExperienceFrustrationPersonAction(person), PersonActionManifest.AppendBehavior.AppendToEnd);
			person.manifest.appendAction(new MoveToPersonAction(person, 0), PersonActionManifest.AppendBehavior.AppendToEnd);
		}
		else if (_queue.Contains (person))
		{
			person.idlePerson();
		}
	}
	
	public void remove(Person person, bool recalculatePositions = false)
	{
		// Positions are recomputed only when the person was actually in the list and the caller
		// asked for it.
		if (_queue.Remove(person) && recalculatePositions)
			recalculatePeoplePositions();
	}
	
	public bool contains(Person person)
	{
		return _queue.Contains(person);
	}
	
	public void recalculatePeoplePositions()
	{
		// recalc all people's position
		var count = 0;
		foreach(Person person in _queue)
		{
			person.movePerson(posMarker.position.x + _direction * count * _personSpacing).OnComplete(()=>personAdvancedInQueue(person));
			count ++;
		}
	}

	void personAdvancedInQueue(Person person)
	{
		if (_queue.Contains(person))
		{
			person.idlePerson();
		}
	}
	
	public Person pop()
	{
		// Indexing an empty list throws, so callers check Count first, as Bathroom does.
		var p = _queue[0];
		
		remove(p, true);
		
		return p;
	}
}
