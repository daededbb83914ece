/*
 * Singleton that owns one TBLabel per label key and the list of TBLabelDefinition objects that can
 * host it. The first definition for a key creates the label, wires its events and attaches it to a
 * definition. Later definitions join the list and may re-parent or claim the label. Removing the
 * current definition reattaches the label elsewhere or hides it. Detach and attach events keep the
 * list of free-floating labels, play audio and, when enabled, switch physics settings.
 */
using UnityEngine;
using System.Collections.Generic;
using Daltevio;

public class TBLabelManager : MonoBehaviour, IAudioVariable
{
	[System.Serializable]
	public class LabelAndDefinitions
	{
		public TBLabel label;
		public List<TBLabelDefinition> defs;
		public int currentDefinitionIndex;
		
		public LabelAndDefinitions() 
		{
			defs = new List<TBLabelDefinition>();
		}
		
		/// <summary>
		/// Checks every anchor of every definition. A candidate must be strictly closer than both
		/// the best so far and acceptanceRadius. Example: with radius 1, squared distances of 1.5
		/// and 0.64 pick the second. If every distance is 1 or more, the result is null and index
		/// is -1. The index refers to an anchor within the returned definition. Reads
		/// sharedInstance, so a manager must exist.
		/// </summary>
		public TBLabelDefinition closestAcceptableDefinition(Vector2 pos, out int index) 
		{
			TBLabelDefinition closestAcceptableDefinition = null;
			index = -1;
			
			var minSqrDistance = Mathf.Infinity;
			var acceptanceRadius = TBLabelManager.sharedInstance.acceptanceRadius;
			var acceptanceRadiusSqr = acceptanceRadius * acceptanceRadius;
			
			for(int i = 0; i < defs.Count; ++i) {
				var labelDef = defs[i];
				var anchors = labelDef.anchors;
				for(int j=0; j< anchors.Count; ++j) { 
					var anchor = anchors[j];
					var minDistance = Mathf.Min(minSqrDistance, acceptanceRadiusSqr);
					var testSqr = (anchor.sourceWorldAnchor - pos).sqrMagnitude;
					if(testSqr < minDistance) {
						closestAcceptableDefinition = defs[i];
						index = j;
						minSqrDistance = testSqr;
					}				
				}
			}
			
			return closestAcceptableDefinition;
		}
	}
	
	public TBLabel labelPrefab;
	
	public float acceptanceRadius = 1f;
	
	[Header("Overrides")]
	public bool overrideInverseScaleBase = false;
	[HideUnless("overrideInverseScaleBase", false)]
	public float inverseScaleBaseCameraSize = 8f;
	
	[Header("Phyics Optimization")]
	public bool optimizePhysics = false;
	
	
	[HideUnless("optimizePhysics", false)]
	public int velocityIterationsWhenOn = 8;
	
	[HideUnless("optimizePhysics", false)]
	public int positionIterationsWhenOn = 3;
	
	[HideUnless("optimizePhysics", false)]
	public float fixedTimeStepWhenOn = 0.02f;
	
	[HideUnless("optimizePhysics", false)]
	public int velocityIterationsWhenOff = 1;
	
	[HideUnless("optimizePhysics", false)]
	public int positionIterationsWhenOff = 1;
	
	[HideUnless("optimizePhysics", false)]
	public float fixedTimeStepWhenOff = 0.33f;
	

	public static TBLabelManager sharedInstance;
	
	/// <summary>
	/// Keyed by labelKey. An entry stays even when all of its definitions are removed.
	/// </summary>
	private Dictionary<string, LabelAndDefinitions> _definitions = new Dictionary<string, LabelAndDefinitions>();
	private List<TBLabel> _freeFloatingLabels = new List<TBLabel>();
	
	// Audio
	private AudioVariableInfo _attachLabelAudio;
	private AudioVariableInfo _detachLabelAudio;
	
	// Unity events
	
	void Awake() {
		// The last manager to wake becomes shared. OnDestroy clears it only if it is still this
		// one.
		sharedInstance = this;

		// No labels are free yet, so when optimisation is on, the off settings apply from the
		// start.
		optimizePhysicsSettings();
	}
	
	void OnDestroy() {
		if(sharedInstance == this) {
			sharedInstance = null;
		}
	}

	// Audio
	
	public void registerAudioVariables(AudioVariableMasterList master) {
		master.registerAudioVariable("Attach Label", ref _attachLabelAudio);
		master.registerAudioVariable("Detach Label", ref _detachLabelAudio);
	}
	
	
	// Type-independant public methods
	
