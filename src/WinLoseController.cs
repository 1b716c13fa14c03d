/*
 * Runs the post-match win/lose screen. Awake reads the result flags and GameSettings to pick a
 * substate, a label and a parrot sprite, and places the portraits, labels and image offscreen.
 * Start fades in, and OnFadedIn tweens everything back into view. Rematch and random-rematch
 * requests go to the opponent as Photon RPCs, and the opponent's requests come back through the
 * OnRemote methods. Once both sides have asked, HideAndFadeOut tweens the screen away and
 * OnFadedOut picks the next scene. For a random rematch, only the master client chooses the scene
 * and sends it to the other player.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

using I2.Loc;

using Rewired;

using Google2u;

public class WinLoseController : GameController
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static WinLoseController Instance;

	public WinLoseButtonPanel WinLoseButtonPanel;
	public RectTransform LeftPortrait;
	public RectTransform RightPortrait;
	public RectTransform ContentUnlockedHand;
	public RectTransform ContentUnlockedHandText;
	public RectTransform Labels;
	public Image WinLoseImage;
	public MenuLayout MyMenuLayout;

	public Sprite ParrotLose;
	public Sprite ParrotWin;

	/// <summary>
	/// MULTIPLAYER_WIN is never compared by name: Awake shows the win label for any multiplayer
	/// type except LOSE, DISCONNECTED, or ABANDONED with State I_LEFT.
	/// </summary>
	public enum WinLose
	{
		MULTIPLAYER_WIN,
		MULTIPLAYER_LOSE,
		MULTIPLAYER_ABANDONED,
		MULTIPLAYER_DISCONNECTED,
		SINGLE_LOSE
	};

	/// <summary>
	/// NONE keeps whatever label and sprite Awake already chose from Type.
	/// </summary>
	public enum WinLoseFinalWinner
	{
		NONE,
		ME,
		OPPONENT
	};

	/// <summary>
	/// START and MAINMENU mean the screen is already leaving, so the abandon and disconnect
	/// overrides leave those states unchanged.
	/// </summary>
	public enum WinLoseState
	{
		MAINMENU,
		CHOICE,
		I_LEFT,
		OPPONENT_LEFT,
		DISCONNECTED,
		WAITING_FOR_REMATCH,
		START
	};

	public WinLose Type;
	public WinLoseState State;

	/// <summary>
	/// Set to true only in the networked branch of Awake; the disconnected and I_LEFT branches
	/// leave it false.
	/// </summary>
	bool Multiplayer;

	GameObject NetController;
	PhotonView NetControllerPhotonView;

	/// <summary>
	/// "Sent" means the local player asked, and "Received" means the opponent's RPC arrived. A
	/// rematch starts when one of each is set, whichever comes second.
	/// </summary>
	bool RematchSent;
	bool RandomRematchSent;
	public bool RematchReceived;
	public bool RandomRematchReceived;

	/// <summary>
	/// The opponent's unlocked scenes, parsed from JSON; ChooseRandomScene filters this list in
	/// place.
	/// </summary>
	StringList AvailableScenes;
	/// <summary>
	/// Defaults to the current SceneId in Awake, so a plain rematch replays the same scene unless
	/// the master overwrites it.
	/// </summary>
	public string SceneToLoad;

	/// <summary>
	/// Set by OnBack or OnContinue; OnHitFinished, HideAndFadeOut and OnFadedOut read it to decide
	/// between leaving to a menu and continuing.
	/// </summary>
	bool Back;

	// Monobehavior:

	void Awake()
	{
		base.Awake();

		Instance = this;

		WasConnected = true;

		// Mustache:
		MustacheController.Get ();

		// Soundtrack:
		MainMenuMusic.Get().FadeInSpeed = 1.0f;
		MainMenuMusic.Get().FadingPitch = false;
		MainMenuMusic.Get().FadeIn ();

		// Substate
		State = WinLoseState.CHOICE;
		// The first matching flag wins, so in-game abandonment beats a plain abandon or
		// disconnect. A pending rematch flag is restored only when none of these flags is set.
		if( this.AbandonedInGame == true )
		{
			State = WinLoseState.I_LEFT;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
		}
		else if( OpponentAbandonedInGame == true )
		{
			State = WinLoseState.OPPONENT_LEFT;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
		}
		else if( Abandoned == true )
		{
			State = WinLoseState.DISCONNECTED;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
		}
		else if( OpponentAbandoned == true )
		{
			State = WinLoseState.OPPONENT_LEFT;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_DISCONNECTED;
		}
		else if( Disconnected == true )
		{
			State = WinLoseState.DISCONNECTED;
			GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_DISCONNECTED;
		}
		else if( GameSettings.Instance.WinLoseRematchReceived == true )
			RematchReceived = true;
		else if( GameSettings.Instance.WinLoseRandomRematchReceived == true )
		{
			RandomRematchReceived = true;
			// A random rematch received before this scene loaded also carries the opponent's scene
			// list, which ChooseRandomScene needs.
			AvailableScenes = JsonUtility.FromJson<StringList>( GameSettings.Instance.WinLoseAvailableScenes );
		}

		// Safe zone resize:
		LeftPortrait.anchoredPosition = new Vector2( -GameSettings.Instance.PortraitsOffset, 0 );
		RightPortrait.anchoredPosition = new Vector2( GameSettings.Instance.PortraitsOffset, 0 );
		// Multiplayer passes a null name slot in Start, so these names stay empty there.
		LeftPortraitPanel.PortraitName.text = string.Empty;
		RightPortraitPanel.PortraitName.text = string.Empty;
		LeftPortraitPanel.PortraitMultiStat.SetActive( false );
		RightPortraitPanel.PortraitMultiStat.SetActive( false );

		// Ranking:
		GameState.Instance.UpdateGlobalRankingPlace();

		// The master is index 0 and takes gentleman one, the left portrait. The other client swaps
		// my and opponent ids, so both screens show the master on the left.
		if( OSNetController.IsConnectedInRoomAndTwoPlayers() == true )
			GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
		if( GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER )
		{
			if( GameSettings.Instance.NetGentelmanIndex == 0 )
			{
				GameSettings.Instance.SetGentelmanOneId( GameSettings.Instance.GetMyNetGentelmanId( false ) );
				GameSettings.Instance.SetGentelmanTwoId( GameSettings.Instance.GetOpponentNetGentelmanId( false ) );
			}
			else
			{
				GameSettings.Instance.SetGentelmanOneId( GameSettings.Instance.GetOpponentNetGentelmanId( false ) );
				GameSettings.Instance.SetGentelmanTwoId( GameSettings.Instance.GetMyNetGentelmanId( false ) );
			}
		}

		// Reset labels:
		WinLoseImage.rectTransform.anchoredPosition = new Vector2( 0, 300 );
		Labels.anchoredPosition = new Vector2( 0, 300 );
		// The default position must be captured before the next line moves the container, or
		// OnRiseUp would tween it back to y 100.
		MyMenuLayout.DefaultLabelContainerAnchoredPosition = MyMenuLayout.LabelContainerRectTransform.anchoredPosition;
		MyMenuLayout.LabelContainerRectTransform.anchoredPosition = new Vector2( MyMenuLayout.DefaultLabelContainerAnchoredPosition.x, 100 );

		// Type:
		Type = GameSettings.Instance.WinLoseType;
		if( Type == WinLose.SINGLE_LOSE )
		{
			Multiplayer = false;
			// For example, CurrentCampaignStageIndex 2 with 10 rows gives the localized stage word
			// followed by " 3/10".
			string stageText = I2.Loc.ScriptLocalization.Get( "StageMenu/STAGE" ) + " " + ( GameSettings.Instance.CurrentCampaignStageIndex + 1 ) + "/" + SingleMode.Instance.Rows.Count;
			MyMenuLayout.Setup( stageText, "MenuIcon_Statistics", "StageMenu/LOSE" );
			WinLoseImage.sprite = ParrotLose;
			WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotLose.rect.size.x, ParrotLose.rect.size.y );
		}
		else
		{
			// Only the final else fetches the net controller, so for DISCONNECTED or I_LEFT the
			// photon view stays null and every NetSent method logs an error and returns.
			if( Type == WinLose.MULTIPLAYER_DISCONNECTED )
			{
				MyMenuLayout.Setup( "OnlineMulti/DISCONNECTED", "MenuIcon_Statistics", string.Empty );
				WinLoseImage.sprite = ParrotLose;
				WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotLose.rect.size.x, ParrotLose.rect.size.y );
			}
			else if( Type == WinLose.MULTIPLAYER_ABANDONED && State == WinLoseState.I_LEFT )
			{
				MyMenuLayout.Setup( "StageMenu/LOSE", "MenuIcon_Statistics", string.Empty );
				WinLoseImage.sprite = ParrotLose;
				WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotLose.rect.size.x, ParrotLose.rect.size.y );
			}
			else
			{
				Multiplayer = true;
				NetController = GameSettings.Instance.GetNetController();
				if( NetController )
					NetControllerPhotonView = NetController.GetComponent<PhotonView>();
				if( Type == WinLose.MULTIPLAYER_LOSE )
				{
					MyMenuLayout.Setup( "StageMenu/LOSE", "MenuIcon_Statistics", string.Empty );
					WinLoseImage.sprite = ParrotLose;
					WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotLose.rect.size.x, ParrotLose.rect.size.y );
				}
				else
				{
					MyMenuLayout.Setup( "StageMenu/WIN", "MenuIcon_Statistics", string.Empty );
					WinLoseImage.sprite = ParrotWin;
					WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotWin.rect.size.x, ParrotWin.rect.size.y );
				}
			}

			// Unless someone left in game, a known final winner overrides the label and sprite
			// chosen from Type.
			if( AbandonedInGame == false && OpponentAbandonedInGame == false )
			{
				// Final winner:
				if( GameSettings.Instance.FinalWinner == WinLoseFinalWinner.ME )
				{
					MyMenuLayout.Setup( "StageMenu/WIN", "MenuIcon_Statistics", string.Empty );
					WinLoseImage.sprite = ParrotWin;
					WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotWin.rect.size.x, ParrotWin.rect.size.y );
				}
				else if( GameSettings.Instance.FinalWinner == WinLoseFinalWinner.OPPONENT )
				{
					MyMenuLayout.Setup( "StageMenu/LOSE", "MenuIcon_Statistics", string.Empty );
					WinLoseImage.sprite = ParrotLose;
					WinLoseImage.rectTransform.sizeDelta = new Vector2( ParrotLose.rect.size.x, ParrotLose.rect.size.y );
				}
			}
		}

		SceneToLoad = GameSettings.Instance.SceneId;
		// The unlocked-content hand bar starts with zero width and height 35; OnStratchHand widens
		// it.
		ContentUnlockedHand.sizeDelta = new Vector2( 0, 35 );
	}

	void Start()
	{
		// Both branches zero the fade progress. Without a fade-in, OnFadedIn is called directly so
		// the rise-up tweens still run.
		if( GameSettings.Instance.StartWithFadeIn == true )
		{
			CameraController.SetFadeInProgress( 0, true );
			CameraController.FadeIn( 0 );
		}
		else
		{
			CameraController.SetFadeInProgress( 0, true );
			OnFadedIn();
		}

		if( GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER )
		{
			SetPortraitAndName( LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanOneId( false ) );
			SetPortraitAndName( RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanTwoId( false ) );

			// Passes the possibly null photon view to GameState to send the local player's state.
			this.NetSentOpponentState();

			LeftPortraitPanel.PortraitMultiStat.SetActive( true );
			RightPortraitPanel.PortraitMultiStat.SetActive( true );
			this.UpdateMultiStatsUI( true, false );
		}
		else
		{
			SetPortraitAndName( LeftPortraitPanel.PortraitImage, LeftPortraitPanel.PortraitName, GameSettings.Instance.GetGentelmanOneId( false ) );
			SetPortraitAndName( RightPortraitPanel.PortraitImage, RightPortraitPanel.PortraitName, GameSettings.Instance.GetGentelmanTwoId( false ) );
		}
	}

	void Update()
	{
		base.Update();
	}

	// Override:

	public override void OnResolutionMutliplayerCalculated( float multiplier )
	{
		// The multiplier argument is not read; the offset is computed from
		// CameraController.Multiplier truncated to int. Example: width 1920, multiplier 2 gives
		// (960 + 200) / 2 = 580 in integer math.
		if( ContentUnlockedHandText != null && CameraController != null )
			ContentUnlockedHandText.anchoredPosition = new Vector2( ( Screen.width / (int)CameraController.Multiplier + 200 ) / 2, 0 );
	}

	public void SetPortraitAndName( Image portraitSlot, Text nameSlot, string gentelmanId )
	{
		// An empty id logs an error and leaves the slot unchanged.
		if( gentelmanId.Length <= 0 )
		{
			Debug.LogError( "gentelmanId.Length <= 0" );
			return;
		}

		GentelmenListRow desc = GentelmenListManager.GetGentelmanDesc( gentelmanId, false );
		portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait( desc );
		portraitSlot.SetNativeSize();
		portraitSlot.color = Color.white;

		// The name is stored in GameSettings only when the slot is one of the two panel images,
		// matched by reference.
		if(portraitSlot == LeftPortraitPanel.PortraitImage)
    		GameSettings.Instance.GentelmanOneName = desc._Name;
		else if(portraitSlot == RightPortraitPanel.PortraitImage)
    		GameSettings.Instance.GentelmanTwoName = desc._Name;

		if( nameSlot != null )
			nameSlot.text = desc._Name;
	}

	public override void OnFadedIn()
	{
		// The rise-up starts before the base fade-in handling runs.
		OnRiseUp();

		base.OnFadedIn();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();

		GameSettings.IsSomeFreshNewUnlock = false;

		// Disconnected is set before disconnecting, so any later OnDisconnected call hits its
		// guard and skips the button and state changes.
		if( Back == true )
		{
			GameSettings.Instance.ResetMultiplayerData();
			Disconnected = true;
			OSNetController.Get().Disconnect();
			GameSettings.Instance.DestroyNetController();

			GameSettings.Instance.StartWithFadeIn = false;

			// The destination depends on mode: multiplayer goes to "multijoining", story single
			// player to "singlemodeinfo", and anything else to "menu".
			if( GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER )
				GameSettings.Instance.LoadScene ("multijoining");
			else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLE_PLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
				GameSettings.Instance.LoadScene ("singlemodeinfo");
			else
				GameSettings.Instance.LoadScene ("menu");
			
		}
		else if( Type == WinLose.SINGLE_LOSE )
		{
			// A single-player loss without Back retries through GameState.LoadScene after
			// destroying the mustache and music objects.
			MustacheController.Get().Destroy();
			MainMenuMusic.Get().Destroy();
			GameState.Instance.LoadScene ();

		}
		else if( Disconnected == true || OpponentAbandoned == true || Abandoned == true )
		{
			// Disconnected takes precedence, so only WinLoseDisconnected is set. Otherwise it is
			// recorded as a non-in-game player leave. The state is saved, then this winlose scene
			// is reloaded.
			if( Disconnected == true )	// My
				GameSettings.Instance.WinLoseDisconnected = true;
			else
			{
				GameSettings.Instance.WinLosePlayerLeft = true;
				GameSettings.Instance.WinLosePlayerLeftInGame = false;
			}
			GameState.Instance.Save();

			GameSettings.Instance.LoadScene ("winlose");
		}
		else
		{
			MustacheController.Get().Destroy();
			MainMenuMusic.Get().Destroy();

			// Rematch path: the chosen id is stored as the current scene, and its Unity scene name
			// is looked up in SceneList.
			GameSettings.Instance.SceneId = SceneToLoad;

			GameSettings.Instance.LoadScene (Google2u.SceneList.Instance.GetRow (SceneToLoad)._UnitySceneName, true);
		}
	}

	public void OnRiseUp()
	{
		// The parrot rises to y 0 only for a single-player loss with nothing freshly unlocked;
		// otherwise it stops at 32. OnRiseUpFinished fires after 0.75 s, once the 0.4 s tweens
		// end.
		LeanTween.moveX( LeftPortrait, 0, 0.25f );
		LeanTween.moveX( RightPortrait, 0, 0.25f );

		if(Type == WinLose.SINGLE_LOSE && !GameState.Instance.IsFreshNewContentUnlocked())
			LeanTween.moveY( WinLoseImage.rectTransform, 0, 0.4f );
		else
			LeanTween.moveY( WinLoseImage.rectTransform, 32, 0.4f );

		LeanTween.moveY( Labels, 0, 0.4f );
		LeanTween.moveY( MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.4f );

		( (WinLoseButtonPanel)VerticalButtonPanel.Instance ).RiseUp();

		LeanTween.delayedCall(0.75f, OnRiseUpFinished );
	}

	public void OnRiseUpFinished()
	{
		// When content is freshly unlocked, the hand bar grows from 0 to full width over 1 s. For
		// a single-player loss it is first dropped to y -18.
		if(GameState.Instance.IsFreshNewContentUnlocked())
		{
			if(Type == WinLose.SINGLE_LOSE)
				LeanTween.moveY( ContentUnlockedHand, - 18, 0.01f );

			LeanTween.value(this.gameObject, OnStratchHand, 0, 1, 1f );
		}
	}

	void OnStratchHand( float factor )
	{
		// Width is factor × (screen width / int multiplier + 200). Example: factor 0.5, width
		// 1920, multiplier 2 gives 0.5 × 1160 = 580.
		ContentUnlockedHand.sizeDelta = new Vector2( factor * ( Screen.width / (int)CameraController.Multiplier + 200 ), 35  );
	}

	// UI callbacks:

	public void OnContinue()
	{
		// Only records the choice; OnHitFinished acts on it.
		Back = false;
	}

	public void OnBack()
	{
		Back = true;
	}

	public void OnRematch()
	{
		RematchSent = true;
		// If the opponent already asked for either kind, the match starts at once with the current
		// SceneToLoad. Otherwise button 1 is disabled while waiting for OnRemoteRematch.
		State = WinLoseState.WAITING_FOR_REMATCH;
		NetSentRematch();

		if( RematchReceived == true || RandomRematchReceived == true )
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
			WinLoseButtonPanel.Buttons[1].SetInteractable( false );
	}

	public void OnRandomRematch()
	{
		RandomRematchSent = true;
		State = WinLoseState.WAITING_FOR_REMATCH;
		NetSentRandomRematch();

		if( RematchReceived == true || RandomRematchReceived == true )
		{
			// When both asked for a random rematch, only the master picks and broadcasts the
			// scene; the other client stays in WAITING_FOR_REMATCH until OnRemoteSetRandomScene.
			// If the opponent asked for a plain rematch, the current scene is replayed.
			if( RandomRematchReceived == true )
			{
				if( PhotonNetwork.isMasterClient == true )
				{
					ChooseRandomScene();
					NetSentSetRandomScene();

					State = WinLoseState.START;
					HideAndFadeOut();
				}
			}
			else
			{
				State = WinLoseState.START;
				HideAndFadeOut();
			}
		}
		else
			WinLoseButtonPanel.Buttons[0].SetInteractable( false );
	}

	public void OnHitFinished()
	{
		if( Back == true )
		{
			// The opponent is told only if the match ended normally and nobody has left yet.
			// NetSentPlayerLeft sets I_LEFT, which is then replaced by MAINMENU.
			if( Type != WinLose.MULTIPLAYER_ABANDONED && Type != WinLose.MULTIPLAYER_DISCONNECTED && Type != WinLose.SINGLE_LOSE && State != WinLoseState.OPPONENT_LEFT && State != WinLoseState.I_LEFT )
			{
				NetSentPlayerLeft();
			}
			State = WinLoseState.MAINMENU;
			HideAndFadeOut();
		}
		else if( Type == WinLose.SINGLE_LOSE )
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		// The hand bar shrinks from full width to 0 over 0.25 s.
		if(GameState.Instance.IsFreshNewContentUnlocked())
			LeanTween.value(this.gameObject, OnStratchHand, 1, 0, 0.25f );
	}

	// Custom:

	public void HideAndFadeOut()
	{
		WinLoseButtonPanel.OnFadeOut ();

		LeanTween.moveY( Labels, 300, 0.25f );

		LeanTween.moveY( MyMenuLayout.LabelContainerRectTransform, 100, 0.25f );
		
		LeanTween.moveX( LeftPortrait, - GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed );
		LeanTween.moveX( RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed );

		LeanTween.moveY( WinLoseImage.rectTransform, 300, 0.25f );

		// Leaving to a menu, or any leave or disconnect, calls OnFadedOut directly after the 0.25
		// s tweens. A rematch instead shows the loading screen and starts a camera fade-out.
		if( Back == true )
			LeanTween.delayedCall( 0.25f, OnFadedOut );
		else if( Disconnected == true || OpponentAbandoned == true || Abandoned == true )
			LeanTween.delayedCall( 0.25f, OnFadedOut );
		else
		{
			LoadingScreen.Instance.ShowLoadingScreen = true;
			CameraController.FadeOut( 0 );
		}
	}

	void ChooseRandomScene()
	{
		StringList myAvailableScenesUnlocked = GameState.Instance.GetAvailableScenes();
		// Keeps only the opponent's scenes that the local player has also unlocked.
		AvailableScenes.List.RemoveAll( scene => !myAvailableScenesUnlocked.Contains( scene ) );

		// Take into consideration the MatchVer difference between our versions:
		float sharedMatchVer = Mathf.Min( float.Parse( GameSettings.Instance.CurrentMatchVer, CultureInfo.InvariantCulture ), float.Parse( GameSettings.Instance.NetOpponentMatchVer, CultureInfo.InvariantCulture ) );
		{
			sharedMatchVer = Mathf.Max( sharedMatchVer, 1 );
		}
		StringList availableScenesForCurrentMatchVer = new StringList(); // Names of scenes, e.g. "Alley"
		// Collects new scenes from each entry whose ForMatchVer is at or below the shared version,
		// stopping at the first higher entry. Example: shared 1.0 with entries 1.0 and 1.2 uses
		// only the 1.0 entry.
		foreach( GameSettings.MatchVerDesc matchVerDesc in GameSettings.Instance.MatchVerDiffDesc )
		{
			if( float.Parse( matchVerDesc.ForMatchVer, CultureInfo.InvariantCulture ) <= sharedMatchVer )
			{
				foreach( string newScene in matchVerDesc.NewScenes )
				{
					if( availableScenesForCurrentMatchVer.Contains( newScene ) == false )
						availableScenesForCurrentMatchVer.Add( newScene );
				}
			}
			else
				break;
		}
		AvailableScenes.List.RemoveAll( scene => !availableScenesForCurrentMatchVer.Contains( scene ) );
		{
			// Choose:
			int sceneIndex = UnityEngine.Random.Range( 0, AvailableScenes.List.Count );

			SceneToLoad = AvailableScenes.List[ sceneIndex ];
			Debug.Log( "ChooseRandomScene:" + SceneToLoad );
		}
	}

	public void NetSentOpponentState()
	{
		GameState.Instance.NetSentMyState( NetControllerPhotonView );
	}

	void NetSentRandomRematch()
	{
		if( NetControllerPhotonView == null )
		{
			Debug.LogError( "NetSentRandomRematch - !NetControllerPhotonView" );
			return;
		}
		
		// The receiver's OnRemoteRandomRematch stores this JSON as its AvailableScenes, giving the
		// master the other player's unlocked list.
		NetControllerPhotonView.RPC( "OnRandomRematch", PhotonTargets.Others, GameState.Instance.GetAvailableScenesAsJson(), GameSettings.Instance.TwitchEnabled );
	}

	void NetSentRematch()
	{
		if( NetControllerPhotonView == null )
		{
			Debug.LogError( "NetSentRandomRematch - !NetControllerPhotonView" );
			return;
		}
		
		NetControllerPhotonView.RPC( "OnRematch", PhotonTargets.Others, GameSettings.Instance.TwitchEnabled );
	}

	void NetSentPlayerLeft()
	{
		// State changes to I_LEFT even if the RPC cannot be sent.
		State = WinLoseState.I_LEFT;

		if( NetControllerPhotonView == null )
		{
			Debug.LogError( "NetSentRandomRematch - !NetControllerPhotonView" );
			return;
		}
		
		NetControllerPhotonView.RPC( "OnPlayerLeft", PhotonTargets.Others, false );
	}

	void NetSentSetRandomScene()
	{
		if( NetControllerPhotonView == null )
		{
			Debug.LogError( "NetSentRandomRematch - !NetControllerPhotonView" );
			return;
		}

		// Sent by the master only; the other client's OnRemoteSetRandomScene adopts this id and
		// starts.
		NetControllerPhotonView.RPC( "OnSetRandomScene", PhotonTargets.Others, SceneToLoad );
	}

	// Remote UI callbacks:

	public void OnRemoteRematch()
	{
		// If this side already asked for either kind, the match starts with the current scene.
		// Otherwise button 1 is disabled and the request is stored for OnRematch or
		// OnRandomRematch.
		if( RematchSent == true || RandomRematchSent == true )
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
		{
			WinLoseButtonPanel.Buttons[1].SetInteractable( false );
			RematchReceived = true;
		}
	}

	public void OnRemoteRandomRematch( string availableUnlockedJson )
	{
		Debug.Log( "OnRemoteRandomRematch:" + availableUnlockedJson );
		// The list is stored before branching, so it is ready whenever this side later presses
		// random rematch.
		AvailableScenes = JsonUtility.FromJson<StringList>( availableUnlockedJson );

		// With both asking for random, only the master chooses. A local plain rematch replays the
		// current scene, matching what OnRemoteRematch does on the opponent's side.
		if( RandomRematchSent == true )
		{
			if( PhotonNetwork.isMasterClient == true )
			{
				ChooseRandomScene();
				NetSentSetRandomScene();

				State = WinLoseState.START;
				HideAndFadeOut();
			}

		}
		else if( RematchSent == true )
		{
			State = WinLoseState.START;
			HideAndFadeOut();
		}
		else
		{
			WinLoseButtonPanel.Buttons[0].SetInteractable(false);
			RandomRematchReceived = true;
		}
	}

	public void OnRemoteSetRandomScene( string sceneId )
	{
		Debug.Log( "OnRemoteSetRandomScene:" + SceneToLoad );
		// Taking the master's choice means both clients load the same scene.
		SceneToLoad = sceneId;
		State = WinLoseState.START;
		HideAndFadeOut();
	}

	public void OnRemotePlayerLeft( bool inGame )
	{
		Debug.Log( "OnRemotePlayerLeft inGame: " + inGame);
		// A remote leave is handled like a detected opponent abandonment.
		OnOpponentAbandoned( inGame );
	}

	// Abandoned, OpponentAbandoned, Disconnected overrides:

	public override void OnAbandoned( bool inGame )
	{
		Debug.Log( "WinLoseController OnAbandoned: " + Abandoned + " inGame: " + inGame);
		// The flag guard stops repeated calls from changing state again. Once the screen is
		// leaving (START or MAINMENU), the buttons are left alone.
		if( Abandoned == false )	// Avoid multiple calls
		{
			base.OnAbandoned( inGame );
			if( State != WinLoseController.WinLoseState.START && State != WinLoseController.WinLoseState.MAINMENU )
			{
				State = WinLoseState.I_LEFT;
				WinLoseButtonPanel.Buttons[0].SetInteractable(false);
				WinLoseButtonPanel.Buttons[1].SetInteractable(false);
				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
	public override void OnOpponentAbandoned( bool inGame )
	{
		Debug.Log( "WinLoseController OnOpponentAbandoned: " + OpponentAbandoned + " inGame: " + inGame);
		if( OpponentAbandoned == false )	// Avoid multiple calls
		{
			base.OnOpponentAbandoned( inGame );
			// State becomes OPPONENT_LEFT and both buttons are disabled, unless the screen is
			// already leaving.
			if( State != WinLoseController.WinLoseState.START	 && State != WinLoseController.WinLoseState.MAINMENU)
			{
				State = WinLoseState.OPPONENT_LEFT;
				WinLoseButtonPanel.Buttons[0].SetInteractable(false);
				WinLoseButtonPanel.Buttons[1].SetInteractable(false);
				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
	public override void OnDisconnected()
	{
		Debug.Log( "WinLoseController OnDisconnected " + Disconnected);
		if( Disconnected == false )	// Avoid multiple calls
		{
			base.OnDisconnected();
			// A disconnect after an abandonment keeps the I_LEFT or OPPONENT_LEFT state already
			// set.
			if( Abandoned == false && OpponentAbandoned == false && State != WinLoseState.START && State != WinLoseState.MAINMENU)
			{
				State = WinLoseState.DISCONNECTED;
				WinLoseButtonPanel.Buttons[0].SetInteractable(false);
				WinLoseButtonPanel.Buttons[1].SetInteractable(false);
				WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
			}
		}
	}
}
