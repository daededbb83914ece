/*
 * Shows or hides a GameObject by toggling the enabled flag on the Renderers and, unless
 * includeColliders is false, the Collider2Ds found by GetComponentsInChildren on the object and
 * its active descendants. A null object is ignored.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBGameObjectUtils
	{

		public static void setVisible(GameObject obj, bool visible, bool includeColliders = true)
		{
			if (obj == null)
				return;

			Renderer[] ren = obj.GetComponentsInChildren<Renderer> ();
			foreach (Renderer r in ren) {
				r.enabled = visible;
			}

			if (includeColliders) {
				Collider2D[] col = obj.GetComponentsInChildren<Collider2D> ();
				foreach (Collider2D c in col) {
					c.enabled = visible;
				}
			}
		}
		
	}
}
