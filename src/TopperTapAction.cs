/*
 * Base tap handler; subclasses override the empty actionOnTap.
 */
using UnityEngine;

public class TopperTapAction : MonoBehaviour {
	public virtual void actionOnTap(){
	}
}
