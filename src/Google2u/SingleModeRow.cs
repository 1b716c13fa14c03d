namespace Google2u
{
	/// <summary>One stage of the story mode (the SingleMode sheet).</summary>
	public class SingleModeRow
	{
		/// <summary>The SceneList id of the stage.</summary>
		public string _SceneID;
		public string _OpponentID;

		public SingleModeRow(string __ID, string __SceneID, string __OpponentID)
		{
			_SceneID = __SceneID.Trim();
			_OpponentID = __OpponentID.Trim();
		}
	}
}
