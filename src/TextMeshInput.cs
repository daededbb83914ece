/*
 * Edits a TextMesh through the on-screen keyboard. A tap opens the keyboard seeded with the
 * current text. Update copies the keyboard text into the mesh, capped at maxCharacters and
 * word-wrapped, and raises TextMeshInputChanged. When typing is done, the placeholder returns if
 * nothing was entered.
 */
using UnityEngine;
using TouchScript.Gestures;
using Daltevio;

public class TextMeshInput : MonoBehaviour
{
	public TextMesh textMesh;
	private TouchScreenKeyboard _keyboard;

	public int maxCharacters = int.MaxValue;
	public int maxCharacterLineWidth = int.MaxValue;
	public int maxLines = int.MaxValue;

	[Multiline]
	public string placeHolderText;

	public delegate void TextMeshInputChangedEvent(TextMeshInput input, TextMesh textMesh);
	public event TextMeshInputChangedEvent TextMeshInputChanged;

	void Start ()
	{
		checkPlaceholder();
	}

	void checkPlaceholder ()
	{
		if(string.IsNullOrEmpty(textMesh.text))
		{
			textMesh.text = placeHolderText;
		}
	}

	string formatLineWidths(string raw)
	{
		return TBTextFormat.wordWrap(raw, maxCharacterLineWidth, maxLines, false);
	}

	void Update ()
	{
		if(_keyboard != null)
		{
			// Comparing the wrapped keyboard text with the shown text means the event fires only
			// when the display would change.
			if(_keyboard.active && formatLineWidths(_keyboard.text) != textMesh.text)
			{
				if(_keyboard.text.Length > maxCharacters)
				{
					_keyboard.text = _keyboard.text.Substring(0, maxCharacters);
				}

				textMesh.text = formatLineWidths(_keyboard.text);
				
				if(TextMeshInputChanged != null)
				{
					TextMeshInputChanged(this, textMesh);
				}
			}

			if(_keyboard.done)
			{
				_keyboard = null;
				checkPlaceholder();
			}
		}
	}

	void OnTap (TapGesture gesture)
	{
		if(_keyboard == null)
		{
			TouchScreenKeyboard.hideInput = false;

			string suggestion = string.Empty;

			if(textMesh.text != placeHolderText)
			{
				suggestion = textMesh.text;
			}
			else
			{
				// The placeholder is cleared from view so the keyboard starts empty.
				textMesh.text = suggestion;
			}

			_keyboard = TouchScreenKeyboard.Open(suggestion, TouchScreenKeyboardType.Default, true, false);
		}
	}
}
