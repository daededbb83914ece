/*
 * Acts as a placeholder: Spawn instantiates closeUpPrefab with this object's position, rotation,
 * parent and local scale, deactivates the placeholder and returns the new appliance.
 */
using UnityEngine;



public class ElectricalApplianceSpawner : MonoBehaviour
{

  public ElectricalAppliance closeUpPrefab;

  public ElectricalAppliance Spawn()
  {
    ElectricalAppliance newApp = Instantiate(closeUpPrefab);
    newApp.transform.position = transform.position;
    newApp.transform.rotation = transform.rotation;

    newApp.transform.SetParent(transform.parent);

    newApp.transform.localScale = transform.localScale;

    gameObject.SetActive(false);

    return newApp;
  }

}
