/*
 * Moves a bullet by velocity each frame and counts lifetime down per fixed step, raising
 * BulletLifetimeExpired for its owner.
 */
using UnityEngine;

public class BulletBehavior : MonoBehaviour
{
	public Vector2 velocity;
	public float lifetime = 10;

	private Transform _transform;

	void Awake ()
	{
		_transform = transform;
	}

	void FixedUpdate ()
	{
		if(lifetime > 0)
		{
			// Fires once per positive lifetime, on the step that would take it to zero or below.
			if(lifetime - Time.fixedDeltaTime <= 0)
			{
				if(BulletLifetimeExpired != null)
				{
					BulletLifetimeExpired(this);
				}
			}
		}
		lifetime -= Time.fixedDeltaTime;
	}

	void Update ()
	{
		Vector3 dist = velocity * Time.deltaTime;
		_transform.position += dist;
	}

	public delegate void BulletLifetimeExpiredEvent(BulletBehavior bullet);
	public event BulletLifetimeExpiredEvent BulletLifetimeExpired;
}
