/*
 * Ties one state UUID to a button: selecting raises a static request carrying that UUID for some
 * listener to act on. The button itself only reacts to results from elsewhere. Layer visibility
 * changes decide its on/off tint, settings colour changes replace the on tint, and state changes
 * open or close the optional tray item.
 */
using UnityEngine;

public class SelectStateButton : MonoBehaviour
{
	public delegate void SelectStateRequestEvent (int stateIndex);
	public static event SelectStateRequestEvent SelectStateRequested;
	public static event SelectStateRequestEvent UnselectStateRequested;

	[StateUUID][UnityEngine.Serialization.FormerlySerializedAs("stateIndex")]
	public int stateUUID;

	public Color		OnColor;
	public Color		OffColor;

	public VertexColorPaint meshColor;

	[Header ("Optional item to expand/collapse on matching state isolation")]
	public TBTrayItem trayItem;

	private bool _isEnabled;

	void OnEnable ()
	{
		BuildingLayersController.LayerControllerChanged += BuildingLayersController_LayerControllerChanged;
		StateBehaviorManager.StateChanged += StateBehaviorManager_StateChanged;
		TBSettingsManager.ColorChanged += TBSettingsManager_ColorChanged;
	}

	void OnDisable ()
	{
		BuildingLayersController.LayerControllerChanged -= BuildingLayersController_LayerControllerChanged;
		StateBehaviorManager.StateChanged -= StateBehaviorManager_StateChanged;
		TBSettingsManager.ColorChanged -= TBSettingsManager_ColorChanged;
	}

	void Start ()
	{
		// Syncs with whatever state is current at Start, since its StateChanged event may have
		// fired before OnEnable subscribed.
		if (StateBehaviorManager.sharedInstance.currentStateUUID == stateUUID) {
			_isEnabled = true;
			if (trayItem != null)
				trayItem.expand ();
			setColor ();
		}
	}

	private void TBSettingsManager_ColorChanged (TBSettingsManager manager, Color color)
	{
		OnColor = color;
		setColor ();
	}

	private void StateBehaviorManager_StateChanged (int newStateUUID, int oldStateUUID = -1) {
		if (trayItem != null) {
			// Only the button matching the new or old UUID reacts, so other buttons' trays are
			// left alone.
			if (newStateUUID == stateUUID)
				trayItem.expand ();
			else if (oldStateUUID == stateUUID)
				trayItem.collapse ();
		}
	}

	private void BuildingLayersController_LayerControllerChanged (BuildingLayersController controller) {
		// The tint follows layer visibility reported by the controller, not the current state.
		_isEnabled = controller.layerVisible (stateUUID);
		setColor ();
	}
	
	public void toggle ()
	{
		if (_isEnabled)
			unselectState();
		else
			selectState();
	}
	
	public void selectState ()
	{
		if (SelectStateRequested != null)
			SelectStateRequested (stateUUID);
	}

	public void unselectState()
	{
		if (UnselectStateRequested != null)
			UnselectStateRequested (stateUUID);
	}
	
	private void setColor ()
	{
		Color c = _isEnabled ? OnColor : OffColor;

		if (meshColor != null)
			meshColor.tintColor = c;
	}
}
