/*
 * Component holding a private array of ToiletSeat references.
 */
using UnityEngine;

public class PoopManager : MonoBehaviour
{
	
	private ToiletSeat[] _toilets;
}
