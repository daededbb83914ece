
/// <summary>
/// Reorders Devanagari text for display without shaping. In each space-separated word, every vowel
/// sign U+093F (ि, decimal 2367), which is stored after its consonant, is swapped with the
/// preceding character, so "कि" becomes "िक". A sign at index 0 stays in place, and the words are
/// rejoined with single spaces.
/// </summary>
public static class HindiReshape
{
    public static string changeHindiGlyph(string originalText)
    {
        string[] words = originalText.Split(' ');

        for (int q = 0; q < words.Length; q++)
        {
            if (words[q].Contains("ि"))
            {
                char[] charArray = words[q].ToCharArray();
                for (int i = 1; i < charArray.Length; i++)
                {
                    if (charArray[i] == 2367)
                    {
                        charArray[i] = charArray[i - 1];
                        charArray[i - 1] = 'ि';
                    }
                }
                words[q] = new string(charArray);
                //end of if (words[q].Contains("ि"))
            }
            //end of  for loop  for (int q = 0; q < words.Length; q++)
        }
        originalText = string.Join(" ", words);

        return originalText;
    }
}
