/*
 * Shows one of two child objects so a hash mark looks passed or unpassed.
 */
using UnityEngine;

public class HeightMarkerHashMark : MonoBehaviour {
	public	GameObject	passedState		=	null;
	public	GameObject	unpassedState	=	null;
	
	public	void setPassed(bool	passed) {
		passedState.SetActive(passed);
		unpassedState.SetActive(!passed);
	}
}
