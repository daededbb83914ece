/*
 * Subclasses UtilityFlowPerRoom without adding or overriding any members.
 */
using UnityEngine;

public class ElectricityFlowPerRoom : UtilityFlowPerRoom
{

}
