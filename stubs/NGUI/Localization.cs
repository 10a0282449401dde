// Stand-in for NGUI's Localization: reads the CSV text asset Resources/Localization ("KEY,TW,CH" then one "key,text,text" line per key).
using System.Collections.Generic;
using UnityEngine;

public static class Localization {
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;
	static string mLanguage;

	// The selected column; when never set, the first language of the file.
	public static string language {
		get {
			if (mLanguage == null && load() && mLanguages.Length > 0) mLanguage = mLanguages[0];
			return mLanguage;
		}
		set { mLanguage = value; }
	}

	// Reads the file again.
	public static bool Reload() {
		mDictionary = null;
		return load();
	}

	// The text of key in the current language (the first language's when that cell is empty); the key itself when missing.
	public static string Get(string key, bool warnIfMissing = false) {
		string[] vals;
		if (key != null && load() && mDictionary.TryGetValue(key, out vals)) {
			int index = System.Array.IndexOf(mLanguages, language);
			if (index >= 0) {
				string s = index < vals.Length ? vals[index] : null;
				return string.IsNullOrEmpty(s) && vals.Length > 0 ? vals[0] : s;
			}
		}
		if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguage);
		return key;
	}

	static bool load() {
		if (mDictionary != null) return true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) {
			Debug.LogError("Localization: Resources/Localization not found");
			return false;
		}
		List<List<string>> rows = readCSV(asset.text.TrimStart('\uFEFF'));
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		if (rows.Count == 0) return true;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; i++) {
			List<string> row = rows[i];
			if (string.IsNullOrEmpty(row[0])) continue;
			string[] vals = new string[mLanguages.Length];
			for (int k = 0; k < vals.Length && k + 1 < row.Count; k++) vals[k] = row[k + 1].Replace("\\n", "\n");
			mDictionary[row[0]] = vals;
		}
		return true;
	}

	// CSV rows: one a line, fields split by commas.
	static List<List<string>> readCSV(string text) {
		List<List<string>> rows = new List<List<string>>();
		foreach (string line in text.Split('\n')) {
			string l = line.TrimEnd('\r');
			if (l.Length > 0) rows.Add(new List<string>(l.Split(',')));
		}
		return rows;
	}
}
