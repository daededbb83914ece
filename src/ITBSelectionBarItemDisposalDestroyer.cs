/*
 * Deletes a selection-bar item's GameObject and returns a bool result.
 */
using UnityEngine;

public interface ITBSelectionBarItemDisposalDestroyer
{
	bool deleteItem(GameObject obj);
}
