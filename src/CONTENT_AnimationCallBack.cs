/*
 * Forwards each animationFinished call to the AnimationFinished event, doing nothing while no
 * handler is attached.
 */
using UnityEngine;

public class CONTENT_AnimationCallBack : MonoBehaviour
{
    public delegate void AnimationFinishedEvent();
    public event AnimationFinishedEvent AnimationFinished;
	
	public void animationFinished()
	{
        if (AnimationFinished != null)
        {
            AnimationFinished();
        }
	}

}
