/*
 * Returns the translation for a key in a given language code, or the key itself when none is
 * found. Each language is loaded once from a Resources text file of lines like "key" = "value";
 * and cached by code, case-insensitively. The last code used is remembered, so repeated calls in
 * the same language skip the cache lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Daltevio
{
	public static class TBTranslationManager 
	{
		/// <summary>
		/// Appended to the language code. For example, "fr" loads Resources path
		/// "fr.lproj/Localizable".
		/// </summary>
		const string folderAndFile = ".lproj/Localizable";
		
		static string _currentLanguageCode;
		
		static Dictionary<string, string> _currentLanguage;
		static Dictionary<string, Dictionary<string, string>> _allLanguages = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
	
		public static string translate (string key, string language)
		{
			updateCurrentLanguage(language);
			string translation;
			if(_currentLanguage.TryGetValue(key, out translation)) {
				return translation;
			}
			return key;
		}
	
		static void updateCurrentLanguage(string language) {
			// This check is case-sensitive while the cache is not. "FR" after "fr" switches the
			// code but still finds the cached dictionary.
			if(language == _currentLanguageCode) {
				return;
			}
			
			_currentLanguageCode = language;
			
			if(!_allLanguages.TryGetValue(_currentLanguageCode, out _currentLanguage)) {
				_currentLanguage = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				// Cached before loading, so a missing file leaves an empty dictionary that is not
				// retried, and every key then returns itself.
				_allLanguages.Add(_currentLanguageCode, _currentLanguage);
				
				var textAsset = TBTranslationManager.textAsset();
				if(textAsset != null) {
					var text = textAsset.text;
					foreach(var line in text.Split('\n')) {
						var sansSemiColon = line.TrimEnd('\r').TrimEnd(';');
						// Example: "Hello" = "Bonjour"; loses its ; and then splits into two
						// parts, which are trimmed to Hello and Bonjour. Lines with no '=' or with
						// more than one are skipped.
						var parts = sansSemiColon.Split('=');
						if(parts.Length == 2) {
							var key = parts[0];
							var trans = parts[1];
							
							var charsToTrim = new char[] {' ', '\"'};
							key = key.Trim(charsToTrim);
							trans = trans.Trim(charsToTrim);
							// For a duplicate key, the first line wins.
							if(!_currentLanguage.ContainsKey(key)) {
								_currentLanguage.Add(key, trans);
							}
						}
					}
				}
			}
		}
		
		static TextAsset textAsset() {
			var filepath = _currentLanguageCode + folderAndFile;
			var asset = Resources.Load<TextAsset>(filepath);
			if(asset == null) {
				Debug.Log("Could not file text asset: " + filepath);
			}
			return asset;
		}
	}
}
