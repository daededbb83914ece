/*
 * Base for components that respond to a tap; subclasses implement actionOnTap.
 */
using UnityEngine;

public abstract class AbstractTapAction : MonoBehaviour 
{
	public abstract void actionOnTap ();
}
