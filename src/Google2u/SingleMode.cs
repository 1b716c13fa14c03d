using System.Collections.Generic;

namespace Google2u
{
	/// <summary>The story mode's stages in order; every gentleman's campaign has one entry a row. Placeholder data.</summary>
	public sealed class SingleMode
	{
		public static readonly SingleMode Instance = new SingleMode();

		public string[] rowNames = { "Stage1", "Stage2", "Stage3" };
		public List<SingleModeRow> Rows = new List<SingleModeRow>();

		SingleMode()
		{
			Rows.Add(new SingleModeRow("Stage1", "Library", "Duchess"));
			Rows.Add(new SingleModeRow("Stage2", "Harbour", "Captain"));
			Rows.Add(new SingleModeRow("Stage3", "Garden", "Professor"));
		}
	}
}
