/*
 * Marker component: ToiletSeat and Bathtub triggers detect plungers by its presence.
 */
using UnityEngine;

public class Plunger : MonoBehaviour {
}
