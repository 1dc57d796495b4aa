/*
 * Caches fonts from Resources/Fonts by name and counts their uses: each GetFont adds one, each
 * ReleaseFont takes one, and at zero the entry is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FontStore
{
	static Dictionary<string, Font> fonts = new Dictionary<string, Font>();
	static Dictionary<string, int> uses = new Dictionary<string, int>();

	public static Font GetFont(string name)
	{
		Font f;
		if (!fonts.TryGetValue(name, out f)) {
			f = Resources.Load<Font>("Fonts/" + name);
			// A font not found is not cached, so later calls try loading again.
			if (f == null)
				return null;
			fonts[name] = f;
			uses[name] = 0;
		}
		uses[name]++;
		return f;
	}

	public static void ReleaseFont(string name)
	{
		// Releasing a name never loaded, or already dropped, does nothing.
		if (!uses.ContainsKey(name) || --uses[name] > 0)
			return;
		fonts.Remove(name);
		uses.Remove(name);
	}
}
