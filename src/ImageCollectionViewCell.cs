/*
 * Shows an image file in a collection cell, reusing a texture from TBWeakTextureCache when present
 * and otherwise loading the file from disk in a coroutine. _lastFile marks the newest request.
 * Older loads still fill the cache but do not replace the sprite, and a load that was pending
 * while the cell was inactive restarts in OnEnable.
 */
using Daltevio;
using System.Collections;
using System.IO;
using UnityEngine;

public class ImageCollectionViewCell : TBCollectionViewCell
{
	public SpriteRenderer spriteRenderer;
	private string _lastFile;
	private bool _loadLastFileOnEnable;

	protected virtual void OnEnable ()
	{
		if(_loadLastFileOnEnable)
		{
			StartCoroutine(loadImage(_lastFile));
		}
	}
	
	public void setImageFile(string file)
	{
		Texture2D texture = TBWeakTextureCache.texture(file);
		if(texture != null)
		{
			setImageTexture(texture);
		}
		else if(file != _lastFile && File.Exists(file))
		{
			// This flag is cleared only when the load for the latest file finishes.
			_loadLastFileOnEnable = true;
			if(gameObject.activeInHierarchy)
			{
				StartCoroutine(loadImage(file));
			}
		}

		_lastFile = file;
	}

	public void setImageSprite(Sprite sprite)
	{
		spriteRenderer.sprite = sprite;
	}

	public void setImageTexture(Texture2D texture)
	{
		Rect textureBounds = new Rect(Vector2.zero, new Vector2(texture.width, texture.height));
		Bounds sBounds = spriteRenderer.bounds;
		setImageSprite(Sprite.Create(texture, textureBounds, Vector2.one * 0.5f));
	}

	private IEnumerator loadImage(string file)
	{
		string url = file;
		if(!url.StartsWith("file://"))
		{
			url = "file://" + url.Replace(" ", "%20");
		}

		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = www.texture;
		www.Dispose();
		if(texture != null)
		{
			TBWeakTextureCache.setTexture(file, texture);
			if(file == _lastFile)
			{
				setImageTexture(texture);
			}
		}
		if(file == _lastFile)
		{
			_loadLastFileOnEnable = false;
		}
	}
}
