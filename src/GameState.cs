using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Google2u;
using Steamworks;
using UnityEngine;

/// <summary>
/// The persistent save: Data is kept as JSON in save.json under Application.persistentDataPath,
/// read when the singleton is first used. Also the platform flags and the last game's stats.
/// </summary>
public class GameState
{
	static GameState _Instance;
	public static GameState Instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new GameState();
			return _Instance;
		}
	}

	public static bool KillingApp;
	public static bool KillingAppBySteam;

	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	public bool SteamEnabled = true;
	public bool GOGGalaxyEnabled;
	/// <summary>A player on the Mac is the Mac App Store build.</summary>
	public bool MacAppStore { get { return Application.platform == RuntimePlatform.OSXPlayer; } }

	public GameData Data;
	/// <summary>The stats of the last duel played, for the results screens; not saved.</summary>
	public GameData.GameStatsData LastGameStats = new GameData.GameStatsData();

	/// <summary>Steam's board of all online players: the online wins are the score, the rank is the place.</summary>
	const string RankingBoardName = "GLOBAL_RANKING";
	readonly CallResult<LeaderboardFindResult_t> RankingBoardFound = CallResult<LeaderboardFindResult_t>.Create();
	readonly CallResult<LeaderboardScoreUploaded_t> RankingScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create();
	/// <summary>My place (0: not known yet), sent with my state.</summary>
	int MyRankPlace;
	/// <summary>The places that came and are not shown yet, mine and the opponent's (0: none).</summary>
	int NewMyRankPlace;
	public int NewOpponentRankPlace;

	static string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

	GameState()
	{
		Load();
	}

	public void Load()
	{
		Data = File.Exists(SavePath) ? JsonSerializer.Deserialize<GameData>(File.ReadAllText(SavePath), JsonOptions) : new GameData();
	}

	public void Save()
	{
		File.WriteAllText(SavePath, JsonSerializer.Serialize(Data, JsonOptions));
	}

	public GameData GetData()
	{
		return Data;
	}

	/// <summary>Makes sure the save is loaded.</summary>
	public void Touch()
	{
	}

	public bool IsGentelmanUnlocked(string gentelmanId)
	{
		return Data.UnlockedGentelmans.Contains(gentelmanId);
	}

	public bool IsSceneUnlocked(string sceneId)
	{
		return Data.UnlockedScenes.Contains(sceneId);
	}

	/// <summary>Unlocked content that the player has not looked at yet.</summary>
	public bool IsNewUnlock(string id)
	{
		return Data.NewUnlocks.Contains(id);
	}

	public bool IsFreshNewContentUnlocked()
	{
		return GameSettings.IsSomeFreshNewUnlock;
	}

	/// <summary>Unlocks every gentleman whose _MultiUnlock count of finished multiplayer duels (local and online) is reached.</summary>
	public void CheckMultiGenetlmanToUnlock()
	{
		int duels = Data.LocalMultiFinishedDuelsCount + Data.OnlineMultiFinishedDuelsCount;
		for (int i = 0; i < GentelmenList.Instance.rowNames.Length; i++)
		{
			string id = GentelmenList.Instance.rowNames[i];
			int needed = GentelmenList.Instance.Rows[i]._MultiUnlock;
			if (needed >= 0 && duels >= needed && !IsGentelmanUnlocked(id))
			{
				Data.UnlockedGentelmans.Add(id);
				Data.NewUnlocks.Add(id);
				GameSettings.IsSomeFreshNewUnlock = true;
			}
		}
		Save();
	}

	/// <summary>The first unfinished story stage of the gentleman (the last one when all are finished).</summary>
	public int GetCurrentStage(string gentelmanId)
	{
		List<GameData.CampaignStage> stages = Data.GetOrGreateGentelman(gentelmanId).CampaignStageData;
		int index = stages.FindIndex(stage => !stage.Finished);
		return index < 0 ? stages.Count - 1 : index;
	}

	public bool IsCareerCompleted(string gentelmanId)
	{
		return Data.GetOrGreateGentelman(gentelmanId).CampaignStageData.TrueForAll(stage => stage.Finished);
	}

	public bool HasFinishedTournament(string gentelmanId)
	{
		return IsCareerCompleted(gentelmanId);
	}

	/// <summary>The gentlemen offered for selection: those available in game, not hidden (or unlocked), and no hidden mods.</summary>
	public List<string> VisibleGentelman
	{
		get
		{
			List<string> ids = new List<string>();
			foreach (string id in GentelmenListManager.GetGentelmanNames())
			{
				GentelmenListRow row = GentelmenListManager.GetGentelmanDesc(id);
				if (GentelmenListManager.IsGentelmanAvailableInGame(row) && (!row._Hidden || IsGentelmanUnlocked(id)) && !Data.HiddenMods.Contains(id))
					ids.Add(id);
			}
			return ids;
		}
	}

	/// <summary>The stages offered for selection: not hidden, or unlocked.</summary>
	public List<string> VisibleScenes
	{
		get
		{
			List<string> ids = new List<string>();
			for (int i = 0; i < SceneList.Instance.rowNames.Length; i++)
			{
				if (!SceneList.Instance.Rows[i]._Hidden || IsSceneUnlocked(SceneList.Instance.rowNames[i]))
					ids.Add(SceneList.Instance.rowNames[i]);
			}
			return ids;
		}
	}

	/// <summary>The stages this player can duel on: neither locked nor hidden, or unlocked.</summary>
	public StringList GetAvailableScenes()
	{
		StringList scenes = new StringList();
		for (int i = 0; i < SceneList.Instance.rowNames.Length; i++)
		{
			SceneListRow row = SceneList.Instance.Rows[i];
			if (!(row._Locked || row._Hidden) || IsSceneUnlocked(SceneList.Instance.rowNames[i]))
				scenes.Add(SceneList.Instance.rowNames[i]);
		}
		return scenes;
	}

	public string GetAvailableScenesAsJson()
	{
		return JsonUtility.ToJson(GetAvailableScenes());
	}

	/// <summary>
	/// After an online duel my online wins go to the ranking board; the place it answers a few
	/// frames later shows on my portrait and goes to the opponent. Without Steam the places stay as they are.
	/// </summary>
	public void UpdateGlobalRankingPlace()
	{
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && SteamEnabled && SteamManager.Initialized)
			RankingBoardFound.Set(SteamUserStats.FindOrCreateLeaderboard(RankingBoardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric), OnRankingBoardFound);
	}

	void OnRankingBoardFound(LeaderboardFindResult_t result, bool ioFailure)
	{
		if (!ioFailure && result.m_bLeaderboardFound != 0)
			RankingScoreUploaded.Set(SteamUserStats.UploadLeaderboardScore(result.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, Data.MultiWinsCount, null, 0), OnRankingScoreUploaded);
	}

	void OnRankingScoreUploaded(LeaderboardScoreUploaded_t result, bool ioFailure)
	{
		if (ioFailure || result.m_bSuccess == 0)
			return;
		MyRankPlace = NewMyRankPlace = result.m_nGlobalRankNew;
		if (WinLoseController.Instance)
		{
			WinLoseController.Instance.UpdateMultiStatsUI(false, true);
			WinLoseController.Instance.NetSentOpponentState();
		}
	}

	/// <summary>The place that came since the last call; empty when none did: the portrait keeps its text.</summary>
	public string GetNewTextForRankPlce(bool mine)
	{
		int place = mine ? NewMyRankPlace : NewOpponentRankPlace;
		if (mine)
			NewMyRankPlace = 0;
		else
			NewOpponentRankPlace = 0;
		return place > 0 ? place.ToString() : string.Empty;
	}

	/// <summary>Sends my nickname, online counts and place to the opponent (none without a connection).</summary>
	public void NetSentMyState(PhotonView photonView)
	{
		if (photonView)
			photonView.RPC("OnRemoteOpponentState", PhotonTargets.Others, Data.MultiNickName, Data.MultiWinsCount, Data.MultiLosesCount, Data.MultiAbandonedCount, MyRankPlace);
	}

	/// <summary>Sets up the scene and opponent of the story stage (nothing outside the story).</summary>
	public void SetupScene(int campaignStageIndex)
	{
		if (!GameSettings.Instance.IsTournament())
			return;
		SingleModeRow row = SingleMode.Instance.Rows[campaignStageIndex];
		GameSettings.Instance.SceneId = row._SceneID;
		GameSettings.Instance.SetGentelmanTwoId(row._OpponentID);
	}

	/// <summary>Goes on with the story: the current story stage is set up and loaded.</summary>
	public void LoadScene()
	{
		SetupScene(GameSettings.Instance.CurrentCampaignStageIndex);
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene(SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName, true);
	}

	/// <summary>
	/// A story stage won for the first time: its parrot (a finished condition), the stage's scene
	/// and every gentleman whose _ToUnlock parrots are reached unlocked, and the credits after the
	/// story's last stage.
	/// </summary>
	public void FinishStage(string gentelmanId, int campaignStageIndex)
	{
		GameData.CampaignStage stage = Data.GetOrGreateGentelman(gentelmanId).CampaignStageData[campaignStageIndex];
		if (stage.Finished)
			return;
		stage.Finished = true;
		GameSettings.Instance.FreshFinishedConditionsInLastGame++;
		string sceneId = SingleMode.Instance.Rows[campaignStageIndex]._SceneID;
		if (SceneList.Instance.GetRow(sceneId)._Locked)
			Unlock(Data.UnlockedScenes, sceneId);
		int parrots = CountParrots();
		for (int i = 0; i < GentelmenList.Instance.rowNames.Length; i++)
		{
			int needed = GentelmenList.Instance.Rows[i]._ToUnlock;
			if (needed >= 0 && parrots >= needed)
				Unlock(Data.UnlockedGentelmans, GentelmenList.Instance.rowNames[i]);
		}
		CheckParrotsAchievements();
		if (IsCareerCompleted(gentelmanId))
			GameSettings.Instance.IsShowingCreditsAfterLastUnlock = true;
	}

	void Unlock(StringList unlocked, string id)
	{
		if (unlocked.Contains(id))
			return;
		unlocked.Add(id);
		Data.NewUnlocks.Add(id);
		GameSettings.IsSomeFreshNewUnlock = true;
	}

	/// <summary>Applies the saved volume to the source, or to the whole game when none is given.</summary>
	public void RefreshAudioSettings(AudioSource source)
	{
		if (source)
			source.volume = Data.SoundVolume;
		else
			AudioListener.volume = Data.SoundVolume;
	}

	/// <summary>Each finished story stage earns its parrot; the parrots count as PARROT_COLLECTOR's steps.</summary>
	public void CheckParrotsAchievements()
	{
		int parrots = CountParrots();
		if (parrots > 0)
			AchieveThat.Get().Achievements.SetSteps("PARROT_COLLECTOR", parrots);
	}

	int CountParrots()
	{
		int parrots = 0;
		foreach (GameData.GentelmanData gentelman in Data.Gentelmans.Values)
			parrots += gentelman.CampaignStageData.FindAll(stage => stage.Finished).Count;
		return parrots;
	}

	[Serializable]
	public class GameData
	{
		/// <summary>Keyed by built-in gentleman id.</summary>
		public Dictionary<string, GentelmanData> Gentelmans = new Dictionary<string, GentelmanData>();
		public int SingleFinishedDuelsCount;
		public int LocalMultiFinishedDuelsCount;
		public int OnlineMultiFinishedDuelsCount;
		public string MultiNickName = string.Empty;
		public int MultiWinsCount;
		public int MultiLosesCount;
		public int MultiAbandonedCount;
		public bool WasStatsChanges;
		public bool TutorialPrompted;
		public float SoundVolume = 1f;
		public bool WorkshopIconsDescPrompted;
		public StringList HiddenMods = new StringList();
		public StringList UnlockedGentelmans = new StringList();
		public StringList UnlockedScenes = new StringList();
		public StringList NewUnlocks = new StringList();

		public GentelmanData GetOrGreateGentelman(string gentelmanId)
		{
			GentelmanData data;
			if (!Gentelmans.TryGetValue(gentelmanId, out data))
				Gentelmans[gentelmanId] = data = new GentelmanData();
			while (data.CampaignStageData.Count < SingleMode.Instance.Rows.Count)
				data.CampaignStageData.Add(new CampaignStage());
			return data;
		}

		[Serializable]
		public class GentelmanData
		{
			/// <summary>Keyed by scene id.</summary>
			public Dictionary<string, GameStatsData> LocalMultiStats = new Dictionary<string, GameStatsData>();
			public Dictionary<string, GameStatsData> OnlineMultiStats = new Dictionary<string, GameStatsData>();
			public Dictionary<string, GameStatsData> InstantSingleStats = new Dictionary<string, GameStatsData>();
			/// <summary>One a SingleMode row.</summary>
			public List<CampaignStage> CampaignStageData = new List<CampaignStage>();

			public GameStatsData GetOrCreateLocalMultiStats(string sceneId)
			{
				return GetOrCreate(LocalMultiStats, sceneId);
			}

			public GameStatsData GetOrCreateOnlineMultiStats(string sceneId)
			{
				return GetOrCreate(OnlineMultiStats, sceneId);
			}

			public GameStatsData GetOrCreateInstantSingleStats(string sceneId)
			{
				return GetOrCreate(InstantSingleStats, sceneId);
			}

			static GameStatsData GetOrCreate(Dictionary<string, GameStatsData> stats, string sceneId)
			{
				GameStatsData data;
				if (!stats.TryGetValue(sceneId, out data))
					stats[sceneId] = data = new GameStatsData();
				return data;
			}
		}

		[Serializable]
		public class CampaignStage
		{
			public bool Finished;
			public GameStatsData StageStats = new GameStatsData();
		}

		[Serializable]
		public class GameStatsData
		{
			public int TotalPlays;
			public int TotalCliffhangers;
			public int TotalCombos;
			public int TotalComebacksUsed;
			public float BestInsultScore;
			public float TotalTimeInGame;
			public float ShortestTimeInFinishedGame;
			public float LongestTimeInFinishedGame;

			public void Clear()
			{
				TotalPlays = TotalCliffhangers = TotalCombos = TotalComebacksUsed = 0;
				BestInsultScore = TotalTimeInGame = ShortestTimeInFinishedGame = LongestTimeInFinishedGame = 0f;
			}
		}
	}
}
