using System;
using System.Collections.Generic;
using System.IO;
using Google2u;
using Steamworks;
using UnityEngine;

/// <summary>
/// The Steam Workshop mods the player owns, made here (CUSTOM) or subscribed (STEAM), and the
/// Workshop service around them.
/// </summary>
public class WorkshopController : MonoBehaviour
{
	public enum EModType
	{
		CHARACTER_SKIN
	}

	/// <summary>MAX_COUNT as a filter means any source.</summary>
	public enum EModSource
	{
		NONE = -1,
		CUSTOM,
		STEAM,
		MAX_COUNT
	}

	/// <summary>MAX_COUNT as a filter means any state.</summary>
	public enum EModState
	{
		OK,
		MAX_COUNT
	}

	/// <summary>
	/// A mod as written to its .osm file. _InternalData (where it lies, its ID) is not saved.
	/// </summary>
	[Serializable]
	public class WorkshopMod
	{
		/// <summary>The first three of Steam's published file visibilities.</summary>
		public enum EVisibility
		{
			Public,
			FriendsOnly,
			Private
		}

		[Serializable]
		public class CharacterData
		{
			public string _Name = string.Empty;
			public string _Bio = string.Empty;
			public string _ModedCharacterNameID = string.Empty;
			public string _VO_ID = string.Empty;
			public string _Spritesheet = string.Empty;
		}

		[Serializable]
		public class InternalData
		{
			public string ID = string.Empty;
			public string ModDirectoryPath = string.Empty;
			public string PreviewImagePath = string.Empty;
			public EModSource Source;
			public EModState State;
		}

		static readonly string[] VisibilityNames = { "Public", "Friends only", "Private" };

		public EModType _Type;
		public string _SecretKey = string.Empty;
		public string _NameID = string.Empty;
		public ulong _PublishedFileID;
		public bool _IsDirty;
		public bool _IsSubmitDirty;
		public string _Title = string.Empty;
		public string _Description = string.Empty;
		public string _LastUpdateChanges = string.Empty;
		public EVisibility _Visibility;
		public CharacterData _CharacterData = new CharacterData();
		[NonSerialized]
		public InternalData _InternalData = new InternalData();

		public static string GetVisibilityNameString(EVisibility visibility)
		{
			return VisibilityNames[(int)visibility];
		}

