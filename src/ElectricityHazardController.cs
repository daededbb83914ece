/*
 * Reuses HazardController's interval timer unchanged; without a triggerHazard override, elapsed
 * intervals trigger nothing.
 */
using UnityEngine;

public class ElectricityHazardController : HazardController {
	
	
}
