// Stand-in for ArabicSupport's ArabicFixer: a small working replacement that turns Arabic text
// from logical into visual (left-to-right drawn) order, line by line: the line is reversed with
// brackets mirrored, while runs of Latin letters and digits keep their own order. Harakat are
// dropped unless showTashkeel, and digits become Arabic-Indic when useHinduNumbers. No glyph
// shaping (contextual letter forms, lam-alef ligatures) is done. Text without Arabic letters is
// returned unchanged.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str) { return Fix(str, false, true); }

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str)) return str;
			var lines = str.Split('\n');
			for (int i = 0; i < lines.Length; i++) lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
			return string.Join("\n", lines);
		}

		static bool IsArabic(char c) { return !char.IsDigit(c) && ((c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFEFF')); }
		static bool IsTashkeel(char c) { return c >= '\u064B' && c <= '\u0652'; }
		static bool IsLtr(char c) { return char.IsDigit(c) || (char.IsLetter(c) && !IsArabic(c)); }

		static string FixLine(string line, bool showTashkeel, bool hinduNumbers)
		{
			bool arabic = false;
			foreach (var c in line) if (IsArabic(c)) { arabic = true; break; }
			if (!arabic) return line;
			var sb = new StringBuilder();
			foreach (var c in line)
			{
				if (!showTashkeel && IsTashkeel(c)) continue;
				sb.Append(hinduNumbers && c >= '0' && c <= '9' ? (char)('\u0660' + (c - '0')) : c);
			}
			string s = sb.ToString();
			// Segments in logical order: an LTR run (with the spaces and marks inside it) or one RTL/neutral char.
			var parts = new List<string>();
			for (int i = 0; i < s.Length;)
			{
				if (!IsLtr(s[i])) { parts.Add(Mirror(s[i]).ToString()); i++; continue; }
				int end = i + 1, j = i + 1;
				while (j < s.Length && !IsArabic(s[j])) { if (IsLtr(s[j])) end = j + 1; j++; }
				parts.Add(s.Substring(i, end - i));
				i = end;
			}
			parts.Reverse();
			return string.Concat(parts);
		}

		static char Mirror(char c)
		{
			switch (c) { case '(': return ')'; case ')': return '('; case '[': return ']'; case ']': return '['; case '{': return '}'; case '}': return '{'; case '<': return '>'; case '>': return '<'; default: return c; }
		}
	}
}