	public void addLabelDefinition(TBLabelDefinition labelDef) {
		LabelAndDefinitions o;
		
		if(!_definitions.TryGetValue(labelDef.labelKey, out o)) {
			o = new LabelAndDefinitions();
			_definitions.Add(labelDef.labelKey, o);
			
			var newLabel = Instantiate(labelPrefab);
			// The new label sits at the origin of the first definition.
			newLabel.transform.SetParent(labelDef.transform);
			newLabel.transform.localPosition = Vector3.zero;
			
			newLabel.labelItem.setKey(labelDef.labelKey);
			
			if(overrideInverseScaleBase) {
				for(int i=0;i<newLabel.inverseScalers.Length;++i) {
					newLabel.inverseScalers[i].baseCameraSize = inverseScaleBaseCameraSize;
				}
			}
			
			newLabel.owningList = o;
			newLabel.LabelAttached += Label_LabelAttached;
			newLabel.LabelDetached += Label_LabelDetached;
			newLabel.LabelMoveStarted += Label_LabelMoveStarted;
			newLabel.LabelTappedOff += Label_LabelTappedOff;
			
			// Copies the definition's layer onto the whole label hierarchy.
			TBLayerUtils.setLayerRecursively(newLabel.gameObject, labelDef.gameObject.layer);

			o.label = newLabel;
			
			// Added before connecting so that connectLabelToAnyDef can pick it.
			o.defs.Add(labelDef);
			
			connectLabelToAnyDef(o);
			
		} else {
			o.defs.Add(labelDef);
		
			// Re-parents the label under the new definition whatever its current definition is.
			// The conform result is not checked.
			if(labelDef.shouldBeLabelParent) {
				o.label.transform.SetParent(labelDef.transform);
				o.label.conformToCurrentDefinition(false);
				TBLayerUtils.setLayerRecursively(o.label.gameObject, labelDef.gameObject.layer);
			}
			
			// An inactive label means no definition could take it earlier, so all of them are
			// tried again, including this one.
			if(!o.label.gameObject.activeSelf) { // Label needs to be re-activated. Find a conforming definition
				connectLabelToAnyDef(o);
			} else { // Label is active
				if(labelDef.useThisDefinitionAsDefault) { // This is a forced / default definition. Be it good or not!
					// The label is dropped before being connected to the forced definition.
					o.label.drop();
					connectLabelToDef(o.label, labelDef);
				}
				// ELSE The label remains unchanged.
			}
		}
	}
	
	public void removeLabelDefinition(TBLabelDefinition labelDef) {
		LabelAndDefinitions o;
		
		if(_definitions.TryGetValue(labelDef.labelKey, out o)) {
			o.defs.Remove(labelDef);
			// Revert to parent if we're removing our currentDefinition
			if(o.label.currentDefinition == labelDef) {
				connectLabelToAnyDef(o, true);
			}	
		}
	}
	
	// Private methods
	
	void connectLabelToAnyDef (LabelAndDefinitions defList, bool animate = false)
	{
		var label = defList.label;
		
		// First fit in list order: the earliest definition that has anchors and that the label
		// conforms to wins. If none does, the label is deactivated.
		label.currentDefinition = null;
		for (var i = 0; i < defList.defs.Count; i++) {
			var def = defList.defs [i];
			if (connectLabelToDef (label, def)) {
				break;
			}
		}
		
		if (label.currentDefinition == null) {
			label.gameObject.SetActive (false);
		} else {
			label.gameObject.SetActive (true);
		}
	}
	
	bool connectLabelToDef (TBLabel label, TBLabelDefinition labelDef)
	{
		var couldConform = false;

		// Definitions without anchors are skipped. A failed conform clears the definition so the
		// caller's loop can move on.
		if(labelDef.anchors.Count > 0) { // If anchors are available
			label.currentDefinition = labelDef;
			label.currentAnchorIndex = labelDef.defaultAnchorOnStart;
			
			if(label.conformToCurrentDefinition (false)) {
				couldConform = true;
			} else {
				label.currentDefinition = null;
			}
		}
		
		return couldConform;
	}
	
	
	
	// Match up events
	void Label_LabelDetached(TBLabel label)
	{
		// Each detach and attach re-evaluates the physics settings from the number of
		// free-floating labels.
		_freeFloatingLabels.Add(label);
		optimizePhysicsSettings();
	}
	
	void Label_LabelTappedOff (TBLabel label)
	{
		if(_detachLabelAudio != null) {
			_detachLabelAudio.pulseValue();
		}
	}
	
	void Label_LabelAttached(TBLabel label, bool animated)
	{
		_freeFloatingLabels.Remove(label);
		
		if(animated && _attachLabelAudio != null) {
			_attachLabelAudio.pulseValue();
		}
		
		optimizePhysicsSettings();
	}
	
	void Label_LabelMoveStarted(TBLabel label, bool wasAttached)
	{
		if(wasAttached) {
			if(_detachLabelAudio != null) {
				_detachLabelAudio.pulseValue();
			}
		}
	}
	
	void optimizePhysicsSettings() {
		if(optimizePhysics) {
			// The off values (default: 1 iteration each and a 0.33 second step) apply while no
			// label floats. The on values (8, 3, 0.02) apply while any label does.
			if(_freeFloatingLabels.Count == 0) {
				Physics2D.velocityIterations = velocityIterationsWhenOff;
				Physics2D.positionIterations = positionIterationsWhenOff;
				Time.fixedDeltaTime = fixedTimeStepWhenOff;
			} else {
				Physics2D.velocityIterations = velocityIterationsWhenOn;
				Physics2D.positionIterations = positionIterationsWhenOn;
				Time.fixedDeltaTime = fixedTimeStepWhenOn;
			}
		}
	}
	
	public void conformFreeFloatingLabels() {
		// Copied so the loop is unaffected if conforming changes the free-floating list.
		var floaters = _freeFloatingLabels.ToArray();
		for(int i=0; i< floaters.Length; ++i) {
			floaters[i].conformToCurrentDefinition(false);
		}
	}
}
