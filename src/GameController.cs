/*
 * Tracks how a networked match ended for the local player (they left, the opponent left, or the
 * connection dropped) and fills the two portrait panels with multiplayer names and
 * win/lose/abandon stats. Awake publishes the instance in GCInstance and replays any outcome flags
 * left in GameSettings, so an outcome survives a scene load. In multiplayer, Update arms
 * WasConnected once a two-player room is seen, then turns a later loss of connection or room into
 * either an in-game abandon or a plain disconnect. Opponent stats are requested through
 * GameSettings.DoOnRemoteOpponentState, which Update consumes by calling OnRemoteOpponentState
 * and, through it, UpdateMultiStatsUI.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class GameController : MonoBehaviour {

	public CameraController CameraController;
	/// <summary>
	/// Set in Awake, so it always points at the most recently awakened controller.
	/// </summary>
	public static GameController GCInstance;
	
	public PortraitPanel LeftPortraitPanel;
	public PortraitPanel RightPortraitPanel;
	
	/// <summary>
	/// Guards TryIncrementAbandoned so the saved abandon stat is counted at most once per
	/// controller instance.
	/// </summary>
	public bool AbandonedWasIncrement = false; // pro pocitani statistik equity abandoned
	
	/// <summary>
	/// Outcome flags are only ever set to true here, each by the first call of OnAbandoned,
	/// OnOpponentAbandoned or OnDisconnected; the InGame variants record whether the leave happened
	/// during play.
	/// </summary>
	protected bool Abandoned = false;
	protected bool AbandonedInGame = false;
	protected bool OpponentAbandoned = false;
	protected bool OpponentAbandonedInGame = false;
	protected bool Disconnected = false;
	/// <summary>
	/// Gates disconnect detection in Update, so a client still waiting for a two-player room is not
	/// treated as disconnected.
	/// </summary>
	protected bool WasConnected = false;
	
	public bool IsAbandoned() {
		return Abandoned;
	}

	public bool IsAbandonedInGame() {
		return AbandonedInGame;
	}

	public bool IsOpponentAbandoned() {
		return OpponentAbandoned;
	}

	public bool IsOpponentAbandonedInGame() {
		return OpponentAbandonedInGame;
	}

	public bool IsDisconnected() {
		return Disconnected;
	}

	/// <summary>
	/// Any single outcome flag blocks a new game; e.g. after OnOpponentAbandoned(false) this
	/// returns false even though the local side is still connected.
	/// </summary>
	public bool CanStartGame() {
		return !Abandoned && !OpponentAbandoned && !Disconnected;
	}

	/// <summary>
	/// Only a local abandon while still connected triggers this step: pending outgoing commands are
	/// sent first, then the network controller disconnects.
	/// </summary>
	public virtual void OnFadedOut() {
		// sem soft disconnect
		if (Abandoned) {
			if (PhotonNetwork.connected) {
				PhotonNetwork.SendOutgoingCommands();
				OSNetController.Get().Disconnect();
			}
		}
	}

	public virtual void OnFadedIn() {
	}

	public virtual void OnResolutionMutliplayerCalculated(float multiplier) {
	}

	/// <summary>
	/// Requires a scene controller that reports two players in game, and AbandonedWasIncrement
	/// limits it to once per controller; it marks stats as changed, mirrors the count to the Steam
	/// stat when Steam is enabled and initialized, then saves.
	/// </summary>
	public void TryIncrementAbandoned() {
		if (!AbandonedWasIncrement && SceneController.Instance && SceneController.Instance.AreTwoPlayersInGame()){
			Debug.Log("Abandoned incremented");
			++GameState.Instance.GetData().MultiAbandonedCount;
			GameState.Instance.Data.WasStatsChanges = true;
			if (GameState.Instance.SteamEnabled && SteamManager.Initialized) {
				OSSteamController.UpdateStat("S_MULTI_ABANDONED_COUNT", GameState.Instance.GetData().MultiAbandonedCount);
			}
			AbandonedWasIncrement = true;
			GameState.Instance.Save();
		}
	}

	public void Awake() {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("GameController-Awake()");
			
		GCInstance = this;
		DisableKeyboardNavigation();
		
		// With a scene controller present nothing is done; without one, a loading screen whose cut
		// machine is active is told to hide on the next frame.
		if (SceneController.Instance) {
		} else if (LoadingScreen.Instance && LoadingScreen.Instance.CutMachine.gameObject.GetActive()) {
			LoadingScreen.Instance.DoHideInNextFrame = true; // v tutorialu je aktivni, protoze po fight log level bylo jiz nactene
		}
		
		// Cleared on each scene load so UpdateMultiStatsUI adds the previous match result to the
		// opponent counters once in this scene.
		GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = false;

		// Only the first set flag is replayed, in this priority: local abandon, opponent abandon,
		// disconnect. The handlers write the same flags back to GameSettings, which changes
		// nothing because they only set them to true.
		if (GameSettings.Instance.WinLoseILeft) {
			OnAbandoned(GameSettings.Instance.WinLoseILeftInGame);
		} else if (GameSettings.Instance.WinLosePlayerLeft) {
			OnOpponentAbandoned(GameSettings.Instance.WinLosePlayerLeftInGame);
		} else if (GameSettings.Instance.WinLoseDisconnected) {
			OnDisconnected();
		}
		
		// Inside a match scene the player counts as already connected, so a drop is detected from
		// the first Update; elsewhere Update waits for a two-player room.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) { 
			// jsme v multiplayeru
			if (SceneController.Instance) {
				// jsme v matchi, to posoudi, jestli bude nastavene WasConnected na true podel toho, jestli jsme nas poprvaatkrat uz konectnuli na room
				WasConnected = true;
			}
		}
	}
	
	public void Update() {
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {

			// Handled once per raised flag; UpdateMultiStatsUI also resets it, so clearing it
			// after the call only repeats that.
			if (GameSettings.DoOnRemoteOpponentState) {
				
				OnRemoteOpponentState();
				GameSettings.DoOnRemoteOpponentState = false;
			}
			
			// The first time a room holds two or more players, detection is armed; before that, a
			// missing or half-empty room is the normal joining state.
			if (!WasConnected && PhotonNetwork.connected && PhotonNetwork.room != null && PhotonNetwork.room.playerCount >= 2) {
				WasConnected = true;
			}
			
			if (WasConnected && !Disconnected &&!Abandoned && !OpponentAbandoned) { // jeste nejsme odpojenj nebo neco neco, ale teorieticky jsme mohli uz prave ted ztratit pripojeni. rika to rikala, jako abandoned :)
				// Any one condition counts as a drop; e.g. the opponent leaving turns playerCount
				// from 2 to 1.
				if (!PhotonNetwork.connected || PhotonNetwork.room == null || PhotonNetwork.room.playerCount < 2) {
					
					// prisli jsme o pripojeni
					// zatimco jsme v matchi, tak to budeme brat jako abandoned. jinak jako normal disconnect
					if (SceneController.Instance && GameBaseController.Instance && !GameBaseController.Instance.IsAbandoned() && !GameBaseController.Instance.IsOpponentAbandoned() && GameBaseController.Instance.IsDuringGame()) {
						// A drop during active play with no earlier abandon on either side becomes
						// an in-game local abandon on the match controller; a drop anywhere else,
						// such as after the match or outside a match scene, is a plain disconnect.
						Debug.Log("GameController.Update() GameBaseController.Instance.OnAbandoned(true)");
						GameBaseController.Instance.OnAbandoned(true);
					} else {
						OnDisconnected();
					}
					
				}				
			}
			
		}
	}

	public void DisableKeyboardNavigation() {
		// EventSystem.current is dereferenced directly, so an event system must exist when Awake
		// runs.
		UnityEngine.EventSystems.EventSystem.current.sendNavigationEvents = false;
	}
	
	/// <summary>
	/// The local side always shows saved GameState data and the opponent side shows GameSettings
	/// counters; left and right in the locals mean me and opponent, mapped onto the physical panels
	/// by NetGentelmanIndex. canUpdateOpponent fills the opponent side, otherwise it is blanked and
	/// hidden; onlyMyGentelman leaves it untouched.
	/// </summary>
	public void UpdateMultiStatsUI(bool canUpdateOpponent = false, bool onlyMyGentelman = false) {
		if (!LeftPortraitPanel || !RightPortraitPanel) {
			Debug.LogError("UpdateMultiStatsUI no LeftPortraitPanel in "+SceneManagerHelper.ActiveSceneName);
			return;
		}
		
		GameSettings.DoOnRemoteOpponentState = false; // resetovat!!
		
		// The master client takes seat 0 and the other client seat 1; outside a two-player room
		// the previous index stays.
		if (OSNetController.IsConnectedInRoomAndTwoPlayers()) {
			GameSettings.Instance.NetGentelmanIndex = (PhotonNetwork.isMasterClient ? 0 : 1);
		}

		Debug.Log("UpdateMultiStatsUI canUpdateOpponent:"+canUpdateOpponent+" NetGentelmanIndex:"+GameSettings.Instance.NetGentelmanIndex+" in "+SceneManagerHelper.ActiveSceneName);
		// Adds the last match result to the opponent counters once per scene, skipped when a fresh
		// remote state has arrived. The opponent result mirrors ours: a local win is an opponent
		// loss unless they left during play.
		if (!GameSettings.IsFreshRemoteOpponentState && !GameSettings.WasUpdateOpponentMultiStateAfterLoadScene) {
			// jsme v novem levelu za posledni zapas nemame jeste pridanou" statistiku
			if (GameSettings.Instance.FinalWinner != WinLoseController.WinLoseFinalWinner.NONE) {
				// neznamy abandoned
				if (GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME) {
					// With a final winner known, a local win counts as an opponent abandon if they
					// left in game, otherwise as an opponent loss; an opponent final win counts as
					// their win.
					if (OpponentAbandonedInGame) {
						GameSettings.Instance.MultiOpponentAbandonedCount += 1;
					} else {
						GameSettings.Instance.MultiOpponentLosesCount += 1;
					}
				} else if (GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.OPPONENT) {
					GameSettings.Instance.MultiOpponentWinsCount += 1;
				}
				
			} else {
			
				// menime info o oponenovi v gamesttings
				if (OpponentAbandonedInGame) {
					// Without a final winner, the leave flags take priority over the win/lose
					// type; e.g. AbandonedInGame with MULTIPLAYER_LOSE adds one opponent win, not
					// two.
					GameSettings.Instance.MultiOpponentAbandonedCount += 1;
				} else if (AbandonedInGame) {
					GameSettings.Instance.MultiOpponentWinsCount += 1;
				} else if (GameSettings.Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_WIN) {
					GameSettings.Instance.MultiOpponentLosesCount += 1;
				} else if (GameSettings.Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_LOSE) {
					GameSettings.Instance.MultiOpponentWinsCount += 1;
				}
				
			}

			GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = true;
		}
		
		Text leftNetPlayerName = LeftPortraitPanel.PortraitName;
		Text rightNetPlayerName = RightPortraitPanel.PortraitName;			

		string gentelmanOneName = GameSettings.Instance.GentelmanOneName;
		string gentelmanTwoName = GameSettings.Instance.GentelmanTwoName;

		GameObject leftStats = LeftPortraitPanel.PortraitMultiStat;
		GameObject rightStats = RightPortraitPanel.PortraitMultiStat;
		
		// MULTIPLAYER
		Text leftWinLose = LeftPortraitPanel.PortraitWinLoseText;
		Text rightWinLose = RightPortraitPanel.PortraitWinLoseText;
		Text leftAbandoned = LeftPortraitPanel.PortraitAbandonedText;
		Text rightAbandoned = RightPortraitPanel.PortraitAbandonedText;
		Text leftPlace = LeftPortraitPanel.PortraitPlaceText;
		Text rightPlace = RightPortraitPanel.PortraitPlaceText;
		
		// Seat 1 means the local player appears in the right panel, so every reference and both
		// default names swap; e.g. the non-master client writes its own nickname into
		// RightPortraitPanel.
		if(GameSettings.Instance.NetGentelmanIndex == 1) {
			leftNetPlayerName = RightPortraitPanel.PortraitName;
			rightNetPlayerName = LeftPortraitPanel.PortraitName;
			
			leftStats = RightPortraitPanel.PortraitMultiStat;
			rightStats = LeftPortraitPanel.PortraitMultiStat;
			 
			gentelmanOneName = GameSettings.Instance.GentelmanTwoName;
			gentelmanTwoName = GameSettings.Instance.GentelmanOneName;
			
			// MULTIPLAYER
			leftWinLose = RightPortraitPanel.PortraitWinLoseText;
			rightWinLose = LeftPortraitPanel.PortraitWinLoseText;
			leftAbandoned = RightPortraitPanel.PortraitAbandonedText;
			rightAbandoned = LeftPortraitPanel.PortraitAbandonedText;
			leftPlace = RightPortraitPanel.PortraitPlaceText;
			rightPlace = LeftPortraitPanel.PortraitPlaceText;
		}
		
		if(leftNetPlayerName) {
			// A non-empty saved nickname replaces the default seat name.
			if(GameState.Instance.GetData().MultiNickName.Length > 0) {
				leftNetPlayerName.text = GameState.Instance.GetData().MultiNickName; 
			} else {
				leftNetPlayerName.text = gentelmanOneName; 
			}
		}
		// The stats block is switched on only in multiplayer and is never switched off for the
		// local side.
		if(leftStats != null) {
			if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
				leftStats.SetActive(true);
			}
		}
		
		// MULTIPLAYER
		if(leftWinLose) {
			leftWinLose.text = GameState.Instance.GetData().MultiWinsCount.ToString() + "/" + GameState.Instance.GetData().MultiLosesCount.ToString();
		}
		if(leftAbandoned) {
			leftAbandoned.text = GameState.Instance.GetData().MultiAbandonedCount.ToString();
		}
		if(leftPlace) {
			// An empty rank text leaves the label's previous text in place.
			string newText = GameState.Instance.GetNewTextForRankPlce(true);

			if (newText.Length > 0) {
				leftPlace.text = newText;
			}
		}
		
		if (!onlyMyGentelman) {
		
			if (canUpdateOpponent) {
				if(rightNetPlayerName) {
					if(GameSettings.Instance.MultiOpponentNickName.Length > 0) {
						rightNetPlayerName.text = GameSettings.Instance.MultiOpponentNickName; 
					} else {
						rightNetPlayerName.text = gentelmanTwoName;
					}
				
				}
				if(rightStats != null) {
					if(GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
						rightStats.SetActive(true);
					}
				}
				
				// MULTIPLAYER
				if(rightWinLose) {
					rightWinLose.text = GameSettings.Instance.MultiOpponentWinsCount + "/" + GameSettings.Instance.MultiOpponentLosesCount.ToString();
				}
				if(rightAbandoned) {
					rightAbandoned.text = GameSettings.Instance.MultiOpponentAbandonedCount.ToString();
				}
				if(rightPlace) {
					string newText = GameState.Instance.GetNewTextForRankPlce(false);
		
					if (newText.Length > 0) {
						rightPlace.text = newText;
					}
				}
			} else {

				// Without opponent data, the opponent name is emptied and its stats block hidden.
				if(rightNetPlayerName) {
					rightNetPlayerName.text = string.Empty;
				}
				if(rightStats != null) {
					rightStats.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Marks the opponent state as fresh and reopens the per-scene counting flag before redrawing
	/// with the opponent side; because the state is fresh, UpdateMultiStatsUI skips adding the last
	/// result to the counters.
	/// </summary>
	public void OnRemoteOpponentState() {
        Debug.Log("OnRemoteOpponentState");
        GameSettings.IsFreshRemoteOpponentState = true;
        GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = false;
        UpdateMultiStatsUI(true, false);
	}
	
	/// <summary>
	/// Only the first call acts. It mirrors the flags into GameSettings so the next scene's Awake
	/// replays them, and sends pending network commands while connected.
	/// </summary>
	public virtual void OnAbandoned(bool inGame) {
		Debug.Log("GameController OnAbandoned: "+ Abandoned +" inGame:"+inGame);
		if (!Abandoned) {
			Abandoned = true;
			GameSettings.Instance.WinLoseILeft = true;
			AbandonedInGame = inGame;
			GameSettings.Instance.WinLoseILeftInGame = inGame;
			
			if (PhotonNetwork.connected) {
				PhotonNetwork.SendOutgoingCommands();
			}
		}
	}
	
	/// <summary>
	/// Same first-call-only rule as OnAbandoned, mirrored into GameSettings, with no network send.
	/// </summary>
	public virtual void OnOpponentAbandoned(bool inGame) {
		Debug.Log("GameController OnOpponentAbandoned: "+ OpponentAbandoned +" inGame:"+inGame);
		if (!OpponentAbandoned) {
			OpponentAbandoned = true;
			GameSettings.Instance.WinLosePlayerLeft = true;
			OpponentAbandonedInGame = inGame;
			GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
		}
	}

	/// <summary>
	/// First call only; it also tells a visible loading screen to hide on the next frame.
	/// </summary>
	public virtual void OnDisconnected() {
		Debug.Log("GameController OnDisconnected: "+ Disconnected);
		if (!Disconnected) {
			Disconnected = true;
			GameSettings.Instance.WinLoseDisconnected = true;
			
			if (LoadingScreen.IsVisible) {
				LoadingScreen.Instance.DoHideInNextFrame = true;
			}
		}
	}
}
