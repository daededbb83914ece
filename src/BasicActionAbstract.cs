/*
 * Base for actions: it holds the target objects, and subclasses override performFunction, which
 * does nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Abstract class for all the Basic Actions.
/// </summary>
public class BasicActionAbstract : MonoBehaviour
{
	public List<GameObject> basicActionGameObjects = new List<GameObject>();

	public virtual void performFunction()
	{

	}
}
