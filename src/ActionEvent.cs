/*
 * Base for actions that run when a trigger on their object fires.
 */
using UnityEngine;

[RequireComponent(typeof(ITrigger))]
public abstract class ActionEvent : MonoBehaviour, IAction, IActionOrTrigger
{
    public abstract void OnEvent();
}
