using System;
using Google2u;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The settings and the state of the current game that live across scenes: game type, the chosen
/// gentlemen and stage, the online opponent, the last result, and the Inspector data (icons,
/// portraits, prefabs). Made on first use if no scene holds one.
/// </summary>
public class GameSettings : MonoBehaviour
{
	public enum EGameType
	{
		NONE,
		SINGLE_PLAYER,
		LOCAL_MULTIPLAYER,
		MULTIPLAYER,
		WORKSHOP
	}

	public enum ESinglePlayerGameType
	{
		INSTANT,
		STORY,
		TUTORIAL,
		TUTORIAL_ADVANCED
	}

	public enum EOnlineMultiPlayerGameType
	{
		PUBLIC,
		PRIVATE
	}

	/// <summary>From which match version on a build knows these gentlemen and scenes.</summary>
	[Serializable]
	public class MatchVerDesc
	{
		public string ForMatchVer;
		public string[] NewCharacters;
		public string[] NewScenes;
	}

	static GameSettings _Instance;
	public static GameSettings Instance
	{
		get
		{
			if (!_Instance)
			{
				_Instance = new GameObject("GameSettings").AddComponent<GameSettings>();
				DontDestroyOnLoad(_Instance.gameObject);
			}
			return _Instance;
		}
	}

	public static bool WasUpdateOpponentMultiStateAfterLoadScene;
	public static bool DoOnRemoteOpponentState;
	public static bool IsFreshRemoteOpponentState;
	public static bool IsSomeFreshNewUnlock;

	[Header("Debug")]
	public bool ShowOtherLogs;
	public bool ShowAtomsLogs;
	public bool ShowWorkshopLogs;
	public bool ShowFadeLogs;
	public bool ShowFullScoreInLogPanels;
	public bool HideLogPanelInGame;
	public bool TestGrammarAtomContainerInGame = true;

	[Header("Game")]
	public EGameType GameType = EGameType.NONE;
	public ESinglePlayerGameType SinglePlayerGameType = ESinglePlayerGameType.INSTANT;
	public EOnlineMultiPlayerGameType OnlineMultiPlayerGameType = EOnlineMultiPlayerGameType.PUBLIC;
	public int NewGrammarIteration = NewGrammar.NEW_GRAMMAR_OLD;
	public bool TwitchEnabled = Environment.GetEnvironmentVariable("GAME_TWITCH") == "1";
	public string SceneId = string.Empty;
	public int CurrentCampaignStageIndex = -1;
	/// <summary>The player index that takes role 0 in a story stage; -1 lets the stage decide.</summary>
	public int SingleStoryModeRole = -1;
	public float GentelmenOneHP = 100f;
	public float GentelmenTwoHP = 100f;
	public float TimeoutDisableUITime = 1f;
	public string CurrentHintString = string.Empty;
	public bool SnowFlakesEnabled;
	public GameObject SnowFlakesPrefab;

	[Header("Tutorial")]
	public string TutorialSceneId = "Tutorial";
	public string TutorialGentelmanOneID = "Newcomer";
	public string TutorialGentelmanTwoID = "Teacher";
	public string TutorialGentelmanOneName = "You";
	public string TutorialGentelmanTwoName = "The Teacher";
	/// <summary>A spritesheet that replaces the tutorial gentleman's own in the tutorial; empty: none.</summary>
	public string TutorialGentelmanOneSprite = string.Empty;
	public string TutorialGentelmanTwoSprite = string.Empty;

	[Header("Scenes and results")]
	public bool StartWithFadeIn;
	public bool DuringLoadingScene;
	public bool LastSceneWasInGame;
	public bool LastSceneWasInWinLose;
	public bool LastWasSelectionScene;
	public bool IsShowingCreditsAfterLastUnlock;
	public int FreshUnlockedComebacksInLastGame;
	public int FreshFinishedConditionsInLastGame;
	public WinLoseController.WinLoseFinalWinner FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;
	public WinLoseController.WinLose WinLoseType;
	public bool WinLoseILeft;
	public bool WinLoseILeftInGame;
	public bool WinLosePlayerLeft;
	public bool WinLosePlayerLeftInGame;
	public bool WinLoseDisconnected;
	public bool WinLoseRematchReceived;
	public bool WinLoseRandomRematchReceived;
	/// <summary>The opponent's scenes (StringList JSON) sent with a random rematch.</summary>
	public string WinLoseAvailableScenes = string.Empty;

