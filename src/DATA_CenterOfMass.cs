/*
 * In Awake, sets the Rigidbody2D centre of mass to Offset scaled by local scale, and optionally
 * sets inertia to Intertia times mass. It then removes only this component, and the body keeps the
 * values.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody2D))]
[AddComponentMenu("DATA ⁂/ DATA_CenterOfMass ⁂")]
public class DATA_CenterOfMass : MonoBehaviour 
{
	public Vector2 Offset;

    [Header("Override intertia (resistance to change in rotation speed)")]
    public bool SetIntertia;
    public float Intertia = 3;
	
	public void Awake()
	{
		GetComponent<Rigidbody2D>().centerOfMass = new Vector2(Offset.x * transform.localScale.x, Offset.y * transform.localScale.y);

        if (SetIntertia)
        {
            GetComponent<Rigidbody2D>().inertia = Intertia * GetComponent<Rigidbody2D>().mass;
        }

        Destroy(this);
	}
}
