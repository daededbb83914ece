/*
 * An SVG renderer that holds an asset, tracks the frame it last changed on, and keeps a list of
 * modifiers.
 */
using UnityEngine;

namespace SVGImporter
{
	public interface ISVGRenderer {

		System.Action<SVGLayer[], SVGAsset, bool> OnPrepareForRendering{get;set;}
		void UpdateRenderer ();
		SVGAsset vectorGraphics{get;}
		int lastFrameChanged{ get; }
		void AddModifier( ISVGModify modifier );
		void RemoveModifier( ISVGModify modifier );
		System.Collections.Generic.List<ISVGModify> modifiers{get;}
	}
}
