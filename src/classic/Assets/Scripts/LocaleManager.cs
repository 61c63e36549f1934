/*
 * Parses the English locale into a static map and looks keys up in it. Before loadCurrentLocale
 * runs, or for an unknown key, getLiteral returns the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

// Textos del juego: Resources/Locale/en.txt, una linea KEY=texto
public class LocaleManager {

	private static Dictionary<string, string> literals = new Dictionary<string, string>();

	public static void loadCurrentLocale() {
		literals.Clear();
		TextAsset file = (TextAsset)Resources.Load("Locale/en", typeof(TextAsset));
		foreach (string line in file.text.Split('\n')) {
			int i = line.IndexOf('=');
			// Lines with no '=', or with it first, are skipped, and a repeated key keeps its last
			// value.
			if (i > 0)
				literals[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
		}
	}

	public static string getLiteral(string key) {
		string text;
		if (literals.TryGetValue(key, out text))
			return text;
		return key;
	}

	public static string getLiteral(string key, string name, string value) {
		return getLiteral(key).Replace("{" + name + "}", value);
	}
}
