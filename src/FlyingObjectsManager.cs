using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lets enableChildrenScript choose which children are active, shuffles the active ones and gives
/// each FlyingObject among them a staggered start delay in Awake, before those objects' Start reads
/// it.
/// </summary>
public class FlyingObjectsManager : MonoBehaviour {
    public EnableChildrenWithProbability enableChildrenScript;

    public Vector2 firstObjStartDelayRange = new Vector2(15f, 30f);
	public Vector2 intervalBetweenDiffStartsRange = new Vector2(25f, 70f);

	List < GameObject > activeObjs = new List < GameObject >();
	void Awake () {

        enableChildrenScript.externalTriggerExecute();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if(child.gameObject.activeSelf)
                activeObjs.Add(child.gameObject);
        }
		activeObjs.Shuffle();
		
		float firstObjStartDelay = Random.Range(firstObjStartDelayRange.x, firstObjStartDelayRange.y);
		
		for (int i = 0; i < activeObjs.Count; i++)
		{
			FlyingObject flyingObjScript = activeObjs[i].GetComponent < FlyingObject >();
			if (flyingObjScript == null)
				continue;
			// Each index draws its own interval, multiplied by its position rather than summed;
			// e.g. a first delay of 20, i = 2 and a draw of 30 gives 80.
			float delay = firstObjStartDelay + (i * Random.Range(intervalBetweenDiffStartsRange.x, intervalBetweenDiffStartsRange.y));
			
			flyingObjScript.startDelay = delay;
			
			if (flyingObjScript.isDebug)
			{
				flyingObjScript.startDelay = 0f;
			}
		}
	}
}
