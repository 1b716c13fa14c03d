/*
 * Runs a two-player insult duel scene as a state machine over State, moving from a fade-in through
 * intro, tutorial, rounds and optional sudden-death rounds to the outro, and then back to the
 * menu. Camera fade callbacks (OnFadedIn, OnFadedOut) drive the splash states. Intro, tutorial and
 * banner callbacks chain each phase into the next. Subclasses override the virtual turn hooks.
 * CurrentPlayerIndex, PlayerHP, SceneState and WinnerIndex are shared by the input routing in
 * Update, the HP and score code, and the persistent per-mode statistics in GameState, which are
 * bumped at start, at sudden death, at the outro and on fade-out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract base for the duel controllers: subclasses must supply OnFailFinished, and most turn
/// hooks here only lock input and play sounds, leaving turn logic to overrides.
/// </summary>
public abstract class GameBaseController : GameController {
	/// <summary>
	/// Scene phases. Start sets HIDE_SPLASH, and OnFadedIn and OnFadedOut only branch on
	/// SHOW_SPLASH and HIDE_SPLASH; the other values gate hover, timer and sudden-death queries.
	/// </summary>
	protected enum State {
		SHOW_SPLASH,
		SPLASH,
		HIDE_SPLASH,
		INTRO,
		TUTORIAL,
		ROUND,
		END_ROUND,
		OUTRO,
		FAIL,
	}

	/// <summary>
	/// Current phase; read by IsDuringGame, CanExpandOnHover, CanHideOnHover, TryStopTimer and
	/// SuddenDeathPointsInflicted.
	/// </summary>
	protected State SceneState;

	/// <summary>
	/// Set by PlaySuddenDeath and SuddenDeathRound and cleared only by PrepareGame. It makes
	/// PlayEndRound fill SuddenDeathScore and makes OnMiddleNotificationFinished start a
	/// sudden-death round instead of PlayRound.
	/// </summary>
	protected bool SuddenDeath;
	/// <summary>
	/// Two slots indexed by player. PlayEndRound allocates a fresh array each sudden-death round;
	/// in Twitch mode it stays zero there, and OnTwitchVotingFinished fills it later.
	/// </summary>
	protected float[] SuddenDeathScore;
	/// <summary>
	/// Hand or cloud button picked this turn; NextTurn hides it and clears the reference.
	/// </summary>
	protected AtomButton UsedButton;
	protected bool WasIntroBegin; // mam nadzieje ze rozwiaze to bug, gdzie tito graczy wchodza w menu...
	/// <summary>
	/// Set on the first fade-in; Update ignores escape and menu input until then.
	/// </summary>
	protected bool IsFadedIn;

	/// <summary>
	/// Latches once leaving the scene has begun; both fade callbacks then force SceneState back to
	/// SHOW_SPLASH, so later state changes cannot divert them.
	/// </summary>
	protected bool IsShowSplash;

	/// <summary>
	/// Set in PlayOutro and never cleared in this class.
	/// </summary>
	protected bool IsGameFinishedNow;

	/// <summary>
	/// Makes PlayOutro run UpdateMultiplayerWinLoseType and the save only once per controller.
	/// </summary>
	public bool WasUpdateMultiplayerWinLoseType;

	/// <summary>
	/// Accumulated in Update in unscaled seconds while no winner exists and the game is not paused;
	/// OnFadedOut folds it into the stats.
	/// </summary>
	public float TotalInGameTime;

	protected bool EnableHover;

	private bool WasCloseAfterDisconnect;

	/// <summary>
	/// 0 or 1, the player whose turn it is; change it through SetCurrentPlayerIndex so the
	/// remembered cloud selection is dropped.
	/// </summary>
	protected int CurrentPlayerIndex;
	/// <summary>
	/// Starting player of the duel, read from the scene row and mapped through
	/// RoleIndexToPlayerIndex in OnGameBegin.
	/// </summary>
	protected int ThisRoundPlayerIndex;

	/// <summary>
	/// Starts at 1 and grows by one for each normal or sudden-death round after the first.
	/// </summary>
	public int RoundsCount = 1;

	/// <summary>
	/// PrepareGame writes entries 0 and 1 without allocating, so the array must already hold at
	/// least two entries.
	/// </summary>
	public float[] PlayerHP;
	/// <summary>
	/// Two players are expected: code indexes 0 and 1 directly and finds the opponent as (i + 1) %
	/// 2.
	/// </summary>
	public PersonController[] Players;

	private PointsInflicted PointsObject;

	/// <summary>
	/// -1 until OnRoundFinished picks 0 or 1; Update keeps the game clock running only while it is
	/// negative.
	/// </summary>
	protected int WinnerIndex = -1;

	public bool Paused;

	/// <summary>
	/// Debug helper, filled by UpdateTestGrammarAtomsContainer and opened with F1 in debug builds.
	/// </summary>
	public TestGrammarAtomsContainer _TestGrammarAtomsContainer;

	/*
     * Map roleIndex to playerIndex : A player has an index between 0 and N-1, depending on the position (first, second, ...) 
     * But when a line is given, the line does not specify a playerIndex but a roleIndex. 
     * In most duels, roleIndex == playerIndex, but not in God's duel, where the context is to insult God. 
     * In this case, the roleIndex is the Character and playerIndex is the user 
     */
	public Dictionary<int, int> RoleIndexToPlayerIndex;

	/// <summary>
	/// Set in Awake and UpdateGameBaseInstance; whichever ran last is returned by Instance.
	/// </summary>
	protected static GameBaseController _Instance;

	/// <summary>
	/// Subclasses decide what follows a finished fail sequence.
	/// </summary>
	public abstract void OnFailFinished();

	/// <summary>
	/// Sets the static instance before base.Awake, then resets the last-game snapshot and counts
	/// one play for the current mode in the persistent record.
	/// </summary>
	public void Awake() {
		_Instance = this;

		base.Awake();

		IsShowSplash = false;

		// To han sdlugo nie jest zwiazane z awake
		GameState.Instance.LastGameStats.Clear();
		// Right after Clear this makes the snapshot count 1.
		GameState.Instance.LastGameStats.TotalPlays++;

		// Local multiplayer credits both gentlemen, online only the local one, and single player
		// splits into instant and story records.
		if(GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER) {
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId).TotalPlays++;
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanTwoId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId).TotalPlays++;
		} else if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
			TryIncrementAbandoned();
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(GameSettings.Instance.SceneId).TotalPlays++;
		} else if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {
			if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT) {
				GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateInstantSingleStats(GameSettings.Instance.SceneId).TotalPlays++;
			} else if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) {
				GameState.GameData.GentelmanData gentelmanData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true));
				// Story stats are counted only for a stage index in 0..Count-1. With 3 stages,
				// index 3 or -1 counts nothing.
				if(gentelmanData.CampaignStageData.Count > GameSettings.Instance.CurrentCampaignStageIndex && GameSettings.Instance.CurrentCampaignStageIndex >= 0) {
					gentelmanData.CampaignStageData[GameSettings.Instance.CurrentCampaignStageIndex].StageStats.TotalPlays++;
				}
			}
		}

		// Saves at once, so the play is stored before any gameplay.
		GameState.Instance.Save();
	}

	/// <summary>
	/// Starts in HIDE_SPLASH with the fade at zero and asks for a fade-in; OnFadedIn's HIDE_SPLASH
	/// branch then prepares the game and starts the intro.
	/// </summary>
	private void Start() {
		Paused = false;
		Timer.Instance.gameObject.SetActive(false);
		SceneState = State.HIDE_SPLASH;
		CameraController.SetFadeInProgress(0.0f);
		// Unity flag that makes touches also produce mouse events.
		Input.simulateMouseWithTouches = true;

		// Hides every cloud button and clears both hands before anything is shown.
		ClearAtomButtons();
		CameraController.FadeIn();
	}

	/// <summary>
	/// In the tutorial only a scene controller is needed; otherwise the intro must have begun and
	/// neither the game end nor leaving must have started.
	/// </summary>
	public bool IsDuringGame() {
    
		if(TutorialGameController.TGCInstance) {
			return SceneController.Instance != null;
		}

		return SceneController.Instance != null && WasIntroBegin && !IsGameFinishedNow && SceneState != State.OUTRO && SceneState != State.SHOW_SPLASH && !IsShowSplash;
	}

	public bool IsGameFinished() {
		return IsGameFinishedNow;
	}

	/// <summary>
	/// Plurality comes from the current player's next ender, gender from the opponent. With
	/// CurrentPlayerIndex 1, Players[0].Male is used.
	/// </summary>
	protected void RefreshCloudAndHandsToMatchSentences() {
		bool isPluralEnder = AtomManager.Instance.ShouldNextEnderBePlural(CurrentPlayerIndex, -1);
		bool isMale = Players[(CurrentPlayerIndex + 1) % 2].Male;
		Cloud.Instance.RefreshCloudToMatch(isPluralEnder, isMale);
		Players[CurrentPlayerIndex].RefreshHandToMatch(isPluralEnder, isMale);
	}

	/// <summary>
	/// Starts leaving the scene. The early return keeps repeated calls from restarting the fade.
	/// OnFadedOut's SHOW_SPLASH branch then cleans up and loads the menu.
	/// </summary>
	protected void PlayShowSplash() {
		if(SceneState == State.SHOW_SPLASH || IsShowSplash) {
			return;
		}
		SceneState = State.SHOW_SPLASH;
		IsShowSplash = true;
		CameraController.FadeOut(0.0f);
	}

	/// <summary>
	/// Only records the phase; OnFadedIn calls it once the leaving fade has completed.
	/// </summary>
	protected void PlaySplash() {
		if(SceneState == State.SPLASH) {
			return;
		}
		SceneState = State.SPLASH;
	}

	/// <summary>
	/// Fades out; OnFadedOut's HIDE_SPLASH branch then prepares the game and fades back in over 1
	/// second.
	/// </summary>
	protected void PlayHideSplash() {
		if(SceneState == State.HIDE_SPLASH) {
			return;
		}

		SceneState = State.HIDE_SPLASH;
		CameraController.FadeOut(0.0f);
	}

	/// <summary>
	/// Plays the scene intro and waits for OnIntroFinished, or goes straight to the tutorial when
	/// the scene has none. WasIntroBegin is set on both paths because IsDuringGame and OnMainMenu
	/// require it.
	/// </summary>
	protected void PlayIntro() {
		if(SceneState == State.INTRO) {
			return;
		}
		if(SceneController.Instance.Intro != null) {
			SceneState = State.INTRO;
			WasIntroBegin = true;
			SceneController.Instance.Intro.gameObject.SetActive(true);
			SceneController.Instance.Intro.Play();
		} else {
			WasIntroBegin = true;
			PlayTutorial();
		}
	}

	/// <summary>
	/// Callback for the intro's end; hides the intro object before chaining to the tutorial.
	/// </summary>
	public void OnIntroFinished() {
		SceneController.Instance.Intro.gameObject.SetActive(false);
		PlayTutorial();
	}

	/// <summary>
	/// Plays the tutorial and waits for OnTutorialFinished, or skips to the FIGHT banner when there
	/// is none.
	/// </summary>
	protected void PlayTutorial() {
		if(SceneState == State.TUTORIAL) {
			return;
		}
		SceneState = State.TUTORIAL;
		if(SceneController.Instance.Tutorial != null) {
			SceneController.Instance.Tutorial.gameObject.SetActive(true);
			SceneController.Instance.Tutorial.Play();
		} else {
			PlayFight();
		}
	}

	public void OnTutorialFinished() {
		SceneController.Instance.Tutorial.gameObject.SetActive(false);
		PlayFight();
	}

	/// <summary>
	/// Shows the FIGHT banner without changing SceneState. OnMiddleNotificationFinished is the
	/// method here that moves on to PlayRound.
	/// </summary>
	protected void PlayFight() {
		SentenceUIController.Instance.ClearSentences();
		SentenceUIController.Instance.Middle(I2.Loc.ScriptLocalization.Get("Gameplay/FIGHT"), true);
		SoundManager.Instance.PlayRoundBegin();
	}

	/// <summary>
	/// OnGameBegin sets the HP display and starting player; pausing is enabled only from here on.
	/// </summary>
	protected void PlayRound() {
		SceneState = State.ROUND;
		OnGameBegin();
		CanvasController.Instance.EnablePause(true);
	}

	/// <summary>
	/// Locks input and hides both waiting markers. In sudden death it computes damage, then lets
	/// the current player speak and hides the timer.
	/// </summary>
	protected void PlayEndRound() {
		SceneState = State.END_ROUND;
		Cloud.Instance.SetInteractable(false);

		Players[0].SideNotifierUI.HideWaiting();
		Players[1].SideNotifierUI.HideWaiting();
    
		Players[CurrentPlayerIndex].OnRoundEnd();

		if(SuddenDeath) {
			// A fresh array each sudden-death round, so values from the previous round cannot leak
			// into this one.
			SuddenDeathScore = new float[2];
			// In Twitch mode the scores come from the audience vote in OnTwitchVotingFinished
			// instead.
			if(!GameSettings.Instance.IsTwitch()) {
				SuddenDeathScore[0] = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(0);
				SuddenDeathScore[1] = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(1);
				RecalculateSuddenDeathPoints();
			}
		}
		Players[CurrentPlayerIndex].GameSentenceSpeak();
		SceneController.Instance.DisableIndicators();
		Timer.Instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// Turns the two raw round scores into damage dealt in sudden death. Each slot ends up holding
	/// the damage its player deals. If exactly one player scored zero, the scorer deals the
	/// zero-scorer's full remaining HP. If one player outscored the other, the winner deals the
	/// loser's full HP and the loser deals a proportional share of the winner's HP. Equal non-zero
	/// scores make both deal the other's full HP. If both scores are zero, nothing is changed.
	/// </summary>
	private void RecalculateSuddenDeathPoints() {
		// Example: scores 0 and 5 with PlayerHP 30 and 40. Slot 1 becomes 30, so player 1 deals
		// player 0's whole HP, and slot 0 stays 0.
		if(SuddenDeathScore[0] == 0.0f && SuddenDeathScore[1] != 0.0f) {
			SuddenDeathScore[1] = PlayerHP[0];
			return;
		}

		if(SuddenDeathScore[1] == 0.0f && SuddenDeathScore[0] != 0.0f) {
			SuddenDeathScore[0] = PlayerHP[1];
			return;
		}

		// Example: scores 8 and 4, PlayerHP 20 and 30. Slot 1 becomes (int)(20 * 0.5) = 10 and
		// slot 0 becomes 30. The cast truncates toward zero.
		if(SuddenDeathScore[0] > SuddenDeathScore[1]) {
			SuddenDeathScore[1] = (int)(PlayerHP[0] * (SuddenDeathScore[1] / SuddenDeathScore[0]));
			SuddenDeathScore[0] = PlayerHP[1];
			// Keeps the loser's damage strictly below the winner's when truncation makes them
			// equal. Example: scores 9 and 8, PlayerHP 34 and 30. Slot 1 is (int)(34 * 8 / 9) =
			// 30, which equals slot 0, so slot 1 drops to 29.
			if(SuddenDeathScore[0] == SuddenDeathScore[1]) {
				SuddenDeathScore[1]--;
			}
			return;
		}

		if(SuddenDeathScore[0] < SuddenDeathScore[1]) {
			SuddenDeathScore[0] = (int)(PlayerHP[1] * (SuddenDeathScore[0] / SuddenDeathScore[1]));
			SuddenDeathScore[1] = PlayerHP[0];
			if(SuddenDeathScore[0] == SuddenDeathScore[1]) {
				SuddenDeathScore[0]--;
			}
			return;
		}

		if(SuddenDeathScore[0] == SuddenDeathScore[1] && SuddenDeathScore[0] != 0.0f) {
			SuddenDeathScore[0] = PlayerHP[0];
			SuddenDeathScore[1] = PlayerHP[1];
		}
	}

	/// <summary>
	/// Marks the game finished, counts the finished duel for the mode, updates the online
	/// achievements, plays the outro for the winner's side and records the final winner.
	/// </summary>
	protected void PlayOutro() {
		IsGameFinishedNow = true;
		Cloud.Instance.OnSpeak();

		// An exact type comparison, so only a TutorialGameController itself is excluded from the
		// counts, not a subclass of it.
		if(GetType() != typeof(TutorialGameController)) {
			if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {
				GameState.Instance.Data.SingleFinishedDuelsCount++;
			} else if(GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER) {
				GameState.Instance.Data.LocalMultiFinishedDuelsCount++;
			} else if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
				GameState.Instance.Data.OnlineMultiFinishedDuelsCount++;
				if(AchieveThat.Get()) {
					// At 25 or more the step count is capped at 25 and unlocked. Below that, saved
					// progress is raised only when it is lower and not yet unlocked. Example:
					// saved 9 and count 10 gives steps 10.
					if(GameState.Instance.Data.OnlineMultiFinishedDuelsCount >= 25) {
						AchieveThat.Get().Achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", 25);
						AchieveThat.Get().Achievements.Unlock("ITS_A_LONG_WAY_TO_THE_TOP");
					} else if(GameState.Instance.Data.OnlineMultiFinishedDuelsCount > 0) {
						ATAchievements.Achievement achievement = AchieveThat.Get().Achievements.GetAchievementSavedState("ITS_A_LONG_WAY_TO_THE_TOP");
						if(achievement == null || (achievement.State != ATAchievements.Achievement.STATE.UNLOCKED && achievement.CurrentSteps < GameState.Instance.Data.OnlineMultiFinishedDuelsCount)) {
							AchieveThat.Get().Achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", GameState.Instance.Data.OnlineMultiFinishedDuelsCount);
						}
					}

					// Same scheme with a threshold of 65.
					if(GameState.Instance.Data.OnlineMultiFinishedDuelsCount >= 65) {
						AchieveThat.Get().Achievements.SetSteps("YOURE_THE_INSULT_MASTER", 65);
						AchieveThat.Get().Achievements.Unlock("YOURE_THE_INSULT_MASTER");
					} else if(GameState.Instance.Data.OnlineMultiFinishedDuelsCount > 0) {
						ATAchievements.Achievement achievement = AchieveThat.Get().Achievements.GetAchievementSavedState("YOURE_THE_INSULT_MASTER");
						if(achievement == null || (achievement.State != ATAchievements.Achievement.STATE.UNLOCKED && achievement.CurrentSteps < GameState.Instance.Data.OnlineMultiFinishedDuelsCount)) {
							AchieveThat.Get().Achievements.SetSteps("YOURE_THE_INSULT_MASTER", GameState.Instance.Data.OnlineMultiFinishedDuelsCount);
						}
					}
				}
			}
      GameState.Instance.CheckMultiGenetlmanToUnlock();
		}
		
		SceneState = State.OUTRO;
		CanvasController.Instance.EnablePause(false);
    
		if(SceneController.Instance.Outro != null) {
			// Outro variant 0 is played when the winner is the player mapped from role 0,
			// otherwise variant 1. Example: role 0 maps to player 1 and WinnerIndex is 1, so
			// variant 0 plays.
			SceneController.Instance.Outro.Play(WinnerIndex == RoleIndexToPlayerIndex[0] ? 0 : 1);
		} else {
			// Without an outro, the THE_END banner is shown right away.
			OnOutroFinished();
		}

		// Online results are recorded once and saved. Otherwise FinalWinner follows WinnerIndex
		// and is left as it was while WinnerIndex is -1.
		if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
			if(!WasUpdateMultiplayerWinLoseType) {
				GameSettings.Instance.UpdateMultiplayerWinLoseType();
				GameState.Instance.Save();
				WasUpdateMultiplayerWinLoseType = true;
			}
		} else {
			if(WinnerIndex == 0) {
				GameSettings.Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.ME;
			} else if(WinnerIndex == 1) {
				GameSettings.Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.OPPONENT;
			}
		}
	}

	/// <summary>
	/// Shows THE_END; when this banner ends, OnMiddleNotificationFinished sees OUTRO and starts
	/// leaving through PlayShowSplash.
	/// </summary>
	public void OnOutroFinished() {
		SentenceUIController.Instance.ClearSentences();
		SentenceUIController.Instance.Middle(I2.Loc.ScriptLocalization.Get("Gameplay/THE_END"), false);
		if(AchieveThat.Get() && !TutorialGameController.TGCInstance && Players[WinnerIndex].IsLocalPlayer()) {
			AchieveThat.Get().Achievements.Unlock("THE_FIRST_FILM");
		}
		SoundManager.Instance.PlayRoundBegin();
	}

	public void OnMainMenu() {
		// Leaving an online game through the menu counts as abandoning only while it is actually
		// running, using the same conditions as IsDuringGame.
		if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !IsGameFinishedNow && WasIntroBegin && SceneState != State.OUTRO && SceneState != State.SHOW_SPLASH && !IsShowSplash) {
      OnAbandoned(SceneController.Instance != null);
		}
		// Leaving is started in every mode, whether or not an abandon was recorded.
		PlayShowSplash();
	}

	/// <summary>
	/// Empty hook for subclasses.
	/// </summary>
	public virtual void OnSceneLoaded() {

	}

	/// <summary>
	/// Handles a completed fade-in. When leaving, it only records the SPLASH phase. In the
	/// HIDE_SPLASH phase set by Start, it prepares the game and begins the intro. base.OnFadedIn
	/// runs after this handling.
	/// </summary>
	public override void OnFadedIn() {
		IsFadedIn = true;
		if(IsShowSplash) {
			SceneState = State.SHOW_SPLASH;
		}
		switch(SceneState) {
			case State.SHOW_SPLASH:
				PlaySplash();
				break;

			case State.HIDE_SPLASH:
				LoadingScreen.Instance.ShowLoadingScreen = true;
				GameSettings.Instance.StartWithFadeIn = true;
				PrepareGame();
				PlayIntro();
				break;
		}
		base.OnFadedIn();
	}

	/// <summary>
	/// Handles a completed fade-out. Whenever a scene controller exists, it first folds this game's
	/// combos, comebacks and time into the persistent stats for the mode and writes the last-game
	/// snapshot. Then it either closes the scene or re-prepares and fades back in, depending on the
	/// phase.
	/// </summary>
	public override void OnFadedOut() {
		base.OnFadedOut();

		if(SceneController.Instance) {
			if(GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER) {
				GameState.GameData.GameStatsData currentStatsData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId);
				currentStatsData.TotalCombos += Players[0].TotalCombos;
				GameState.Instance.LastGameStats.TotalCombos = Players[0].TotalCombos;
				currentStatsData.TotalComebacksUsed += Players[0].TotalComebacksUsed;
				GameState.Instance.LastGameStats.TotalComebacksUsed = Players[0].TotalComebacksUsed;
				currentStatsData.TotalTimeInGame += TotalInGameTime;
				GameState.Instance.LastGameStats.TotalTimeInGame = TotalInGameTime;
				GameState.Instance.LastGameStats.ShortestTimeInFinishedGame = TotalInGameTime;
				GameState.Instance.LastGameStats.LongestTimeInFinishedGame = TotalInGameTime;
				// Shortest and longest times change only on a win. A stored shortest of 0 or less
				// means unset: stored 0 with 95.5 gives 95.5, and a later win in 80 gives 80.
				if(GetWinnerIndex() == 0) {
					if(currentStatsData.ShortestTimeInFinishedGame <= 0.0f) {
						currentStatsData.ShortestTimeInFinishedGame = TotalInGameTime;
					} else {
						currentStatsData.ShortestTimeInFinishedGame = Mathf.Min(currentStatsData.ShortestTimeInFinishedGame, TotalInGameTime);
					}
					currentStatsData.LongestTimeInFinishedGame = Mathf.Max(currentStatsData.LongestTimeInFinishedGame, TotalInGameTime);
				}
				
				// The second gentleman's record gets player 1's totals; LastGameStats keeps only
				// player 0's figures.
				currentStatsData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanTwoId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId);
				currentStatsData.TotalCombos += Players[1].TotalCombos;
				currentStatsData.TotalComebacksUsed += Players[1].TotalComebacksUsed;
				currentStatsData.TotalTimeInGame += TotalInGameTime;
				if(GetWinnerIndex() == 1) {
					if(currentStatsData.ShortestTimeInFinishedGame <= 0.0f) {
						currentStatsData.ShortestTimeInFinishedGame = TotalInGameTime;
					} else {
						currentStatsData.ShortestTimeInFinishedGame = Mathf.Min(currentStatsData.ShortestTimeInFinishedGame, TotalInGameTime);
					}
					currentStatsData.LongestTimeInFinishedGame = Mathf.Max(currentStatsData.LongestTimeInFinishedGame, TotalInGameTime);
				}
			} else if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
				// NetGentelmanIndex picks the local player's entry in Players.
				GameState.GameData.GameStatsData currentStatsData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(GameSettings.Instance.SceneId);
				currentStatsData.TotalCombos += Players[GameSettings.Instance.NetGentelmanIndex].TotalCombos;
				GameState.Instance.LastGameStats.TotalCombos = Players[GameSettings.Instance.NetGentelmanIndex].TotalCombos;
				currentStatsData.TotalComebacksUsed += Players[GameSettings.Instance.NetGentelmanIndex].TotalComebacksUsed;
				GameState.Instance.LastGameStats.TotalComebacksUsed = Players[GameSettings.Instance.NetGentelmanIndex].TotalComebacksUsed;
				currentStatsData.TotalTimeInGame += TotalInGameTime;
				GameState.Instance.LastGameStats.TotalTimeInGame = TotalInGameTime;
				GameState.Instance.LastGameStats.ShortestTimeInFinishedGame = TotalInGameTime;
				GameState.Instance.LastGameStats.LongestTimeInFinishedGame = TotalInGameTime;
				if(GetWinnerIndex() == GameSettings.Instance.NetGentelmanIndex) {
					if(currentStatsData.ShortestTimeInFinishedGame <= 0.0f) {
						currentStatsData.ShortestTimeInFinishedGame = TotalInGameTime;
					} else {
						currentStatsData.ShortestTimeInFinishedGame = Mathf.Min(currentStatsData.ShortestTimeInFinishedGame, TotalInGameTime);
					}
					currentStatsData.LongestTimeInFinishedGame = Mathf.Max(currentStatsData.LongestTimeInFinishedGame, TotalInGameTime);
				}
			} else if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {
				// Stays null when the story stage index is out of range, and the update below is
				// then skipped.
				GameState.GameData.GameStatsData currentStatsData = null;
				if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT) {
					currentStatsData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateInstantSingleStats(GameSettings.Instance.SceneId);
				} else if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) {
					GameState.GameData.GentelmanData gentelmanData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true));
					if(gentelmanData.CampaignStageData.Count > GameSettings.Instance.CurrentCampaignStageIndex && GameSettings.Instance.CurrentCampaignStageIndex >= 0) {
						currentStatsData = gentelmanData.CampaignStageData[GameSettings.Instance.CurrentCampaignStageIndex].StageStats;
					}
				}

				if(currentStatsData != null) {
					currentStatsData.TotalCombos += Players[0].TotalCombos;
					GameState.Instance.LastGameStats.TotalCombos = Players[0].TotalCombos;
					currentStatsData.TotalComebacksUsed += Players[0].TotalComebacksUsed;
					GameState.Instance.LastGameStats.TotalComebacksUsed = Players[0].TotalComebacksUsed;
					currentStatsData.TotalTimeInGame += TotalInGameTime;
					GameState.Instance.LastGameStats.TotalTimeInGame = TotalInGameTime;
					GameState.Instance.LastGameStats.ShortestTimeInFinishedGame = TotalInGameTime;
					GameState.Instance.LastGameStats.LongestTimeInFinishedGame = TotalInGameTime;
					if(GetWinnerIndex() == 0) {
						if(currentStatsData.ShortestTimeInFinishedGame <= 0.0f) {
							currentStatsData.ShortestTimeInFinishedGame = TotalInGameTime;
						} else {
							currentStatsData.ShortestTimeInFinishedGame = Mathf.Min(currentStatsData.ShortestTimeInFinishedGame, TotalInGameTime);
						}
						currentStatsData.LongestTimeInFinishedGame = Mathf.Max(currentStatsData.LongestTimeInFinishedGame, TotalInGameTime);
					}
				}
			}
		}

		if(GameSettings.Instance.ShowOtherLogs) {
			print("OnFadeOut");
		}

		if(IsShowSplash) {
			SceneState = State.SHOW_SPLASH;
		}
		// SHOW_SPLASH closes the scene. HIDE_SPLASH prepares the game and fades in over 1 second.
		// Other phases do nothing here.
		switch(SceneState) {
			case State.SHOW_SPLASH:
				SceneCleanUp();
				OnCloseScene();
				break;

			case State.HIDE_SPLASH:
				PrepareGame();
				this.CameraController.FadeIn(1.0f);
				break;
		}
	}

	/// <summary>
	/// Stops all animators and tweens before the scene is closed. An active cut machine is asked to
	/// hide in the next frame.
	/// </summary>
	protected void SceneCleanUp() {
		OSAnimationManager.Instance.Resume();
		OSAnimationManager.Instance.StopAllAnimators();
		LeanTween.cancelAll();
		if(LoadingScreen.Instance.CutMachine.gameObject.GetActive()) {
			LoadingScreen.Instance.CutMachineIsDuringHiding = false;
			LoadingScreen.Instance.DoHideInNextFrame = true;
		}
		if(GameSettings.Instance.IsTwitch()) {
			TwitchController.Instance.OnSceneCleanUp();
		}
	}

	/// <summary>
	/// Loads the menu scene with the loading screen; subclasses may override where the duel goes
	/// next.
	/// </summary>
	protected virtual void OnCloseScene() {
		Debug.Log("OnCloseScene");
		SoundManager.Instance.StopSceneAmbience();
		LoadingScreen.Instance.ShowLoadingScreen = true;

		GameSettings.Instance.LoadScene("menu");
	}

	/// <summary>
	/// With no button, the fail is treated as a timeout, which is how OnTimerDone calls it. With a
	/// button, it is a wrong-atom fail shown against that button.
	/// </summary>
	public virtual void PlayFail(GameObject WrongButton = null) {
		SceneState = State.FAIL;
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		if(WrongButton == null) {
			SceneController.Instance.Fail.SetupFromTimer(CurrentPlayerIndex);
			Players[CurrentPlayerIndex].OnTimeoutFail();
		} else {
			SceneController.Instance.Fail.Setup(WrongButton, CurrentPlayerIndex);
			Players[CurrentPlayerIndex].OnWrongAtomFail();
		}
	}

	/// <summary>
	/// Resets both players, HP, comebacks, the sudden-death flag and the role map for a new duel.
	/// Pause stays disabled until PlayRound. It is called from both the HIDE_SPLASH fade-in and the
	/// fade-out branches.
	/// </summary>
	protected void PrepareGame() {
		Debug.Log("PrepareGame");
		Timer.Instance.gameObject.SetActive(false);
		RefreshAtomButtons(false);
		Players[0].Prepare();
		Players[1].Prepare(true);
		PlayerHP[0] = GameSettings.Instance.GentelmenOneHP;
		PlayerHP[1] = GameSettings.Instance.GentelmenTwoHP;

		if(TutorialGameController.TGCInstance) {
			// Tutorial duels get 10 extra HP each, so a configured 50 becomes 60.
			PlayerHP[0] += 10;
			PlayerHP[1] += 10;
		}

		RefreshPlayerComebacks();

		SuddenDeath = false;

		RoleIndexToPlayerIndex = SceneController.Instance.RoleIndexToPlayerIndex;

		SceneController.Instance.DisableIndicators();
		CanvasController.Instance.EnablePause(false);

		if(GameSettings.Instance.TwitchEnabled) {
			TwitchController.Instance.OnPrepareGame();
		}
	}

	/// <summary>
	/// Walks every cloud button, not only the ones in use, so none stays visible with old text.
	/// </summary>
	protected void ClearAtomButtons() {
		Players[0].ClearAtomButtons();
		Players[1].ClearAtomButtons();

		for(int i = 0; i < Cloud.Instance.CloudButtons.Length; i++) {
			Cloud.Instance.CloudButtons[i].gameObject.SetActive(false);
			Cloud.Instance.CloudButtons[i].ClearText();
		}
	}

	/// <summary>
	/// Only the first CurrentCloud.Count cloud buttons are reset and assigned, so CloudButtons
	/// needs at least that many. With 6 buttons and 4 atoms, buttons 4 and 5 keep their previous
	/// state.
	/// </summary>
	public void RefreshAtomButtons(bool show = true) {
		Players[0].RefreshAtomButtons(show, AtomManager.Instance.CurrentPlayerHands[0]);
		Players[1].RefreshAtomButtons(show, AtomManager.Instance.CurrentPlayerHands[1]);

		for(int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++) {
			Cloud.Instance.CloudButtons[i].Resetup();
			Cloud.Instance.CloudButtons[i].gameObject.SetActive(show);
			Cloud.Instance.CloudButtons[i].SetAtom(AtomManager.Instance.CurrentCloud[i]);
		}
	}

	public void RefreshPlayerComebacks() {
		if(GameSettings.Instance.ShowAtomsLogs) {
			Debug.Log("RefreshPlayerComebacks()");
		}
		AtomManager.Instance.ResetPlayerComebacks(0);
		AtomManager.Instance.ResetPlayerComebacks(1);
		Players[0].MyComebackPanel.MainButton.gameObject.SetActive(true);
		Players[1].MyComebackPanel.MainButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears both sentences; index only picks which player is cleared first, and the opponent is
	/// found as (index + 1) % 2.
	/// </summary>
	public void SetPersonFirstToSpeak(int index) {
		Players[index].SentenceClear();
		Players[(index + 1) % 2].SentenceClear();
	}

	/// <summary>
	/// Per frame: base update, game clock, debug keys, disconnect handling, then input routing.
	/// Each handled input returns, so at most one action fires per frame.
	/// </summary>
	public void Update() {
		base.Update();

		if(SceneController.Instance && !Paused && GetWinnerIndex() < 0) {
			// Unscaled time, so Time.timeScale changes do not slow the game clock.
			TotalInGameTime += Time.unscaledDeltaTime;
		}

		if(Debug.isDebugBuild) {
			if(Input.GetKeyDown(KeyCode.F1)) {
				if(VOPlayer.Instance && VOPlayer.Instance.IsAudioPlaying()) {
					VOPlayer.Instance.SkipAudio();
				} else if(_TestGrammarAtomsContainer && GetType() != typeof(TestGrammarController) && Players[CurrentPlayerIndex].Pass.interactable) {
					_TestGrammarAtomsContainer.gameObject.SetActive(true);
				}
			}

			if(Input.GetKeyDown(KeyCode.F2)) {
				if(!Timer.Instance.IsPaused()) {
					Timer.Instance.Pause();
				} else {
					Timer.Instance.Resume();
				}
			}

			// Debug shortcut: during player 0's round with both alive, player 0 inflicts player
			// two's configured starting HP and the round ends.
			if(Input.GetKeyDown(KeyCode.F3)) {
				if(VOPlayer.Instance.IsAudioPlaying()) {
					VOPlayer.Instance.SkipAudio();
				}

				if(SceneState == State.ROUND && CurrentPlayerIndex == 0 && !(Players[0].IsDead()) && !(Players[1].IsDead())) {
					Players[0].OnInflicting(GameSettings.Instance.GentelmenTwoHP);
					PlayEndRound();
				}
			}
		}

		// On disconnect or abandon, it repeats SceneCleanUp's teardown, sets the loading-screen
		// flags and starts leaving. The flag is set only when leaving actually starts, so this
		// runs once.
		if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !WasCloseAfterDisconnect) {
			if(Disconnected || Abandoned || OpponentAbandoned) {
				Debug.Log("TryFadeOut");
				if(SceneState != State.SHOW_SPLASH && !IsShowSplash) {
					OSAnimationManager.Instance.Resume();
					OSAnimationManager.Instance.StopAllAnimators();
					LeanTween.cancelAll();
					if(LoadingScreen.Instance.CutMachine.gameObject.GetActive()) {
						LoadingScreen.Instance.CutMachineIsDuringHiding = false;
						LoadingScreen.Instance.DoHideInNextFrame = true;
					}
					GameSettings.Instance.StartWithFadeIn = true;
					LoadingScreen.Instance.ShowLoadingScreen = true;
					LoadingScreen.Instance.ShowLoadingScreenAfterLevel = true;
					PlayShowSplash();
					WasCloseAfterDisconnect = true;
				}
			}
		}

		// True when local input may act for the current player: always in local multiplayer, only
		// on one's own turn online, and only for player 0 in single player.
		bool ControlTarget = SceneController.Instance && (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER || (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && CurrentPlayerIndex == GameSettings.Instance.NetGentelmanIndex) || (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && CurrentPlayerIndex == 0));

		// Selects the input device: the current player's own device in local multiplayer, device 0
		// otherwise.
		int playerLocalIndex = CurrentPlayerIndex;
		if(GameSettings.Instance.GameType != GameSettings.EGameType.LOCAL_MULTIPLAYER) {
			playerLocalIndex = 0;
		}

		// An open in-game menu counts as paused even when Paused is false.
		bool isPaused = Paused || (CanvasController.Instance && CanvasController.Instance.Menu && CanvasController.Instance.Menu.gameObject.GetActive());

		// While voice-over plays, submit or cancel only skips it. SetWasSubmit and the return keep
		// the press from triggering anything else.
		if(VOPlayer.Instance && VOPlayer.Instance.IsAudioPlaying()) {
			if(OSInputController.Instance.IsCancel(-1, true) || OSInputController.Instance.IsSubmit()) {
				VOPlayer.Instance.SkipAudio();
				OSInputController.Instance.SetWasSubmit();
				return;
			}
		}

		// The second IsHand argument is true for hand 0 when player 0 moves and flips for player
		// 1, so the mapping is mirrored. Once hand 1 is Used, its input also picks hand 0.
		if(ControlTarget && !isPaused && Players[CurrentPlayerIndex].Hand[0].gameObject.GetActive() && Players[CurrentPlayerIndex].Hand[0].interactable) {
			if(OSInputController.Instance.IsHand(playerLocalIndex, CurrentPlayerIndex == 0) || (Players[CurrentPlayerIndex].Hand[1].Used && OSInputController.Instance.IsHand(playerLocalIndex, CurrentPlayerIndex != 0))) {
				Players[CurrentPlayerIndex].OnHandButton(0);
				return;
			}
		}

		if(ControlTarget && !isPaused && Players[CurrentPlayerIndex].Hand[1].gameObject.GetActive() && Players[CurrentPlayerIndex].Hand[1].interactable) {
			if(OSInputController.Instance.IsHand(playerLocalIndex, CurrentPlayerIndex != 0) || (Players[CurrentPlayerIndex].Hand[0].Used && OSInputController.Instance.IsHand(playerLocalIndex, CurrentPlayerIndex == 0))) {
				Players[CurrentPlayerIndex].OnHandButton(1);
				return;
			}
		}

		// Priority order: end sentence, tea, comeback, then escape, cancel or menu.
		if(ControlTarget && !isPaused && OSInputController.Instance.IsEndSentence(playerLocalIndex) && Players[CurrentPlayerIndex].Pass.gameObject.GetActive() && Players[CurrentPlayerIndex].Pass.interactable) {
			Players[CurrentPlayerIndex].Pass.onClick.Invoke();
		} else if(ControlTarget && !isPaused && OSInputController.Instance.IsDrinkTea(playerLocalIndex) && Players[CurrentPlayerIndex].CupButton.gameObject.GetActive() && Players[CurrentPlayerIndex].CupButton.interactable) {
			Players[CurrentPlayerIndex].CupButton.onClick.Invoke();
			// After drinking tea, focus returns to the last cloud button if it is still usable.
			if(OSInputController.Instance.LastSelectedCloudButton && OSInputController.Instance.LastSelectedCloudButton.interactable && !OSInputController.Instance.LastSelectedCloudButton.Used) {
				OSInputController.Instance.LastSelectedCloudButton.Select();
			}
			return;
		} else if(ControlTarget && !isPaused && OSInputController.Instance.IsComeback(playerLocalIndex) && Players[CurrentPlayerIndex].MyComebackPanel.MainButton.gameObject.GetActive() && Players[CurrentPlayerIndex].MyComebackPanel.MainButton.interactable) {
			Players[CurrentPlayerIndex].MyComebackPanel.MainButton.onClick.Invoke();
			return;
		} else if(OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsCancel(-1, true) || OSInputController.Instance.IsMenu()) {
			if(GameSettings.TryCloseConfirmBox()) {
				return;
      }
			if(IsFadedIn && !(this.CameraController && this.CameraController.IsFadeOut)) {
        if(isPaused) {
					// While paused on mobile or Android TV, escape or cancel goes to the main
					// menu; the menu key, or any other platform, resumes. UpdateEscape and
					// UpdateMenu then consume the press.
					if(!OSInputController.Instance.IsMenu() && (GameSettings.CheckIsAndroidTV() || Application.isMobilePlatform)) {
						CanvasController.Instance.OnMainMenu();
          } else {
            CanvasController.Instance.OnResume();
          }
					if(OSInputController.Instance.IsEscape(true)) {
						OSInputController.Instance.UpdateEscape(true);
					}
					if(OSInputController.Instance.IsMenu()) {
						OSInputController.Instance.UpdateMenu();
					}
				} else if(OSInputController.Instance.IsEscape(true) || OSInputController.Instance.IsMenu()) {
					if(CanvasController.Instance.Pause && CanvasController.Instance.Pause.interactable && !LoadingScreen.IsVisible) {
						CanvasController.Instance.OnPause();
						if(OSInputController.Instance.IsEscape(true)) {
							OSInputController.Instance.UpdateEscape(true);
						}
						if(OSInputController.Instance.IsMenu()) {
							OSInputController.Instance.UpdateMenu();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Freezes animations, the turn timer and voice-over together; Resume undoes all three and
	/// clears Paused last.
	/// </summary>
	public void Pause() {
		Debug.Log("Pause");

		Paused = true;
		OSAnimationManager.Instance.Pause();
		Timer.Instance.Pause();
		VOPlayer.Instance.Pause();
	}

	public void Resume() {
		Debug.Log("Resume");
		
		OSAnimationManager.Instance.Resume();
		Timer.Instance.Resume();
		VOPlayer.Instance.Resume();
		Paused = false;
  }

	/// <summary>
	/// Pushes stored HP to the players. The extra flag is true only outside Twitch for a gentleman
	/// whose id is "God". The starting player comes from the scene row's start index mapped through
	/// RoleIndexToPlayerIndex.
	/// </summary>
	public virtual void OnGameBegin() {
		NullFocus();
		Players[0].SetHP(PlayerHP[0], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GetGentelmanOneId(true) == "God");
		Players[1].SetHP(PlayerHP[1], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GetGentelmanTwoId(true) == "God");
		EnableHover = true;
		ThisRoundPlayerIndex = RoleIndexToPlayerIndex[Google2u.SceneList.Instance.GetRow(SceneController.Instance.SceneName)._GentelmanToStartIndex];
		SetCurrentPlayerIndex(ThisRoundPlayerIndex);

		HintsController.Instance.Hide();
	}

	/// <summary>
	/// Outside Twitch, the speaker's hit lands right away. In Twitch, the sentence is muted: when
	/// the current player finishes, the opponent speaks; when the opponent finishes, voting starts.
	/// </summary>
	public virtual void OnGameSentenceFinished(int playerIndex) {
		if(GameSettings.Instance.IsTwitch()) {
			Players[playerIndex].SentenceMute();
			if(playerIndex == CurrentPlayerIndex) {
				Players[(playerIndex + 1) % 2].GameSentenceSpeak();
			} else {
				TwitchController.Instance.StartVoting();
			}
		} else {
			Players[playerIndex].HitAndNotifyPoints();
		}
	}

	/// <summary>
	/// Outside Twitch, the current player's hit leads to the opponent speaking, and the opponent's
	/// hit ends the round. In Twitch, the order is reversed: the opponent's hit lands first, then
	/// the current player's, which ends the round.
	/// </summary>
	public virtual void OnGameSentencePointsInflicted(int playerIndex) {
		if(GameSettings.Instance.IsTwitch()) {
			if(playerIndex != CurrentPlayerIndex) {
				Players[CurrentPlayerIndex].HitAndNotifyPoints();
			} else {
				OnRoundFinished();
			}
		} else {
			if(playerIndex == CurrentPlayerIndex) {
				Players[(playerIndex + 1) % 2].GameSentenceSpeak();
			} else {
				OnRoundFinished();
			}
		}
	}

	/// <summary>
	/// Both dead starts sudden death, one dead makes the other the winner, and otherwise a normal
	/// round follows.
	/// </summary>
	public void OnRoundFinished() {
		Debug.Log("OnRoundFinished");
		if(Players[0].IsDead() && Players[1].IsDead()) {
			PlaySuddenDeath();
		} else if(Players[0].IsDead()) {
			WinnerIndex = 1;
			OnGameFinished();
		} else if(Players[1].IsDead()) {
			WinnerIndex = 0;
			OnGameFinished();
		} else {
			RoundsCount++;
			NextRound();
		}
	}

	/// <summary>
	/// Restarts the turn timer for a new round; subclasses add the rest.
	/// </summary>
	public virtual void NextRound() {
		Debug.Log("GameBaseController.NextRound()");
		SceneState = State.ROUND;
		Timer.Instance.gameObject.SetActive(true);
		Timer.Instance.TimerRestart();
	}

	/// <summary>
	/// Resets the HP display to stored HP in sudden-death style and shows the DRAW banner. Setting
	/// SuddenDeath makes that banner's end start SuddenDeathRound. One cliffhanger is counted for
	/// the mode.
	/// </summary>
	public virtual void PlaySuddenDeath() {

		Players[0].SetHP(PlayerHP[0], showFireworks: false, suddenDeath: true);
		Players[1].SetHP(PlayerHP[1], showFireworks: false, suddenDeath: true);
		Players[0].OnSuddenDeath();
		Players[1].OnSuddenDeath();

		SuddenDeath = true;
		SentenceUIController.Instance.ClearSentences();
		SentenceUIController.Instance.Middle(I2.Loc.ScriptLocalization.Get("Gameplay/DRAW"), true);
		SoundManager.Instance.PlayGameSound("AudienceCliffhanger");
		SoundManager.Instance.PlaySuddenDeath();

		GameState.Instance.LastGameStats.TotalCliffhangers++;

		if(GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER) {
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId).TotalCliffhangers++;
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanTwoId(true)).GetOrCreateLocalMultiStats(GameSettings.Instance.SceneId).TotalCliffhangers++;
		} else if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
			GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(GameSettings.Instance.SceneId).TotalCliffhangers++;
		} else if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {
			if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT) {
				GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).GetOrCreateInstantSingleStats(GameSettings.Instance.SceneId).TotalCliffhangers++;
			} else if(GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) {
				GameState.GameData.GentelmanData gentelmanData = GameState.Instance.GetData().GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true));
				if(gentelmanData.CampaignStageData.Count > GameSettings.Instance.CurrentCampaignStageIndex && GameSettings.Instance.CurrentCampaignStageIndex >= 0) {
					gentelmanData.CampaignStageData[GameSettings.Instance.CurrentCampaignStageIndex].StageStats.TotalCliffhangers++;
				}
			}
		}
	}

	public virtual void SuddenDeathRound() {
		SuddenDeath = true;

		RoundsCount++;
		NextRound();
	}

	public bool IsSuddenDeath() {
		return SuddenDeath;
	}

	/// <summary>
	/// Relies on SuddenDeathScore having been allocated by PlayEndRound while SuddenDeath was set.
	/// </summary>
	public float SuddenDeathPointsInflicted(int playerIndex) {
		if(SceneState == State.END_ROUND) {
			// During END_ROUND this returns the damage dealt to player playerIndex, which
			// RecalculateSuddenDeathPoints stores in the opponent's slot. Outside END_ROUND the
			// player's own full HP is returned instead.
			return SuddenDeathScore[(playerIndex + 1) % 2];
		}
		return PlayerHP[playerIndex];
	}

	/// <summary>
	/// Runs when a centre banner ends. OUTRO is checked first, so THE_END leaves the scene even
	/// after a sudden death. Otherwise DRAW leads to a sudden-death round and FIGHT to the first
	/// round.
	/// </summary>
	public void OnMiddleNotificationFinished() {
	  if(SceneState == State.OUTRO) {
			PlayShowSplash();
		} else if(SuddenDeath) {
			SuddenDeathRound();
		} else {
			PlayRound();
		}
	}

	/// <summary>
	/// If the opponent has already passed or continued, the timeout is a fail. Otherwise, after
	/// TimeoutDisableUITime, the turn ends and play moves on. The lambda reads CurrentPlayerIndex
	/// when it runs, not when it is scheduled.
	/// </summary>
	public virtual void OnTimerDone() {
		int otherPlayerIndex = (CurrentPlayerIndex + 1) % 2;
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		if(Players[otherPlayerIndex].HasPassed() || Players[otherPlayerIndex].HasContinued()) {
			PlayFail();
		} else {
			LeanTween.delayedCall(GameSettings.Instance.TimeoutDisableUITime, () => {
				AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
				NextTurn(false);
			});
		}

		SoundManager.Instance.PlayTimerTimeout();
	}

	/// <summary>
	/// Win and lose crowd sounds play only in single player; both players' UI is hidden in every
	/// mode.
	/// </summary>
	public virtual void OnGameFinished() {
		if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER) {
			if(WinnerIndex == 0) {
				SoundManager.Instance.PlayGameSound("AudienceWin");
			} else if(WinnerIndex == 1) {
				SoundManager.Instance.PlayGameSound("AudienceLose");
			}
		}
		HidePlayersUI();
	}

	public void HidePlayersUI() {
		Players[0].CardsUI.SetInteractable(false);
		Players[1].CardsUI.SetInteractable(false);
		Players[0].CardsUI.HideUI();
		Players[1].CardsUI.HideUI();

		Instance.Players[0].MyLogPanel.Clear(true);
		Instance.Players[1].MyLogPanel.Clear(true);
	}

	/// <summary>
	/// Stops the timer only during ROUND and only when it is enabled.
	/// </summary>
	public void TryStopTimer() {
		if(SceneState != State.ROUND || !Timer.Instance.IsEnabled()) {
			return;
		}
		if(GameSettings.Instance.ShowOtherLogs) {
			Debug.Log("TryStopTimer");
		}
		Timer.Instance.TimerStop();
	}

	/// <summary>
	/// Base pass handling only locks the cloud, the current player's cards and hover.
	/// </summary>
	public virtual void OnPassed(int playerIndex) {
		NullFocus();

		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		EnableHover = false;
	}

	/// <summary>
	/// Hides the button used this turn, re-enables hover and resets focus; turn switching is left
	/// to overrides.
	/// </summary>
	public virtual void NextTurn(bool currentPlayerBonusTurn = false) {
		if(UsedButton != null) {
			UsedButton.OnHide();
			UsedButton = null;
		}
		EnableHover = true;

    NullFocus();
  }

	public virtual void OnTeaDrinking() {
		NullFocus();
	}

	/// <summary>
	/// Records the chosen hand button so NextTurn can hide it, and locks input until then.
	/// </summary>
	public virtual bool OnHandButton(int index) {
		SoundManager.Instance.PlayAtomChoosing();
		UsedButton = Players[CurrentPlayerIndex].Hand[index];
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		EnableHover = false;
		return true;
	}

	/// <summary>
	/// Base version only locks input and returns no atom.
	/// </summary>
	public virtual Atom OnComebackButton(Atom.ComebackStrengthType StrengthType, Atom comebackAtom = null) {
		Debug.Log("OnComebackButton: " + StrengthType);
		SoundManager.Instance.PlayAtomChoosing();
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		EnableHover = false;
		return null;
	}

	public virtual bool OnCloudButton(int index) {
		SoundManager.Instance.PlayAtomChoosing();
		UsedButton = Cloud.Instance.CloudButtons[index];
		Cloud.Instance.SetInteractable(false);
		Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
		EnableHover = false;
		return true;
	}

	/// <summary>
	/// The remembered cloud selection is dropped only on an actual change, so a stale selection
	/// from the other player's turn is not restored after tea.
	/// </summary>
	public void SetCurrentPlayerIndex(int newIndex) {
		if(CurrentPlayerIndex != newIndex && OSInputController.Instance) {
			OSInputController.Instance.LastSelectedCloudButton = null;
		}
		CurrentPlayerIndex = newIndex;
		UpdateTestGrammarAtomsContainer();
	}

	/// <summary>
	/// Builds the debug container's atom set from the general atoms, then the current gentleman's
	/// atoms, then the scene's atoms. Any exception is logged, so this debug step cannot interrupt
	/// a turn change.
	/// </summary>
	public void UpdateTestGrammarAtomsContainer() {
		if(_TestGrammarAtomsContainer && GetType() != typeof(TestGrammarController) && GameSettings.Instance.TestGrammarAtomContainerInGame) {
			try {
				Debug.Log("SetCurrentPlayerIndex " + CurrentPlayerIndex);
				Dictionary<string, Atom> Atoms = new Dictionary<string, Atom>();
				string gentelmanId = CurrentPlayerIndex == 0 ? GameSettings.Instance.GetGentelmanOneId(true) : GameSettings.Instance.GetGentelmanTwoId(true);
				string sceneId = SceneController.Instance.SceneName;

				Atoms.Merge(((NGAtomManager)AtomManager.Instance).Atoms);
				if(((NGAtomManager)AtomManager.Instance).GentelmanAtoms.ContainsKey(gentelmanId)) {
					Atoms.Merge(((NGAtomManager)AtomManager.Instance).GentelmanAtoms[gentelmanId]);
				}
				if(((NGAtomManager)AtomManager.Instance).SceneAtoms.ContainsKey(sceneId)) {
					Atoms.Merge(((NGAtomManager)AtomManager.Instance).SceneAtoms[sceneId]);
				}

				_TestGrammarAtomsContainer.Ini(Atoms, AtomManager.Instance.CurrentPlayerComebacks[CurrentPlayerIndex]);
			} catch(System.Exception e) {
				Debug.LogError(e);
			}
		}
	}

	public int GetWinnerIndex() {
		return WinnerIndex;
	}

	public static GameBaseController Instance {
		get {
			return _Instance;
		}
	}

  public void UpdateGameBaseInstance() {
    _Instance = this;
  }

  /// <summary>
  /// The as operator gives null when this controller is not that subclass; AsSlave works the same
  /// way.
  /// </summary>
  public MultiMasterGameController AsMaster() {
    return this as MultiMasterGameController;
  }

  public MultiSlaveGameController AsSlave() {
    return this as MultiSlaveGameController;
  }

  /// <summary>
  /// Opponent index: 0 gives 1 and 1 gives 0.
  /// </summary>
  public static int GetSecondPlayer(int index) {
		return (index + 1) % 2;
	}

	public bool IsPlayerOnLeftActive() {
		return CurrentPlayerIndex == 0;
	}

	/// <summary>
	/// Selects the FocusButton found by hierarchy path, so no gameplay button stays selected for
	/// keyboard or gamepad. Requires /InGameUI/FocusButton to exist.
	/// </summary>
	protected void NullFocus() {
    GameObject focusButton = GameObject.Find("/InGameUI/FocusButton");
    focusButton.GetComponent<FocusButton>().interactable = true;
    focusButton.GetComponent<FocusButton>().Select();
  }

  public virtual void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener) {
		Players[playerIndex].AddToActiveSentence(toAdd, typingListener);

		if(_TestGrammarAtomsContainer) {
			_TestGrammarAtomsContainer.UpdateButtons();
		}
	}

	/// <summary>
	/// Allows expanding only the waiting player's sentence during ROUND, only while hover is
	/// enabled, and not while the other sentence is being slid with the mouse.
	/// </summary>
	public virtual bool CanExpandOnHover(int playerIndex) {
		if(SceneState == State.ROUND) {
			return playerIndex != CurrentPlayerIndex && EnableHover && !(Players[(playerIndex + 1) % 2].SentenceUI.IsSlidingByMouse());
		}
		return false;
	}

	public virtual bool CanHideOnHover(int playerIndex) {
		return SceneState == State.ROUND && playerIndex != CurrentPlayerIndex;
	}

	/// <summary>
	/// True once both players have passed or continued.
	/// </summary>
	protected bool CanFinishTurn() {
		return (Players[0].HasPassed() || Players[0].HasContinued()) && (Players[1].HasPassed() || Players[1].HasContinued());
	}

	/// <summary>
	/// Flips to the opponent; if the opponent has already passed or continued, it flips back,
	/// giving a bonus turn. Example: player 0 moves and player 1 has passed, so play returns to 0.
	/// Indicators switch only on a real change that is not a bonus turn.
	/// </summary>
	protected void SwitchCurrentPlayerIndexIfNecessary(bool currentPlayerBonusTurn) {
		SetCurrentPlayerIndex((CurrentPlayerIndex + 1) % 2);

		bool leftCurrentPlayerBonusTurn = Players[CurrentPlayerIndex].HasPassed() || Players[CurrentPlayerIndex].HasContinued();

		if(leftCurrentPlayerBonusTurn) {
			SetCurrentPlayerIndex((CurrentPlayerIndex + 1) % 2);
		}

		if(!currentPlayerBonusTurn && !leftCurrentPlayerBonusTurn) {
			SceneController.Instance.SwitchIndicators();
		}
	}

	public int GetCurrentPlayerIndex() {
		return CurrentPlayerIndex;
	}

	/// <summary>
	/// In sudden death the vote counts replace the computed scores and go through
	/// RecalculateSuddenDeathPoints. The opponent's hit is applied first, and
	/// OnGameSentencePointsInflicted then continues with the current player's hit.
	/// </summary>
	public virtual void OnTwitchVotingFinished(int playerOneScore, int playerTwoScore) {
		if(IsSuddenDeath()) {
			SuddenDeathScore[0] = playerOneScore;
			SuddenDeathScore[1] = playerTwoScore;
			RecalculateSuddenDeathPoints();
		}
		Players[0].OnTwitchScore(playerOneScore);
		Players[1].OnTwitchScore(playerTwoScore);
		Players[(CurrentPlayerIndex + 1) % 2].HitAndNotifyPoints();
	}
}
