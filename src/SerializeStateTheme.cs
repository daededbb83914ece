/*
 * Saves and restores the static ThemeManager.currentTheme as its enum name under "theme"/"v". With
 * no Awake here, the cache holds the enum's default value until the first serialize or
 * deserialize.
 */
using UnityEngine;
using System;

public class SerializeStateTheme : SerializeStateAbstract
{
	private Theme _theme;

	public void matchCacheToCurrent() {		
		_theme = ThemeManager.currentTheme;
	}
	public void matchCurrentToCache() {
		ThemeManager.currentTheme = _theme;
	}
	
	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject theme = new JSONObject();
			obj.AddField("theme",theme);
			matchCacheToCurrent();
			theme.AddField("v",_theme.ToString());
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject theme = obj["theme"];
			if(theme != null) {
				JSONObject resultNode = theme["v"];
				if(resultNode != null) {
					// Parsing ignores case and throws on a name that is not a Theme.
					_theme = (Theme)Enum.Parse(typeof(Theme),resultNode.str,true);
					matchCurrentToCache();
				}
			}
		}
	}
	
	public override bool shouldUpdate() {
		return (ThemeManager.currentTheme != _theme);
	}
}