	[Header("Online")]
	public string PhotonMultiVer = "1.0";
	public string CurrentMatchVer = "1.0";
	/// <summary>In ascending order of ForMatchVer.</summary>
	public MatchVerDesc[] MatchVerDiffDesc = { new MatchVerDesc { ForMatchVer = "1.0", NewCharacters = GentelmenList.Instance.rowNames, NewScenes = SceneList.Instance.rowNames } };
	/// <summary>My side in an online duel: 0 on the master (left), 1 otherwise.</summary>
	public int NetGentelmanIndex;
	public string NetMySceneId = string.Empty;
	public string NetOpponentSceneId = string.Empty;
	public string NetOpponentPlatform = string.Empty;
	public string NetOpponentMatchVer = "1.0";
	public string GentelmanOneName = string.Empty;
	public string GentelmanTwoName = string.Empty;
	public string MultiOpponentNickName = string.Empty;
	public int MultiOpponentWinsCount;
	public int MultiOpponentLosesCount;
	public int MultiOpponentAbandonedCount;

	[Header("UI")]
	public float PortraitsOffset = 400f;
	public float PortraitsOffsetSpeed = 0.25f;
	public Color FontColorDisabled = Color.gray;
	/// <summary>Menu icons, found by sprite name.</summary>
	public Sprite[] Icons = new Sprite[0];
	public Sprite[] ScenePortraits = new Sprite[0];
	public Sprite SteamModIconSprite;
	public Sprite SteamModBrokenIconSprite;
	public Sprite ModVisibleIconSprite;
	public Sprite ModInvisibleIconSprite;
	public Sprite ModDamagedIconSprite;

	/// <summary>Per gentleman slot (0 left, 1 right): the built-in id, and the workshop id when a mod is chosen.</summary>
	string[] GentelmanIds = { string.Empty, string.Empty };
	string[] CustomGentelmanIds = { string.Empty, string.Empty };
	string OpponentNetGentelmanId = string.Empty;
	string OpponentCustomNetGentelmanId = string.Empty;
	GameObject NetController;

