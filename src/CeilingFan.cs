/*
 * Adds extraLitParts to the litObjects array of the SingleRoom three transform parents up,
 * rebuilding that array once at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class CeilingFan : MonoBehaviour
{
  public MeshRenderer[] extraLitParts;

  void Start()
  {
    SingleRoom room = transform.parent.parent.parent.gameObject.GetComponent<SingleRoom>();
    List<MeshRenderer> arrLit = new List<MeshRenderer>();
    arrLit.AddRange(room.litObjects);
    arrLit.AddRange(extraLitParts);
    room.litObjects = arrLit.ToArray();
  }
}
