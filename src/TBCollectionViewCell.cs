/*
 * Base cell; its pool key defaults to its runtime class name.
 */
using UnityEngine;

public class TBCollectionViewCell : MonoBehaviour {
	public virtual string reuseIdentifier {
		get { return GetType().Name; }
	}
}
