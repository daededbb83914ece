using System.Collections.Generic;
using UnityEngine;

public class TBLabelDefinition : MonoBehaviour {

	[System.Serializable] public class LabelAnchors {
		public const float kDefaultLabelPadding = 0.008f;

		// relative object
		[Header("Anchor information")]
		public Transform   relativeTo;								    
		// source of line (in local world units)
		public Vector2     source;										
		// destination of line, label attaches itself at end (in local world units)
		public Vector2     delta;		

		public bool        hideDotAndLine;							

		// if source and destination are the same, you can only have text offsets
		[Header("Tweak Position of Text")]								
		public Vector2 textOffset;										
		public TextAnchor textAnchor;                                   
		// label's speed to the destination
		public float labelSpeed = 9;									

		public Vector2 sourceWorldAnchor {
			get {
				return (relativeTo != null) ? (Vector2)relativeTo.TransformPoint(source) : source;
			}
			set {
				if (relativeTo != null) source = relativeTo.InverseTransformPoint(value);
				else                    source = value;
			}
		}

		public Vector2 deltaWorldAnchor {
			get {
				return sourceWorldAnchor + delta;
			}
			set {
				delta = value - sourceWorldAnchor;
			}
		}

		public Vector2 textWorldAnchor {
			get {
				return deltaWorldAnchor + textOffset + defaultTextPadding;
			}
		}

		Vector2 defaultTextPadding {
			get {
				if (textAnchor == TextAnchor.LowerCenter)  return Vector2.up * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.LowerLeft)  return Vector2.one * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.LowerRight)  return new Vector2(-1,1) * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.MiddleLeft)  return Vector2.right * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.MiddleRight)  return Vector2.left * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.UpperCenter)  return Vector2.down * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.UpperLeft)  return new Vector2(1,-1) * kDefaultLabelPadding;
				if (textAnchor == TextAnchor.UpperRight)  return Vector2.one * -kDefaultLabelPadding;
				return Vector2.zero;
			}
		}
	}

	public string         labelKey;                                 // key to translate, e.g. "Robot Face : Simulation : Power"
	public bool           shouldBeLabelParent;						// will spawn at that transform automatically
	public bool           useThisDefinitionAsDefault;				// true: useDefinition on startup         
	public int            defaultAnchorOnStart;						// anchors[defaultAnchorOnStart]
	[Header("All the valid anchors for this label")]
	public List<LabelAnchors> anchors = new List<LabelAnchors>();	// all the possible positions for the label pair
	
	public TBLabel        label { get;set; }						// the label connected to this definition

	//
	// Unity
	//
	void OnEnable() {
		if (TBLabelManager.sharedInstance != null) TBLabelManager.sharedInstance.addLabelDefinition(this);
	}

	void OnDisable() {
		if (TBLabelManager.sharedInstance != null) TBLabelManager.sharedInstance.removeLabelDefinition(this);
	}
}
