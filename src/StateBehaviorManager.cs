/*
 * Keeps one named list of states and the index of the current one, and announces every change
 * through two static events that carry the new and old state UUIDs. Callers move between states by
 * index, name or UUID, and every route ends in setStateIndex. That method rejects out-of-range
 * indices and ignores a move to the state that is already current. Before any state is set the
 * index is -1, the name getters yield empty or null, and the UUID getters yield 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StateBehaviorManager : MonoBehaviour
{
	public const int kUndefinedStateIndex = -1;
	
	[System.Serializable] public class StateInfo
	{
		public string name;
		public int uuid;
		
		public StateInfo()
		{
			name = "Name";
			// A hash of a new GUID; lookups elsewhere match on this value rather than on the name.
			uuid = Guid.NewGuid().GetHashCode();
		}
	}
	
	public delegate void StateChangedEvent (int newStateUUID, int oldStateUUID);
	
	public static event StateChangedEvent StateChanged;
	public static event StateChangedEvent StateWillChange;

	public bool setStateOnStart = false;
	[StateUUID]public int startInState;

	[HideInInspector] public List<StateInfo> states = new List<StateInfo>();

	private int _currentStateIndex = kUndefinedStateIndex;
	public string currentState
	{
		get { return validStateIndex(_currentStateIndex) ? states[_currentStateIndex].name : string.Empty; }
	}

	public int currentStateUUID
	{
		get { return validStateIndex(_currentStateIndex) ? states[_currentStateIndex].uuid : 0; }
	}
	
	public int currentStateIndex
	{
		get { return _currentStateIndex; }
	}
	
	private static StateBehaviorManager _instance;
	public static StateBehaviorManager sharedInstance
	{
		get
		{
			// Outside play mode no Awake has run to set the instance, so the editor finds it by
			// search. During play only the instance registered in Awake is returned, which is null
			// before Awake and after OnDisable.
			if (_instance == null && !Application.isPlaying) {
				_instance = FindObjectOfType<StateBehaviorManager>();
			}

			return _instance;
		}
	}
	
	void Awake()
	{
		// The first instance wins; a later duplicate destroys its whole GameObject, not just this
		// component.
		if (_instance == null)
			_instance = this;
		else if(this != _instance)
			Destroy(this.gameObject);
	}

	void Start ()
	{
		if (setStateOnStart)
			setStateUUID (startInState);
	}
	
	void OnDisable()
	{
		if(_instance == this)
			_instance = null;
	}
	
	public int indexForStateName(string name)
	{
		for (int i = 0; i < states.Count; i++) {
			if (name == states[i].name)
				return i;
		}
		
		return kUndefinedStateIndex;
	}
	
	public int indexForStateUUID(int uuid)
	{
		for (int i = 0; i < states.Count; i++) {
			if (uuid == states[i].uuid)
				return i;
		}
		
		return kUndefinedStateIndex;
	}
	
	public string stateNameForIndex(int index)
	{
		if (index >= 0 && index < states.Count) {
			return states[index].name;
		}
		return null;
	}
	
	public int stateUUIDForIndex(int index)
	{
		if (index >= 0 && index < states.Count) {
			return states[index].uuid;
		}
		return 0;
	}
	
	public string stateNameForUUID(int uuid)
	{
		for (int i = 0; i < states.Count; i++) {
			if (uuid == states[i].uuid)
				return states[i].name;
		}
		return null;
	}
	
	public int stateIndexForUUID(int uuid)
	{
		for (int i = 0; i < states.Count; i++) {
			if (uuid == states[i].uuid)
				return i;
		}
		return kUndefinedStateIndex;
	}
	
	public int stateUUIDForName(string name)
	{
		for (int i = 0; i < states.Count; i++) {
			if (name == states[i].name)
				return states[i].uuid;
		}
		return 0;
	}
	
	public string[] allStateNames()
	{
		int i = 0;
		string[] values = new string[states.Count];
		foreach (StateInfo info in states)
			values[i++] = info.name;
		return values;
	}
	
	public int[] allStateUUIDs()
	{
		int i = 0;
		int[] values = new int[states.Count];
		foreach (StateInfo info in states)
			values[i++] = info.uuid;
		return values;
	}
	
	public bool validStateIndex(int index)
	{
		return index >= 0 && index < states.Count;
	}

	public void setToNextState()
	{
		int index = _currentStateIndex + 1;
		// From the undefined index -1 this gives 0, and past the last state it wraps to 0.
		if (index < 0 || index >= states.Count) index = 0;
		setStateIndex (index);
	}

	public void setToPreviousState()
	{
		int index = _currentStateIndex - 1;
		// Wraps from 0 or -1 to the last state; with no states this yields -1, which setStateIndex
		// rejects.
		if (index < 0) index = states.Count - 1;
		setStateIndex (index);
	}
	
	public bool setStateUUID (int uuid)
	{
		return setStateIndex(stateIndexForUUID(uuid));
	}
	
	public bool setStateIndex (int index)
	{
		if (validStateIndex(index)) {
			int oldUUID = 0;
			int newUUID = 0;
			
			if (validStateIndex(_currentStateIndex)) {
				oldUUID = states[_currentStateIndex].uuid;
			}
			
			newUUID = states[index].uuid;

			// StateWillChange fires while currentStateIndex still holds the old state, and
			// StateChanged fires after it is updated. When the UUID is unchanged, no event fires
			// and false is returned.
			if (oldUUID != newUUID) {
				if (StateWillChange != null)
					StateWillChange (newUUID, oldUUID);
				
				_currentStateIndex = index;
				
				if (StateChanged != null)
					StateChanged (newUUID, oldUUID);
				
				return true;
			}
		}
		
		return false;
	}
	
	public bool setStateIndex (string stateName)
	{
		return setStateIndex (indexForStateName (stateName));
	}
}
