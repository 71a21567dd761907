using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Texts by key in the current language, read from Resources/Languages/&lt;code&gt;.txt: one
	/// KEY=Text per line, lines starting with # are comments. A key the table lacks comes back as
	/// itself. English is the default.
	/// </summary>
	public static class Language
	{
		static LanguageCode current = LanguageCode.EN;
		static Dictionary<string, string> table;

		/// <summary>
		/// The text for key. The caller assigns it; text is the mesh it goes to.
		/// </summary>
		public static string Get(string key, TextMeshPro text = null)
		{
			if(key == null) return null;
			if(table == null) table = Load(current);
			string value;
			return table.TryGetValue(key, out value) ? value : key;
		}

		/// <summary>
		/// As Get(key, text); a given arg is put into the text's {0}.
		/// </summary>
		public static string Get(string key, object arg, TextMeshPro text)
		{
			var value = Get(key, text);
			return arg == null || value == null ? value : string.Format(value, arg);
		}

		public static void SwitchLanguage(LanguageCode code)
		{
			current = code;
			table = Load(code);
		}

		static Dictionary<string, string> Load(LanguageCode code)
		{
			var result = new Dictionary<string, string>();
			var asset = Resources.Load<TextAsset>("Languages/" + code);
			if(asset == null) {
				Debug.LogWarning("[Language] No table for " + code);
				return result;
			}
			foreach(var rawLine in asset.text.Split('\n')) {
				var line = rawLine.TrimEnd('\r');
				if(line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int split = line.IndexOf('=');
				if(split <= 0) continue;
				result[line.Substring(0, split).Trim()] = line.Substring(split + 1);
			}
			return result;
		}
	}
}
