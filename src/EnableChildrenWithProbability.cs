/*
 * Randomly shows or hides each direct child, each independently active with probability
 * probabilityEnabled. This runs in Awake or whenever externalTriggerExecute is called.
 */
using UnityEngine;

public class EnableChildrenWithProbability : MonoBehaviour
{
	[Range(0f, 1f)]
	public float probabilityEnabled = 0.5f;

	public bool executeInAwake = true;

	private void Awake()
	{
		if(executeInAwake)
		{
			enableDisableChildren();
		}
	}

	private void enableDisableChildren()
	{
		int childCount = transform.childCount;
		if(childCount != 0)
		{
			for(int index = 0; index < childCount; index++)
			{
				float testData = Random.value;
				// Because the test uses <=, a probability of 1 keeps every child active. SetActive
				// is called only when the state actually changes.
				bool toBeActive = testData <= probabilityEnabled;
				GameObject child = transform.GetChild(index).gameObject;
				if(child.activeSelf && !toBeActive)
				{
					child.SetActive(false);
				}
				else if(!child.activeSelf && toBeActive)
				{
					child.SetActive(true);
				}
			}
		}
	}

	public void externalTriggerExecute()
	{
		enableDisableChildren();
	}
}
