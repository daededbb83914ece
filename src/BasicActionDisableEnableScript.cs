/*
 * Enables or disables a list of components after a delay, in a coroutine that performFunction
 * starts. Renderer and Collider are tested before Behaviour because they expose enabled without
 * deriving from Behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A Basic Action that disables or enables a script or renderer/collider/etc.
/// </summary>
public class BasicActionDisableEnableScript : BasicActionAbstract
{
	public float delay;
	public bool disableScript = true;

	[HideInInspector]
	public List<Component> basicActionScripts = new List<Component>();

	public override void performFunction()
	{
		if (disableScript)
		{
			// Each call starts its own coroutine, so two calls made within the delay both run, and
			// whichever finishes later decides the final state.
			StartCoroutine(disableScripts());
		}
		else
		{
			StartCoroutine(enableScripts());
		}
	}


	public IEnumerator enableScripts()
	{
		// The coroutine stops if this GameObject is deactivated before the wait ends, and then no
		// component changes.
		yield return new WaitForSeconds(delay);

		for (int i = 0; i < basicActionScripts.Count; i++)
		{
			// Entries that are none of the three types are skipped.
			if (basicActionScripts[i] is Renderer)
			{
				(basicActionScripts[i] as Renderer).enabled = true;
			}
			else if (basicActionScripts[i] is Collider)
			{
				(basicActionScripts[i] as Collider).enabled = true;
			}
			else if (basicActionScripts[i] is Behaviour)
			{
				(basicActionScripts[i] as Behaviour).enabled = true;
			}
		}
	}

	public IEnumerator disableScripts()
	{
		yield return new WaitForSeconds (delay);

		for (int i = 0; i < basicActionScripts.Count; i++)
		{
			if (basicActionScripts[i] is Renderer)
			{
				(basicActionScripts[i] as Renderer).enabled = false;
			}
			else if (basicActionScripts[i] is Collider)
			{
				(basicActionScripts[i] as Collider).enabled = false;
			}
			else if (basicActionScripts[i] is Behaviour)
			{
				(basicActionScripts[i] as Behaviour).enabled = false;
			}
		}
	}
}
