using System;
using System.Text;
using System.Collections.Generic;

namespace Daltevio
{
public class TBTextFormat
{
	private static char[] splitChars = new char[] {' ', '-', '\t'};

	public static string wordWrap(string str, int width, int maxLines = Int32.MaxValue, bool insertDashes = false)
	{
		string[] words = Explode(str, splitChars);

		int curLineLength = 0;
		int curLines = 1;

		var strBuilder = new System.Text.StringBuilder();
		for (int i=0; i < words.Length; i++) {

			string word = words[i];

			if (curLineLength + word.Length > width) {
				if (curLineLength > 0) {
					if (++curLines > maxLines) {
						//not fitting anymore text in current lines
						break;
					}
					strBuilder.Append(Environment.NewLine);
					curLineLength = 0;
				}
				while (word.Length > width) {
					//this is a very long word, so we need to split it into multiple parts.
					strBuilder.Append( word.Substring( 0, width - 1 ) );
					if (++curLines > maxLines) {
						break;
					}
					if (insertDashes){
						strBuilder.Append("-");
					}
					word = word.Substring( width - 1 );
					strBuilder.Append(Environment.NewLine);
				}
				//we are out of lines. we dont need to trim.
				if (curLines > maxLines) {
					break;
				}
				word = word.TrimStart(new char[0]);
			}
			strBuilder.Append(word);
			curLineLength += word.Length;
		}
		return strBuilder.ToString();
	}


	private static string[] Explode(string str, char[] splitChars) 
	{
		List<string> parts = new List<string>();
		int startIndex = 0;
		while (true) {
			int index = str.IndexOfAny(splitChars, startIndex);
			
			if (index == -1) {
				parts.Add(str.Substring(startIndex));
				return parts.ToArray();
			}
			
			string word = str.Substring(startIndex, index-startIndex);
			char nextChar = str.Substring(index, 1)[0];
			// Dashes and the likes should stick to the word occuring before it. Whitespace doesn't have to.
			if (char.IsWhiteSpace(nextChar)) {
				parts.Add(word);
				parts.Add(nextChar.ToString());
			}
			else {
				parts.Add(word + nextChar);
			}
			
			startIndex = index + 1;
		}
	}
}
}
