// Stand-in for the RTLService plug-in's RTL: puts right-to-left text into display (visual) order; only what src/ calls.
// Right-to-left runs are reversed, latin and digit runs keep their order, brackets are mirrored; no Arabic reshaping.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RTLService
{
    public static class RTL
    {
        public enum NumberFormat { EN, VisualFree }

        public static string Convert(string input, NumberFormat format, bool option)
        {
            if (string.IsNullOrEmpty(input)) return input;
            string[] lines = input.Replace("\r", "").Split('\n');
            for (int k = 0; k < lines.Length; k++) lines[k] = VisualLine(lines[k]);
            return string.Join("\n", lines);
        }

        // No font is measured: width counts characters.
        public static string ConvertWordWrap(string input, float width, TextMesh textMesh, NumberFormat format, bool option)
        {
            if (string.IsNullOrEmpty(input)) return input;
            var lines = new List<string>();
            foreach (string para in input.Replace("\r", "").Split('\n'))
            {
                var line = new StringBuilder();
                foreach (string word in para.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > width) { lines.Add(line.ToString()); line.Length = 0; }
                    if (line.Length > 0) line.Append(' ');
                    line.Append(word);
                }
                lines.Add(line.ToString());
            }
            return Convert(string.Join("\n", lines), format, option);
        }

        static bool IsRtl(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static bool IsLtr(char c) { return char.IsLetterOrDigit(c) && !IsRtl(c); }

        static string VisualLine(string s)
        {
            // Segments in logical order: a left-to-right run (ltr letters/digits and the neutrals between them) or one other char.
            var segments = new List<string>();
            int p = 0;
            while (p < s.Length)
            {
                if (!IsLtr(s[p])) { segments.Add(Mirror(s[p]).ToString()); p++; continue; }
                int end = p, q = p;
                while (q < s.Length && !IsRtl(s[q])) { if (IsLtr(s[q])) end = q; q++; }
                segments.Add(s.Substring(p, end - p + 1));
                p = end + 1;
            }
            segments.Reverse();
            return string.Concat(segments);
        }

        static char Mirror(char c)
        {
            switch (c)
            {
                case '(': return ')'; case ')': return '(';
                case '[': return ']'; case ']': return '[';
                case '{': return '}'; case '}': return '{';
                case '<': return '>'; case '>': return '<';
                default: return c;
            }
        }
    }
}
