namespace Google2u
{
	/// <summary>One stage of the SceneList sheet, built from the sheet's cells as strings.</summary>
	public class SceneListRow
	{
		public string _Name;
		/// <summary>The Unity scene that GameSettings.LoadScene loads for this stage.</summary>
		public string _UnitySceneName;
		public string _Info;
		public int _PortraitIndex;
		public bool _Locked;
		public bool _Hidden;
		public string _OwnerGentelmanID;
		/// <summary>"TRUE" or "FALSE" when the stage has an owner, otherwise empty.</summary>
		public string _OwnerStartsIntro;
		/// <summary>The role index that speaks first in every round.</summary>
		public int _GentelmanToStartIndex;

		public SceneListRow(string __ID, string __Name, string __UnitySceneName, string __Info, string __PortraitIndex, string __Locked, string __Hidden, string __OwnerGentelmanID, string __OwnerStartsIntro, string __GentelmanToStartIndex)
		{
			_Name = __Name.Trim();
			_UnitySceneName = __UnitySceneName.Trim();
			_Info = __Info.Trim();
			_PortraitIndex = int.Parse(__PortraitIndex);
			_Locked = bool.Parse(__Locked);
			_Hidden = bool.Parse(__Hidden);
			_OwnerGentelmanID = __OwnerGentelmanID.Trim();
			_OwnerStartsIntro = __OwnerStartsIntro.Trim();
			_GentelmanToStartIndex = int.Parse(__GentelmanToStartIndex);
		}
	}
}
