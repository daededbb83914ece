/*
 * Static angle and 2D vector helpers in degrees, where 0 points along +x. The angle helpers build
 * on smallestAngle, so its folding carries into biggestAngle and dampenAngleTowards. The object
 * helpers read transform positions and drop z.
 */
using UnityEngine;
using Daltevio;
using System.Linq;

namespace Daltevio
{
	public struct TBMath
	{
		public static float smallestAngle (float startAngle, float targetAngle)
		{
			// The difference is folded once by 360 toward −180..180; e.g. start 350, target 10
			// gives 20.
			if (startAngle > 0) {
				startAngle = Mathf.Repeat (startAngle, 360);
			} else {
				startAngle = -Mathf.Repeat (-startAngle, 360);
			}
			float delta = targetAngle - startAngle;
			if (delta > 180) {
				delta -= 360;
			}
			if (delta < -180) {
				delta += 360;
			}
			return delta;
		}
			
		public static float biggestAngle (float startAngle, float targetAngle)
		{
			return 360 - smallestAngle (startAngle, targetAngle);
		}

		public static float dampenAngleTowards (float startAngle, float targetAngle, float dt, float speed)
		{
			float delta = smallestAngle (startAngle, targetAngle);
			// Steps a fraction dt×speed of the shortest delta, capped at the full delta, from the
			// caller's original start angle; e.g. 350 to 10 at fraction 0.5 returns 360.
			return startAngle + delta * Mathf.Min (dt * speed, 1);
		}

		public static Vector2 gameObjectPosition (GameObject obj)
		{
			return obj.transform.position;
		}

		public static float angleOfVector (Vector2 v)
		{
			return Mathf.Atan2 (v.y, v.x) * Mathf.Rad2Deg;
		}

		public static Vector2 vectorForAngle (float a)
		{
			a *= Mathf.Deg2Rad;
			return new Vector2 (Mathf.Cos (a), Mathf.Sin (a));
		}

		public static float angleBetweenVectors (Vector3 src, Vector3 dest)
		{
			return TBMath.angleOfVector (dest - src);
		}

		public static float angleBetweenObjects (GameObject one, GameObject two)
		{
			var p1 = TBMath.gameObjectPosition (one);
			var p2 = TBMath.gameObjectPosition (two);

			return TBMath.angleBetweenVectors (p1, p2);
		}

		public static Vector2 vectorBetweenObjects (GameObject one, GameObject two)
		{
			Vector2 p1 = new Vector2 (two.transform.position.x, two.transform.position.y);
			Vector2 p2 = new Vector2 (one.transform.position.x, one.transform.position.y);
			return p1 - p2;
		}

		public static float normalizeAngle (float angle)
		{
			if (angle < 0 || angle > 360) {
				// Angles within 0..360 pass through unchanged; others become |360 − |angle||, e.g.
				// −90 gives 270 and 450 gives 90.
				return Mathf.Abs (360.0f - Mathf.Abs (angle));
			}
			return angle;
		}

		//Returns a vector perpendicular to v
		public static Vector2 vectorPerp (Vector2 v)
		{
			return new Vector2 (-v.y, v.x);
		}

		//Returns a vector v1 rotated in v2 dir
		public static Vector2 vectorRotate (Vector2 v1, Vector2 v2)
		{
			// Complex multiplication: with v2 a unit vector at angle θ, v1 turns by θ, e.g. (1,0)
			// by (0,1) gives (0,1); vectorUnrotate multiplies by the conjugate and turns back.
			return new Vector2 (v1.x*v2.x - v1.y*v2.y, v1.x*v2.y + v1.y*v2.x);
		}

		//Returns a vector v1 un-rotated in v2 dir
		public static Vector2 vectorUnrotate (Vector2 v1, Vector2 v2)
		{
			return new Vector2 (v1.x*v2.x + v1.y*v2.y, v1.y*v2.x - v1.x*v2.y);
		}

		public static float cpvdot (Vector2 v1, Vector2 v2)
		{
			return v1.x * v2.x + v1.y * v2.y;
		}

		//Returns a vector with components of v1 * components of v2
		public static Vector2 multiplyComponents (Vector2 v1, Vector2 v2)
		{
			return new Vector2 (v1.x * v2.x, v1.y * v2.y);
		}

		public static Vector3 multiplyComponents (Vector3 v1, Vector3 v2)
		{
			return new Vector3 (v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
		}

		/// <summary>
		/// *out distance  0-1: point between A and B,  <0: closest in perpendicular to A,  >1: closest in perpendicular to B
		/// </summary>
		public static Vector2 closestPointOnLineSegment (Vector3 A, Vector3 B, Vector3 P, out float distance)
		{
			Vector3 AP = P - A;
			Vector3 AB = B - A;

			float ab2 = AB.sqrMagnitude;
			float ap_ab = Vector3.Dot (AP, AB);
			// A zero-length segment yields distance 0 and returns A without dividing by zero; the
			// Vector2 result drops z.
			if (ab2 > Mathf.Epsilon) {
				distance = ap_ab / ab2;

			} else {
				distance = 0;
			}

			// E.g. A (0,0), B (10,0), P (4,3) gives distance 0.4 and point (4,0); P at (−2,5)
			// returns A with distance −0.2.
			if (distance < 0) {
				return A;
			} else if (distance > 1) {
				return B;
			} else {
				return A + AB * distance;
			}
		}
	}
}
