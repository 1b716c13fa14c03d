/*
 * Holds the stages as parallel tables: each id in rowNames sits at the same index as its parsed
 * row in Rows. The constructor builds them once for the static Instance, and GetRow looks a row up
 * by its id.
 */
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>The stages, keyed by scene id (SceneController.SceneName, GameSettings.SceneId). Placeholder data.</summary>
	public sealed class SceneList
	{
		public static readonly SceneList Instance = new SceneList();

		public string[] rowNames = { "Library", "Harbour", "Garden", "Tutorial" };
		public List<SceneListRow> Rows = new List<SceneListRow>();

		SceneList()
		{
			Rows.Add(new SceneListRow("Library", "The Library", "library", "Silence is golden; insults are whispered.", "0", "FALSE", "FALSE", "Professor", "TRUE", "0"));
			Rows.Add(new SceneListRow("Harbour", "The Harbour", "harbour", "Gulls, ropes and salty remarks.", "1", "FALSE", "FALSE", "Captain", "FALSE", "1"));
			// Garden has no owner, so its owner and intro cells are empty.
			Rows.Add(new SceneListRow("Garden", "The Garden", "garden", "Roses, hedges and thorny words.", "2", "TRUE", "FALSE", "", "", "0"));
			Rows.Add(new SceneListRow("Tutorial", "The Classroom", "tutorial", "Where every gentleman learns to insult.", "3", "TRUE", "TRUE", "Teacher", "TRUE", "0"));
		}

		public SceneListRow GetRow(string in_RowString)
		{
			// An unknown scene id returns null. GameState.LoadScene and FinishStage read the row's
			// fields without checking for this.
			int index = System.Array.IndexOf(rowNames, in_RowString);
			return index < 0 ? null : Rows[index];
		}
	}
}