		/// <summary>
		/// Copies every field into target; the nested data is copied, never shared.
		/// </summary>
		public void CopyTo(WorkshopMod target, bool forFile)
		{
			JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(this), target);
			if (_CharacterData == null)
			{
				target._CharacterData = null;
			}
			target._InternalData = _InternalData == null ? null : JsonUtility.FromJson<InternalData>(JsonUtility.ToJson(_InternalData));
		}
	}

	/// <summary>The Steam Workshop item types and tags of a mod.</summary>
	public class TypesAndTags
	{
		public List<string> Types = new List<string>();
		public Dictionary<string, List<string>> Tags = new Dictionary<string, List<string>>();

		/// <summary>The mod's type; its base gentleman, and which of skin and voice are its own.</summary>
		public void GatherFromMod(WorkshopMod mod)
		{
			Types.Add(mod._Type.ToString());
			Tags["Gentleman"] = new List<string> { mod._CharacterData._ModedCharacterNameID };
			List<string> content = new List<string>();
			if (IsExternalSkin(mod._CharacterData._Spritesheet))
			{
				content.Add("Skin");
			}
			if (IsExternalVoice(mod._CharacterData._VO_ID))
			{
				content.Add("Voice");
			}
			if (content.Count > 0)
			{
				Tags["Content"] = content;
			}
		}
	}

	public static WorkshopController Instance;

	/// <summary>The mod the editor opens; empty for a new mod.</summary>
	public static string LoadModWithID = string.Empty;

	/// <summary>The scene the editor goes back to.</summary>
	public static string PreviousSceneNameID = string.Empty;

	public static bool InstanceAndEnabled
	{
		get { return Instance && Instance.enabled; }
	}

	public EModType CurrentModType;
	public EModSource VisibleModsBySource = EModSource.NONE;
	public bool RegenerateAtlas;

	/// <summary>Every mod owned, of any source (each is a character); the wheel lists those of VisibleModsBySource.</summary>
	public List<WorkshopMod> AllOwnedCharacterMods = new List<WorkshopMod>();

	string LoadedModsStamp;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Every mod on disk becomes a character when the game starts.</summary>
	void Start()
	{
		ReloadModsIfNeeded(EModSource.MAX_COUNT, true);
	}

	public static string GenerateSecretKey()
	{
		return Guid.NewGuid().ToString("N");
	}

	/// <summary>True for a voice-over that is a folder of its own rather than a built-in one.</summary>
	public static bool IsExternalVoice(string vo_id)
	{
		return vo_id.Length > 0 && !GentelmenListManager.CheckVOIsBuiltIn(vo_id);
	}

	/// <summary>True for a skin that is a PNG file rather than a built-in spritesheet.</summary>
	public static bool IsExternalSkin(string spritesheet)
	{
		return spritesheet.Length > 0 && !GentelmenListManager.CheckSpritesheetIsBuiltIn(spritesheet);
	}

	/// <summary>A subscribed mod is known by its Workshop item, a mod made here by its name ID.</summary>
	public static string GetModID(WorkshopMod mod)
	{
		return mod._InternalData.Source == EModSource.STEAM ? mod._PublishedFileID.ToString() : mod._NameID;
	}

	/// <summary>
	/// Bytes of the files under path whose extension is in extensions (any file when it is empty).
	/// </summary>
	public static long GetDirectorySize(string path, bool recursive, string[] extensions)
	{
		long size = 0;
		foreach (FileInfo file in new DirectoryInfo(path).GetFiles("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
		{
			if (extensions == null || extensions.Length == 0 || Array.Exists(extensions, e => e.ToLower() == file.Extension.ToLower()))
			{
				size += file.Length;
			}
		}
		return size;
	}

	public List<WorkshopMod> GetOwnedMods(EModType type, EModSource source, EModState state)
	{
		return AllOwnedCharacterMods.FindAll(m => m._Type == type && (source == EModSource.MAX_COUNT || m._InternalData.Source == source) && (state == EModState.MAX_COUNT || m._InternalData.State == state));
	}

	public int GetOwnedModsCount(EModType type, EModSource source, EModState state)
	{
		return GetOwnedMods(type, source, state).Count;
	}

	/// <summary>The owned mod with that ID, or null.</summary>
	public WorkshopMod GetOwnedMod(string id)
	{
		return AllOwnedCharacterMods.Find(m => m._InternalData.ID == id);
	}

	/// <summary>The folder of the mods made on this machine.</summary>
	public string GetCustomContentLocalization()
	{
		return Path.Combine(Application.persistentDataPath, "CustomContent");
	}

	public void RedirectToAgreementPage()
	{
		SteamFriends.ActivateGameOverlayToWebPage(OSSteamController.WorkshopLegalAgreementURL);
	}

	/// <summary>
	/// Lists every owned mod in AllOwnedCharacterMods and makes that source (MAX_COUNT: all) the
	/// visible one. Every owned mod is a character; the characters are made again when forced or
	/// when a mod file changed.
	/// </summary>
	public void ReloadModsIfNeeded(EModSource source, bool force)
	{
		VisibleModsBySource = source;
		List<WorkshopMod> mods = LoadMods(Directory.Exists(GetCustomContentLocalization()) ? Directory.GetDirectories(GetCustomContentLocalization()) : new string[0], EModSource.CUSTOM);
		mods.AddRange(LoadMods(OSSteamController.GetSubscribedItemFolders(), EModSource.STEAM));
		string stamp = string.Empty;
		foreach (WorkshopMod mod in mods)
		{
			stamp += mod._InternalData.ID + File.GetLastWriteTimeUtc(Path.Combine(mod._InternalData.ModDirectoryPath, mod._NameID + ".osm")).Ticks;
		}
		if (force || stamp != LoadedModsStamp)
		{
			LoadedModsStamp = stamp;
			GentelmenListManager.Reset();
			mods.ForEach(AddCharacter);
		}
		AllOwnedCharacterMods = mods;
	}

	/// <summary>The mods in those folders, each folder holding its NameID.osm.</summary>
	static List<WorkshopMod> LoadMods(IEnumerable<string> dirs, EModSource source)
	{
		List<WorkshopMod> mods = new List<WorkshopMod>();
		foreach (string dir in dirs)
		{
			foreach (string file in Directory.GetFiles(dir, "*.osm"))
			{
				WorkshopMod mod = JsonUtility.FromJson<WorkshopMod>(File.ReadAllText(file));
				mod._InternalData.Source = source;
				mod._InternalData.ID = GetModID(mod);
				mod._InternalData.ModDirectoryPath = dir;
				string preview = Path.Combine(dir, mod._NameID + "_th.png");
				mod._InternalData.PreviewImagePath = File.Exists(preview) ? preview : string.Empty;
				mods.Add(mod);
			}
		}
		return mods;
	}

	/// <summary>
	/// The mod's gentleman: its base character's row with the mod's name, bio, skin (a PNG in
	/// character_skin) and voice (a folder registered under the mod's voice ID).
	/// </summary>
	static void AddCharacter(WorkshopMod mod)
	{
		WorkshopMod.CharacterData data = mod._CharacterData;
		GentelmenListRow baseRow = GentelmenListManager.GetGentelmanDesc(data._ModedCharacterNameID, true);
		if (baseRow == null)
		{
			return;
		}
		string content = Path.Combine(mod._InternalData.ModDirectoryPath, mod._NameID);
		string skin = IsExternalSkin(data._Spritesheet) ? Path.Combine(content, "character_skin", data._Spritesheet) : data._Spritesheet;
		if (IsExternalVoice(data._VO_ID))
		{
			GentelmenListManager.AdditionalVOList.Add(new GentelmenListManager.AdditionalVO { _VO_ID = data._VO_ID, _Path = Path.Combine(content, "voice_over") });
			VOManager.Instance.LoadForSelection(data._VO_ID, string.Empty);
		}
		GentelmenListManager.AddGentelman(mod._InternalData.ID, new GentelmenListRow(mod._InternalData.ID, data._Name, data._Bio, baseRow._PortaitOffsetX.ToString(), baseRow._PortaitOffsetY.ToString(), skin, baseRow._AnimationScheme, baseRow._SpritesheetOffsetX.ToString(), baseRow._SpritesheetOffsetY.ToString(), baseRow._Male.ToString(), data._VO_ID, baseRow._Vulnerability, baseRow._VulnerabilityDescShort, baseRow._VulnerabilityDesc, baseRow._Locked.ToString(), baseRow._Hidden.ToString(), baseRow._ToUnlock.ToString(), baseRow._MultiUnlock.ToString()));
	}
}
