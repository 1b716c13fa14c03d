// Replacement for I2 Localization (I2.Loc): English terms read from the game's Resources file
// "I2Terms" (one "TERM<TAB>text" a line, "\n" for a line break). A missing term reads as itself.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		static Dictionary<string, string> terms;

		public static string Get(string Term)
		{
			if (terms == null)
			{
				var asset = Resources.Load("I2Terms") as TextAsset;
				if (asset == null) return Term;
				terms = new Dictionary<string, string>();
				foreach (var line in asset.text.Split('\n'))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) terms[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
			return Term != null && terms.TryGetValue(Term, out var text) ? text : Term;
		}
	}

	/// <summary>Writes its term's text into the Text on the same object.</summary>
	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;

		public string Term { get { return mTerm; } set { SetTerm(value); } }

		public void SetTerm(string primary, string secondary = null)
		{
			if (!string.IsNullOrEmpty(primary)) mTerm = primary;
			OnLocalize(true);
		}

		public void OnLocalize(bool Force = false)
		{
			if (!Force && (!enabled || !gameObject.activeInHierarchy) || string.IsNullOrEmpty(mTerm)) return;
			var text = GetComponent<Text>();
			if (text) text.text = ScriptLocalization.Get(mTerm);
		}

		void Start() { OnLocalize(); }
	}
}
