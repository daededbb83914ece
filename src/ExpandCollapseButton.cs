/*
 * Flips a tray item between expanded and collapsed on each toggle, tracking the state itself from
 * an assumed collapsed start; with startExpanded, Start toggles once so the item opens.
 */
using UnityEngine;

public class ExpandCollapseButton : MonoBehaviour 
{
	public bool startExpanded = false;
	[Header ("Item to expand/collapse")]
	public TBTrayItem trayItem;
	private bool _isExpanded;

	public Color expandedColor = Color.white;
	public Color collapsedColor = Color.white;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void Start ()
	{
		if (startExpanded)
			toggle ();
	}

	public void toggle ()
	{
		_isExpanded = !_isExpanded;

		if (_isExpanded)
			trayItem.expand ();
		else
			trayItem.collapse ();

		setColor ();
	}

	private void setColor ()
	{
		Color c = _isExpanded ? expandedColor : collapsedColor;
	}
}
