/*
 * Colorable components expose a settable Color, their own Component, and a switch that turns their
 * renderer on or off.
 */
using UnityEngine;

public interface IColorable {
#pragma warning disable 0108
	Color Color { get; set; }
#pragma warning restore 0108
	
	Component Self { get; }

	void SetRendererEnabled(bool enabled);
}
