/*
 * Sets an object active with 1-in-chance odds, or inactive with those odds when turnOffInstead is
 * set, rerolled on each flagged Awake, enable or disable.
 */
using UnityEngine;

public class RandomlyTurnOn : MonoBehaviour
{
	public bool determineOnAwake = false;
	public bool determineOnEnable = true;
	public bool determineOnDisable = true;
	public GameObject objectToTurnOn;
	public bool turnOffInstead = false;
	[Header("Will randomly turn on 1 in every n (chance) times")]
	public int chance = 1;

	void Awake () {
		if (determineOnAwake) {
			runLogic();
		}
	}

	void OnEnable ()
	{
		if (determineOnEnable) {
			runLogic();
		}
	}

	void OnDisable ()
	{
		if (determineOnDisable) {
			runLogic();
		}
	}

	void runLogic () {
		// Chance 4 draws 0..3, a 25% hit; chance 1 always hits.
		bool condition = (UnityEngine.Random.Range(0, chance) == 0);

		if (turnOffInstead) {
			objectToTurnOn.SetActive(!condition);
		}
		else {
			objectToTurnOn.SetActive(condition);
		}
	}
}
