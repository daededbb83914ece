/*
 * Tweens the colour of each listed object towards one target colour, handling sprite, SVG and
 * vertex-colour renderers, and returns the longest tween duration so that callers can wait for it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// An animation script that can modify a color of a sprite/material
/// </summary>
public class BasicAnimationColor : BasicAnimationAbstract
{
	public Color color;
	public List<GameObject> fadableObjects = new List<GameObject>();

	public override float performAnimation(float duration)
	{
		float returnVal = 0f;

		for (int i = 0; i < fadableObjects.Count; i++)
		{
			SVGImporter.SVGRenderer renderer = fadableObjects[i].GetComponent<SVGImporter.SVGRenderer>();
			SpriteRenderer spriteRenderer = fadableObjects[i].GetComponent<SpriteRenderer>();
			VertexColorPaint vertexRenderer = fadableObjects [i].GetComponent<VertexColorPaint> (); 

			float spriteDuration = 0f;
			float svgDuration = 0f;

			if (spriteRenderer != null)
			{
				spriteDuration = addTweener(spriteRenderer.DOColor(color, duration)).Duration();
			}

			// SVGRenderer takes priority, so VertexColorPaint is tinted only when no SVGRenderer
			// is present, while a SpriteRenderer is tweened independently of both.
			if(renderer != null)
			{
				svgDuration = addTweener(DOTween.To(() => renderer.color, x => renderer.color = x, color, duration)).Duration ();
			}
			else if(vertexRenderer != null)
			{
				svgDuration = addTweener(DOTween.To(() => vertexRenderer.tintColor, x => vertexRenderer.tintColor = x, color, duration)).Duration ();
			}

			// An object with none of these components adds 0, so an empty list returns 0.
			returnVal = Mathf.Max(returnVal, Mathf.Max(spriteDuration, svgDuration));
		}

		return returnVal;
	}
}
