/*
 * Fires bullets from a fixed pool at firingInterval and reuses them round-robin. Awake builds and
 * hides the pool and subscribes to each bullet's expiry. FixedUpdate places and activates the next
 * bullet, and expiry or resetAllBullets hides bullets again. Subclasses can gate firing through
 * canFire.
 */
using UnityEngine;
using Daltevio;

public class CanonBehavior : MonoBehaviour
{
	public GameObject bulletPrefab;
	public Transform bulletContainer;
	public float bulletLifetime = 8;
	public float bulletVelocity = 50;
	public float bulletDirection = 90; // in degrees
	public float firingInterval = 0.3f;

	protected float _intervalTimer;
	protected BulletBehavior[] _bullets;
	protected int _bulletItr;

	protected virtual void Awake ()
	{
		// The pool holds about as many bullets as can be alive at once, rounded to nearest: 8 /
		// 0.3 + 0.5 = 27.17, so 27.
		int numBullets = (int)((bulletLifetime / firingInterval) + 0.5f);
		_bullets = new BulletBehavior[numBullets];
		
		for(int i = 0; i < numBullets; i++)
		{
			GameObject bulletGo = Instantiate(bulletPrefab);
			if(bulletContainer != null)
			{
				bulletGo.transform.parent = bulletContainer;
			}
			BulletBehavior bullet = bulletGo.GetOrAddComponent<BulletBehavior>();
			bullet.BulletLifetimeExpired += HandleBulletLifetimeExpired;
			_bullets[i] = bullet;
			bulletGo.SetActive(false);
		}
	}

	protected virtual void HandleBulletLifetimeExpired (BulletBehavior bullet)
	{
		bullet.gameObject.SetActive(false);
	}

	protected virtual bool canFire()
	{
		return true;
	}

	protected virtual void FixedUpdate ()
	{
		_intervalTimer -= Time.fixedDeltaTime;
		// The timer starts at 0, so the first fixed step fires at once.
		if(canFire() && _intervalTimer < 0)
		{
			_intervalTimer = firingInterval;
	
			Vector2 directionVector = TBMath.vectorForAngle(bulletDirection);
	
			BulletBehavior bullet = _bullets[_bulletItr];
			bullet.transform.position = transform.position;
			bullet.lifetime = bulletLifetime;
			bullet.velocity = directionVector * bulletVelocity;
			bullet.gameObject.SetActive(true);
			
			// The index wraps around, so the oldest bullet is reused even if it is still in
			// flight.
			_bulletItr = (_bulletItr+1) % _bullets.Length;
		}
	}

	public void resetAllBullets()
	{
		for(int i = 0; i < _bullets.Length; i++)
		{
			_bullets[i].gameObject.SetActive(false);
		}
		_intervalTimer = 0;
	}
}
