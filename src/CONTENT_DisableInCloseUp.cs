/*
 * Hides its GameObject at Start whenever the shared BuildingGenerator exists and isCloseup is set.
 */
using UnityEngine;

public class CONTENT_DisableInCloseUp : MonoBehaviour
{

	void Start()
	{
		if (BuildingGenerator.sharedInstance != null && BuildingGenerator.sharedInstance.isCloseup)
		{
            this.gameObject.SetActive(false);
		}
	}
}
