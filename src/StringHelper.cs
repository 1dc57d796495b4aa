/*
 * Splits text at newlines, optionally wraps long lines at a space, and reverses each line for
 * right-to-left text before joining them again.
 */
using System.Collections.Generic;

public static class StringHelper
{
	public static string StringBreaker(string text, int lineLength, bool rightToLeft)
	{
		if (text == null)
			return null;
		List<string> lines = new List<string>(text.Split('\n'));
		if (lineLength > 0) {
			for (int i = 0; i < lines.Count; i++) {
				string l = lines[i];
				if (l.Length <= lineLength)
					continue;
				// With limit 10, "aaaa bbbbbbbbbb cc" cuts at 4; the rest is inserted next and cut
				// at 10, giving three lines.
				int cut = l.LastIndexOf(' ', lineLength);
				if (cut <= 0)
					continue;
				lines[i] = l.Substring(0, cut);
				lines.Insert(i + 1, l.Substring(cut + 1));
			}
		}
		if (rightToLeft) {
			for (int i = 0; i < lines.Count; i++) {
				char[] c = lines[i].ToCharArray();
				System.Array.Reverse(c);
				lines[i] = new string(c);
			}
		}
		return string.Join("\n", lines);
	}
}
