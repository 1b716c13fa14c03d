namespace Google2u
{
	/// <summary>
	/// One gentleman of the GentelmenList sheet. Like every Google2u row it is built from the sheet's
	/// cells as strings (the row id first) and parses them into typed fields.
	/// </summary>
	public class GentelmenListRow
	{
		public string _Name;
		public string _Bio;
		public int _PortaitOffsetX;
		public int _PortaitOffsetY;
		public string _Spritesheet;
		public string _AnimationScheme;
		public int _SpritesheetOffsetX;
		public int _SpritesheetOffsetY;
		public bool _Male;
		public string _VO_ID;
		public string _Vulnerability;
		public string _VulnerabilityDescShort;
		public string _VulnerabilityDesc;
		public bool _Locked;
		public bool _Hidden;
		/// <summary>Negative: no single-player unlock condition.</summary>
		public int _ToUnlock;
		/// <summary>Multiplayer duels to finish for the unlock; negative: no such condition.</summary>
		public int _MultiUnlock;

		public GentelmenListRow(string __ID, string __Name, string __Bio, string __PortaitOffsetX, string __PortaitOffsetY, string __Spritesheet, string __AnimationScheme, string __SpritesheetOffsetX, string __SpritesheetOffsetY, string __Male, string __VO_ID, string __Vulnerability, string __VulnerabilityDescShort, string __VulnerabilityDesc, string __Locked, string __Hidden, string __ToUnlock, string __MultiUnlock)
		{
			_Name = __Name.Trim();
			_Bio = __Bio.Trim();
			_PortaitOffsetX = int.Parse(__PortaitOffsetX);
			_PortaitOffsetY = int.Parse(__PortaitOffsetY);
			_Spritesheet = __Spritesheet.Trim();
			_AnimationScheme = __AnimationScheme.Trim();
			_SpritesheetOffsetX = int.Parse(__SpritesheetOffsetX);
			_SpritesheetOffsetY = int.Parse(__SpritesheetOffsetY);
			_Male = bool.Parse(__Male);
			_VO_ID = __VO_ID.Trim();
			_Vulnerability = __Vulnerability.Trim();
			_VulnerabilityDescShort = __VulnerabilityDescShort.Trim();
			_VulnerabilityDesc = __VulnerabilityDesc.Trim();
			_Locked = bool.Parse(__Locked);
			_Hidden = bool.Parse(__Hidden);
			_ToUnlock = int.Parse(__ToUnlock);
			_MultiUnlock = int.Parse(__MultiUnlock);
		}
	}
}