	void Awake()
	{
		if (_Instance && _Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_Instance = this;
		DontDestroyOnLoad(gameObject);
		GentelmenListManager.Ini();
	}

	/// <summary>The game's state is saved when the game quits.</summary>
	void OnApplicationQuit()
	{
		GameState.Instance.Save();
	}

	public void LoadScene(string sceneName, bool loadAsync = false)
	{
		DuringLoadingScene = true;
		if (loadAsync)
			SceneManager.LoadSceneAsync(sceneName);
		else
			SceneManager.LoadScene(sceneName);
	}

	/// <summary>Answers the open confirm box, if any, as its No button would (a box with Yes alone, as that); true when one was open.</summary>
	public static bool TryCloseConfirmBox()
	{
		foreach (ConfirmBox box in FindObjectsOfType<ConfirmBox>())
		{
			if (box.gameObject.activeInHierarchy)
			{
				(box.DeclineButton ? box.DeclineButton : box.AcceptButton).onClick.Invoke();
				return true;
			}
		}
		return false;
	}

	/// <summary>Only Android TV builds answer true; this build never runs there.</summary>
	public static bool CheckIsAndroidTV()
	{
		return false;
	}

	public bool IsTutorial()
	{
		return GameType == EGameType.SINGLE_PLAYER && (SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL || SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_ADVANCED);
	}

	/// <summary>Twitch voting runs in every duel with Twitch on, except the tutorial.</summary>
	public bool IsTwitch()
	{
		return TwitchEnabled && !IsTutorial();
	}

	/// <summary>The story mode is the tournament.</summary>
	public bool IsTournament()
	{
		return GameType == EGameType.SINGLE_PLAYER && SinglePlayerGameType == ESinglePlayerGameType.STORY;
	}

	/// <summary>true: the built-in id; false: the workshop id when a mod is chosen, else the built-in id.</summary>
	public string GetGentelmanOneId(bool builtIn)
	{
		return GetGentelmanId(0, builtIn);
	}

	public string GetGentelmanTwoId(bool builtIn)
	{
		return GetGentelmanId(1, builtIn);
	}

	public string GetCustomGentelmanOneId()
	{
		return CustomGentelmanIds[0];
	}

	/// <summary>
	/// Without customId, a workshop id is recognised and its built-in gentleman looked up; with it,
	/// id is the built-in id and customId the workshop id (empty: none).
	/// </summary>
	public void SetGentelmanOneId(string id, string customId = null)
	{
		SetGentelmanId(0, id, customId);
	}

	public void SetGentelmanTwoId(string id, string customId = null)
	{
		SetGentelmanId(1, id, customId);
	}

	string GetGentelmanId(int slot, bool builtIn)
	{
		return builtIn || CustomGentelmanIds[slot].Length == 0 ? GentelmanIds[slot] : CustomGentelmanIds[slot];
	}

	void SetGentelmanId(int slot, string id, string customId)
	{
		if (customId == null && !GentelmenListManager.IsBuiltInGentelman(id))
		{
			customId = id;
			WorkshopController.WorkshopMod mod = WorkshopController.Instance ? WorkshopController.Instance.GetOwnedMod(id) : null;
			id = mod != null ? mod._CharacterData._ModedCharacterNameID : string.Empty;
		}
		GentelmanIds[slot] = id;
		CustomGentelmanIds[slot] = customId ?? string.Empty;
	}

	public string GetMyNetGentelmanId(bool builtIn)
	{
		return GetGentelmanId(NetGentelmanIndex, builtIn);
	}

	public string GetMyCustomNetGentelmanId()
	{
		return CustomGentelmanIds[NetGentelmanIndex];
	}

	/// <summary>Learns the opponent and seats both: the master client on the left (slot 0).</summary>
	public void SetOpponentNetGentelmanId(string id, string customId)
	{
		OpponentNetGentelmanId = id ?? string.Empty;
		OpponentCustomNetGentelmanId = customId ?? string.Empty;
		string myId = GetMyNetGentelmanId(true), myCustomId = GetMyCustomNetGentelmanId();
		NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
		SetGentelmanId(NetGentelmanIndex, myId, myCustomId);
		SetGentelmanId(1 - NetGentelmanIndex, GetOpponentNetGentelmanId(false), null);
	}

	/// <summary>false gives the opponent's workshop gentleman only when this build has that mod too.</summary>
	public string GetOpponentNetGentelmanId(bool builtIn)
	{
		if (builtIn || OpponentCustomNetGentelmanId.Length == 0 || GentelmenListManager.GetGentelmanDesc(OpponentCustomNetGentelmanId) == null)
			return OpponentNetGentelmanId;
		return OpponentCustomNetGentelmanId;
	}

	/// <summary>Forgets the online opponent and the last online result; offline no online seat is changed.</summary>
	public void ResetMultiplayerData()
	{
		if (PhotonNetwork.connected)
		{
			SetGentelmanId(0, GetMyNetGentelmanId(true), GetMyCustomNetGentelmanId());
			NetGentelmanIndex = 0;
			SetOpponentNetGentelmanId(string.Empty, string.Empty);
		}
		else
			OpponentNetGentelmanId = OpponentCustomNetGentelmanId = string.Empty;
		NetOpponentSceneId = NetOpponentPlatform = MultiOpponentNickName = string.Empty;
		MultiOpponentWinsCount = MultiOpponentLosesCount = MultiOpponentAbandonedCount = 0;
		WinLoseILeft = WinLoseILeftInGame = WinLosePlayerLeft = WinLosePlayerLeftInGame = WinLoseDisconnected = false;
		WinLoseRematchReceived = WinLoseRandomRematchReceived = false;
		WinLoseAvailableScenes = string.Empty;
		FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;
	}

	/// <summary>The kept object whose PhotonView carries the online duel's RPCs.</summary>
	public GameObject GetNetController()
	{
		if (!NetController)
			NetController = OSNetController.Get().gameObject;
		return NetController;
	}

	public void DestroyNetController()
	{
		if (NetController)
			Destroy(NetController);
		NetController = null;
	}

	/// <summary>Sets WinLoseType (and FinalWinner) from the finished online duel and counts it in the save.</summary>
	/// <remarks>A duel that ends with a winner takes back the abandon counted when it began.</remarks>
	public void UpdateMultiplayerWinLoseType()
	{
		GameBaseController game = GameBaseController.Instance;
		if (WinLoseILeft || !game || game.GetWinnerIndex() < 0)
		{
			WinLoseType = WinLoseILeft ? WinLoseController.WinLose.MULTIPLAYER_ABANDONED : WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED;
			return;
		}
		GameState.GameData data = GameState.Instance.Data;
		bool won = game.GetWinnerIndex() == NetGentelmanIndex;
		WinLoseType = won ? WinLoseController.WinLose.MULTIPLAYER_WIN : WinLoseController.WinLose.MULTIPLAYER_LOSE;
		FinalWinner = won ? WinLoseController.WinLoseFinalWinner.ME : WinLoseController.WinLoseFinalWinner.OPPONENT;
		if (won)
			data.MultiWinsCount++;
		else
			data.MultiLosesCount++;
		if (game.AbandonedWasIncrement)
		{
			data.MultiAbandonedCount--;
			game.AbandonedWasIncrement = false;
			if (GameState.Instance.SteamEnabled && SteamManager.Initialized)
				OSSteamController.UpdateStat("S_MULTI_ABANDONED_COUNT", data.MultiAbandonedCount);
		}
		data.WasStatsChanges = true;
	}

	public Sprite GetIcon(string iconName)
	{
		return Array.Find(Icons, icon => icon && icon.name == iconName);
	}

	public Sprite GetScenePortrait(int index)
	{
		return index >= 0 && index < ScenePortraits.Length ? ScenePortraits[index] : null;
	}
}
