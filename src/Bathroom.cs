using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Bathroom : MonoBehaviour, IAudioVariable
{
	public ToiletSeat toiletSeat;
	public ToiletQueue toiletQueue;
	public WashBasin washBasin;
	
	private Coroutine _spawnWasteParticleCoroutine;
	private Coroutine _finishWashingHandsCoroutine;

	private int _poopLayer;
	private bool _dirty;
	private bool _pipesBlocked;

	private bool _inUse;
	public bool InUse
	{
		get
		{
			return _inUse;
		}
	}
	
	private AudioVariableInfo _poopSound;
	private AudioVariableInfo _peeSound;
	private AudioVariableInfo _flushSound;
	private AudioVariableInfo _sinkSound;
	
	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Poop Sound", ref _poopSound);
		master.registerAudioVariable("Pee Sound", ref _peeSound);
		master.registerAudioVariable("Flush Sound", ref _flushSound);
		master.registerAudioVariable("Sink Sound", ref _sinkSound);
	}

	// Use this for initialization
	void Start () 
	{
		AudioVariableMasterList.registerAudioVariables(this);
		
		_poopLayer = 1 << LayerMask.NameToLayer("Poop");
	
		toiletSeat = GetComponentInChildren<ToiletSeat>();
	}

	public void EnterToiletOrQueueOutside(Person person, UseToiletPersonAction action)
	{
		if (!_inUse && toiletQueue.Count == 0)
		{
			// no one is using bathroom or in queue, you're free to go in
			PersonUsesToilet(person, action);
		}
		else
		{
			// bathroom is occupied or there are people waiting in the queue
			action.StartQueuingOutsideBathroom();
			toiletQueue.add(person);
		}
	}

	public void PersonUsesToilet(Person person, UseToiletPersonAction action)
	{
		// randomize event
		bool pee = Random.value > .25f;
		_inUse = true;

		// move person -- on complete => HandlePersonArrivedToToilet()
		float toiletPosX = pee
			? toiletSeat.personUsingToiletPeePosition.position.x
			: toiletSeat.personUsingToiletPooPosition.position.x;
		person.movePerson(toiletPosX).OnComplete(() => HandlePersonArrivedToToilet(person, pee, action));
		action.EnteringBathroom();
	}

	bool CheckOtherFloorPipesBlocked()
	{
		var hits = Physics2D.RaycastAll(toiletSeat.pipeClogPos.position, Vector2.down, .1f, _poopLayer);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits != null && hits[i].collider != null && hits[i].collider.name.Contains("Particle"))
				return true;
		}

		return false;
	}
	
	void HandlePersonArrivedToToilet(Person person, bool pee, UseToiletPersonAction action)
	{
		if (toiletSeat.IsCloggedByObjectOnThisFloor())
		{
			// IF pipes are blocked on this floor
			_pipesBlocked = true;
		}
		else if (CheckOtherFloorPipesBlocked())
		{
			// OR the floor is full of poo
			_pipesBlocked = true;
		}
		else{
			_pipesBlocked = false;
			_dirty = false;
		}

		if (_pipesBlocked && _dirty)
		{
			personShowsFrustrationAndLeavesBathroom(person, action);
			return;
		}

		person.idlePerson();

		// spawn waste particle animation -> HandlePersonFinishUsingToilet
		_spawnWasteParticleCoroutine = StartCoroutine(SpawnWasteParticle(person, pee, action));
	}
	
	void personShowsFrustrationAndLeavesBathroom(Person person, UseToiletPersonAction action)
	{
		person.idlePerson();
		person.updateDirectionFacing(0);

		// frustration animation
		person.animateFrustration();
		
		// move to start of queue (behind the toilet)
		person.movePerson(toiletQueue.posMarker.position.x).SetDelay(person.getFrustrationAnimationLength()).OnComplete(() => HandlePersonLeftBathroomFrustrated(person, action));
	}
	
	IEnumerator SpawnWasteParticle(Person person, bool pee, UseToiletPersonAction action)
	{
		// pause
		yield return new WaitForSeconds(.5f);
		int wasteCount = 0;
		Vector3 spawnPos = pee ? toiletSeat.spawnPeeParticlesPos.position : toiletSeat.spawnPooParticlesPos.position;
		
		// spawn a bunch of trailing waste particles
		while (wasteCount < 15)
		{
			// pipes get blocked part way through dumping, for whatever reason
			if (toiletSeat.IsCloggedByObjectOnThisFloor())
			{
				_pipesBlocked = true; // this signals waste to only spawn in the toilet, which is handled in the inner if()
			}
			if (_pipesBlocked)
			{
				spawnPos = toiletSeat.GetRandomWasteSpawnPos();
			}
			
			GameObject newParticle;
			if (pee)
			{
				newParticle = Instantiate(toiletSeat.peeParticlePrefab, spawnPos, Quaternion.identity) as GameObject;
				
				if (_peeSound != null)
				{
					if (_peeSound.value < 1f)
						_peeSound.setValue(1f);
				}
			}
			else
			{
				newParticle = Instantiate(toiletSeat.pooParticlePrefab, spawnPos, Quaternion.identity) as GameObject;
				
				if (_poopSound != null)
				{
					if (_poopSound.value < 1f)
						_poopSound.setValue(1f);
				}
			}
			wasteCount++;
			
			yield return new WaitForSeconds(.2f);
		}
		
		if (_peeSound != null)
			_peeSound.setValue(0f);
		
		if (_poopSound != null)
			_poopSound.setValue(0f);
		
		// let the last particle get visible
		// anim state (normal)
		yield return new WaitForSeconds(.7f);
		
		if (_pipesBlocked)
		{
			_dirty = true;
			
			// make sure it's off in case the pipes got blocked mid blast
			if (_peeSound != null)
				_peeSound.setValue(0f);
			if (_poopSound != null)
				_poopSound.setValue(0f);
		}
		else
		{
			// anim state (flush)
			if (_flushSound != null)
				_flushSound.pulseValue(1);
		}

		action.Finish();
	}
	
	public void WashHands(Person person, WashHandsPersonAction washHandsPersonAction)
	{
		// move to wash hands position
		person.movePerson(washBasin.GetWashHandsPosition().position.x).OnComplete(()=> HandlePersonArrivedToWashBasin(person, washHandsPersonAction));
	}
	
	void HandlePersonArrivedToWashBasin(Person person, WashHandsPersonAction washHandsPersonAction)
	{
		person.updateDirectionFacing(180);
		person.idlePerson();
		
		// animate interact for 4 seconds
		// washing!
		person.animateInteract();
		
		if (_sinkSound != null)
			_sinkSound.pulseValue();
		
		// wait 4s -> FinishWashingHands
		_finishWashingHandsCoroutine = StartCoroutine(FinishWashingHands(person, washHandsPersonAction));
	}
	
	IEnumerator FinishWashingHands( Person person, WashHandsPersonAction washHandsPersonAction )
	{
		yield return new WaitForSeconds(4);
		// on finish -> HandlePersonLeftBathroom
		person.movePerson(toiletQueue.posMarker.position.x).OnComplete(()=> HandlePersonLeftBathroomSatisfied(person, washHandsPersonAction));
	}

	void HandlePersonLeftBathroomSatisfied( Person person, WashHandsPersonAction washHandsPersonAction )
	{
		washHandsPersonAction.Finish();
		AfterPersonLeftBathroom();
	}
	
	void HandlePersonLeftBathroomFrustrated(Person person, UseToiletPersonAction action)
	{
		person.manifest.bailCurrentAction();
		AfterPersonLeftBathroom();
	}
	
	void AfterPersonLeftBathroom()
	{
		_inUse = false;
		
		if (toiletQueue.Count > 0)
		{
			Person nextPerson = toiletQueue.pop();
			var action = (UseToiletPersonAction)nextPerson.GetQueuedActionOfType(typeof(UseToiletPersonAction));
			PersonUsesToilet(nextPerson, action);
		}
	}
	
	public void InterruptToiletUse(Person person)
	{
		_inUse = false;
		person.killMovementTween();
	
		if (_spawnWasteParticleCoroutine != null)
		{
			StopCoroutine(_spawnWasteParticleCoroutine);
			if (_peeSound != null)
				_peeSound.setValue(0f);
			if (_poopSound != null)
				_poopSound.setValue(0f);
		}
		
	}
	
	public void InterruptWashingHands(Person person)
	{
		_inUse = false;
		person.killMovementTween();
		
		if (_finishWashingHandsCoroutine != null)
			StopCoroutine(_finishWashingHandsCoroutine);
	}
}
