/*
 * Switches every object in the inherited list on or off when performFunction runs, with
 * disableObject choosing the direction.
 */
using UnityEngine;

/// <summary>
/// A Basic Action that sets gameobject.Setactive(x).
/// </summary>
public class BasicActionDisableEnableObject : BasicActionAbstract
{
	public bool disableObject = true;

	public override void performFunction()
	{
		if (disableObject)
		{
			disableGameObjects();
		}
		else
		{
			enableGameObjects();
		}
	}

	public void enableGameObjects()
	{
		// Objects change in list order, and an empty list does nothing.
		for(int i = 0; i < basicActionGameObjects.Count; i++)
		{

			// disbable or enable game objects
			basicActionGameObjects[i].SetActive(true);
		}
	}

	public void disableGameObjects()
	{
		for(int i = 0; i < basicActionGameObjects.Count; i++)
		{
			// disbable or enable game objects
			basicActionGameObjects[i].SetActive(false);
		}
	}
}
