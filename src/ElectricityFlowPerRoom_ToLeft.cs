/*
 * Subclasses UtilityFlowPerRoom_ToLeft without adding or overriding any members.
 */
using UnityEngine;

public class ElectricityFlowPerRoom_ToLeft : UtilityFlowPerRoom_ToLeft
{

}
