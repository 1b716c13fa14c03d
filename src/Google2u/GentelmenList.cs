/*
 * Keeps the built-in gentlemen as two parallel tables: rowNames holds each row's id and Rows the
 * parsed row at the same index. The constructor fills Rows once, when the static Instance is first
 * built. GetRow and the GameState loops pair the two tables by index alone.
 */
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The built-in gentlemen. rowNames names the built-in rows; GentelmenListManager appends the
	/// workshop gentlemen to Rows after them. Placeholder data.
	/// </summary>
	public sealed class GentelmenList
	{
		public static readonly GentelmenList Instance = new GentelmenList();

		/// <summary>
		/// This order must match the order of the Rows.Add calls below, because a row is found only
		/// by its index here.
		/// </summary>
		public string[] rowNames = { "Baron", "Captain", "Duchess", "Professor", "God", "Newcomer", "Teacher" };
		public List<GentelmenListRow> Rows = new List<GentelmenListRow>();

		GentelmenList()
		{
			// The last two cells are _ToUnlock and _MultiUnlock, where -1 means no such condition.
			// For example, the Professor's "3" unlocks him once three story stages are finished
			// across all gentlemen, and God's "10" unlocks him once local and online multiplayer
			// duels add up to 10.
			Rows.Add(new GentelmenListRow("Baron", "The Baron", "A landowner who has never lost an argument about fences.", "0", "200", "baron", "2k", "0", "0", "TRUE", "baron", "pride", "Proud", "Cannot bear a word against his ancestors.", "FALSE", "FALSE", "-1", "-1"));
			Rows.Add(new GentelmenListRow("Captain", "The Captain", "Has sailed every sea and complained about each one.", "0", "200", "captain", "2k", "0", "0", "TRUE", "captain", "sea", "Seasick", "Turns pale when his ship is mentioned.", "FALSE", "FALSE", "-1", "-1"));
			Rows.Add(new GentelmenListRow("Duchess", "The Duchess", "Corrects the grammar of everyone at the table.", "0", "200", "duchess", "2k", "0", "0", "FALSE", "duchess", "manners", "Etiquette", "Shudders at bad table manners.", "FALSE", "FALSE", "-1", "-1"));
			Rows.Add(new GentelmenListRow("Professor", "The Professor", "Knows a footnote for every occasion.", "0", "200", "professor", "2k", "0", "0", "TRUE", "professor", "books", "Pedant", "Cannot stand a misquoted book.", "TRUE", "FALSE", "3", "-1"));
			Rows.Add(new GentelmenListRow("God", "The Almighty", "Needs no introduction.", "0", "200", "god", "2k", "0", "0", "TRUE", "god", "doubt", "Doubt", "Dislikes being doubted.", "TRUE", "TRUE", "-1", "10"));
			Rows.Add(new GentelmenListRow("Newcomer", "The Newcomer", "Has just arrived in town.", "0", "200", "newcomer", "2k", "0", "0", "TRUE", "newcomer", "shyness", "Shy", "Blushes easily.", "TRUE", "TRUE", "-1", "-1"));
			Rows.Add(new GentelmenListRow("Teacher", "The Teacher", "Teaches the noble art of the insult.", "0", "200", "teacher", "2k", "0", "0", "FALSE", "teacher", "patience", "Patient", "Loses her patience with slow pupils.", "TRUE", "TRUE", "-1", "-1"));
		}

		public GentelmenListRow GetRow(string in_RowString)
		{
			// The id must match exactly. An id that is not in rowNames gives -1, so the result is
			// null and not an exception.
			int index = System.Array.IndexOf(rowNames, in_RowString);
			return index < 0 ? null : Rows[index];
		}
	}
}
